/*
 * Handles clicks from a building or map context menu: OnClickItem maps a string action code to a
 * request on the matching model or to a popup. InitLSharp copies the menu's data object and xml
 * entry from the BuildMenuPopup script. Each case casts that data to the type it expects
 * (BuildingValue, WorldCityValue, PlaceValue or FarmlandValue), so a code fits only menus built on
 * that data type. Several cases first check warehouse capacity or a cooldown. When blocked, they
 * either show a message or open a confirm dialog that leads onward.
 */
using UnityEngine;

namespace SLGLibrary{
	internal class LBuildMenuPopup:LSharpBehaviour {

		private BuildMenuPopup mMain;
		
		private object mData;

		private XmlBuild mXml;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			mMain = mScript as BuildMenuPopup;
			// InitLSharp has to run before OnClickItem, because every case reads the mData or mXml
			// captured here.
			mData = mMain.mData;
			mXml = mMain.xml;
		}
		
		public void OnClickItem(object type,object data)
		{
			// A code not matched below, including 18, does nothing. A cast with as gives null for
			// the wrong data type, and the member access after it then throws.
			switch(type as string){
				
				case "1"://升级
					var topbuild = (data as BuildMenuData).build as UIHomeBuild;
					// A TimeBar child on the building view marks an upgrade in progress, so a
					// second request is refused with a message.
					if(UnityHelper.GetObject(topbuild.transform,"TimeBar") != null){
						LabelAlert.Show(XmlModel.GetLanguage("city_shengjizhong"));
						return;
					}
					ModelManager.GetModel<CityModel>().RequsetUpGradeBuilding((mData as BuildingValue).bid,0);
					break;
				case "2"://领取补贴
					CityModel cityModel = ModelManager.GetModel<CityModel>();
					// The subsidy is requested only while silver is below the vault limit of the
					// current storage level. When full, the Storage window is offered only if the
					// storage level is still below the town level, and otherwise a plain message
					// shows.
					if(GlobalModel.GetUser().silver < (XmlModel.Get("XmlWarehouse",cityModel.storageLevel) as XmlWarehouse).vault){
						cityModel.RequestGetOfficePaid();
					}else{
						if(cityModel.storageLevel < cityModel.townLevel){
							Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" +XmlModel.GetLanguage("town_shengjicangku"),"",3,null,(int detail)=>{
								if(detail == 1){
									Window.Show("Storage",0);
								}
							},"com_confirm","com_cancel");
						}else{
							LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
						}
					}
					break;
				case "3"://收集
					CityModel mCityModel = ModelManager.GetModel<CityModel>();
					XmlWarehouse xmlWarehouse = XmlModel.Get("XmlWarehouse",mCityModel.storageLevel) as XmlWarehouse;
					// The building with xml id 22000008 checks forage against granary capacity,
					// and every other building checks silver against vault capacity. On success
					// the collect request and the view's OnCollection run together.
					if(mXml.id == 22000008){
						if(GlobalModel.GetUser().forage  < xmlWarehouse.granary){
							mCityModel.RequestCollectionProc((mData as BuildingValue).bid,0);
							(mMain.lastBuild as UIHomeBuild).OnCollection();
						}else{
							if(mCityModel.storageLevel < mCityModel.townLevel){
								Alert.Show(ActionResult.PrintMsg("100_10_3") + "\n" +XmlModel.GetLanguage("town_shengjicangku"),"",3,null,(int detail)=>{
									if(detail == 1){
										Window.Show("Storage",0);
									}
								},"com_confirm","com_cancel");
							}else{
								LabelAlert.Show(ActionResult.PrintMsg("100_10_3"));
							}
						}
					}else{
						if(GlobalModel.GetUser().silver < xmlWarehouse.vault){
							mCityModel.RequestCollectionProc((mData as BuildingValue).bid,0);
							(mMain.lastBuild as UIHomeBuild).OnCollection();
						}else{
							if(mCityModel.storageLevel < mCityModel.townLevel){
								Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" +XmlModel.GetLanguage("town_shengjicangku"),"",3,null,(int detail)=>{
									if(detail == 1){
										Window.Show("Storage",0);
									}
								},"com_confirm","com_cancel");
							}else{
								LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
							}
						}
					}
					
					break;
				case "4"://进入建筑
					Window.Show(mXml.key,0);
					break;
				case "5"://效果
					ModelManager.GetModel<PlaceModel>().cityData = mData as WorldCityValue;
					ModuleManager.Show("Place");
					break;
				case "6"://进入流星街
					FamilyModel mFamilyModel = ModelManager.GetModel<FamilyModel>();
					// A place_id below 13000003 returns with no feedback. Otherwise the id is
					// stored on FamilyModel before the request uses it.
					if((mData as WorldCityValue).place_id < 13000003)
						return;
					mFamilyModel.nowCityID = (mData as WorldCityValue).place_id;
					mFamilyModel.RequestOpenCityWar(mFamilyModel.nowCityID);
					break;
				case "7"://占领
					ModelManager.GetModel<PlaceModel>().RequestChangeCity(mXml.id);
					break;
				case "8"://目标城市
					WorldDescPopup.Show(mXml,mData as WorldCityValue);
					break;
				case "9"://地点信息
					PlaceDescPopup.Show(mXml,mData as PlaceValue);
					break;
				case "10"://地点私聊
					ModelManager.GetModel<MailModel>().OpenView(true,(mData as PlaceValue).nickname);
					break;
				case "11"://添加好友
					PlaceValue friValue = mData as PlaceValue;
					if(friValue.is_friend == 1){
						LabelAlert.Show(XmlModel.GetLanguage("place_already"));
						return;
					}
					Alert.Show(string.Format(XmlModel.GetLanguage("place_addfriend"),friValue.nickname),XmlModel.GetLanguage("com_tips"),3,null,(int de)=>{
						if(de == 1){
							ModelManager.GetModel<FriendModel>().RequestApplyFriend(friValue.nickname);
						}
					},"com_confirm","com_cancel");
					break;
				case "12"://攻城
					PlaceValue placeValue = mData as PlaceValue;
					// With cold_time above 0, the attack is refused when invin is 1. Otherwise it
					// is confirmed first, with the count of item 12030003 in the message, and sent
					// with third argument 1. With no cold time it is sent at once with 0.
					if(placeValue.cold_time > 0){
						if(placeValue.invin == 1){
							LabelAlert.Show(XmlModel.GetLanguage("place_enableattack"));
							return;
						}
						Alert.Show(string.Format(XmlModel.GetLanguage("place_confirmfight"),GlobalModel.GetInstance().GetItemCount(12030003)).Replace("\\n","\n"),"",3,null,(int detail)=>{
							if(detail == 1)
								ModelManager.GetModel<BattleModel>().RequestBattleFight("placebattle",new object[]{placeValue.user_id,GlobalModel.GetUser().id,1,0},true,true,true);
						},"com_confirm","com_cancel");
						return;
					}

					ModelManager.GetModel<BattleModel>().RequestBattleFight("placebattle",new object[]{placeValue.user_id,GlobalModel.GetUser().id,0,0},true,true,true);
					break;
				case "13"://日常语
					InputAlert.Show(XmlModel.GetLanguage("place_qingshuru"),XmlModel.GetLanguage("place_dianjishuru"),(msg)=>{
						ModelManager.GetModel<PlaceModel>().RequestChangeMessage(msg.ToString());
					},100);
					break;
				case "14"://保护罩
					// Protection cannot be bought while cold_time is above 0. The popup's result
					// is passed straight to RequestBuyProtect.
					if((mData as PlaceValue).cold_time > 0){
						LabelAlert.Show(XmlModel.GetLanguage("place_enablebuy"));
						return;
					}
					PlaceProtectPopup.Show((obj)=>{
						ModelManager.GetModel<PlaceModel>().RequestBuyProtect(obj);
					});
					break;
				case "15"://放弃屯田
					FarmlandValue farmValue = mData as FarmlandValue;
					// place_id is a string here. Cases 15 and 16 parse it with int.Parse, while
					// case 17 passes it unparsed.
					ModelManager.GetModel<MineModel>().RequestGiveupFarm(int.Parse(farmValue.place_id),farmValue.area_id,farmValue.pos);
					break;
				case "16"://屯田保护
					Alert.Show(XmlModel.GetLanguage("place_buyprotect"),XmlModel.GetLanguage("com_tips"),3,null,(int delait)=>{
						if(delait == 1){
							// mData is read when the player confirms, not when the dialog opens.
							FarmlandValue value = mData as FarmlandValue;
							ModelManager.GetModel<MineModel>().RequestProtectFarm(int.Parse(value.place_id),value.area_id,value.pos,1);
						}
					},"com_confirm","com_cancel");
					break;
				case "17"://屯田攻城
					FarmlandValue hostileValue = mData as FarmlandValue;
					ModelManager.GetModel<BattleModel>().RequestBattleFight("farmlangbattle",new object[]{hostileValue.place_id,hostileValue.area_id,hostileValue.pos},true,true,true);
					break;
				case "19":
					ModelManager.GetModel<TrainingModel>().RequestRescuit();
					break;
			}
		}
	}
}
