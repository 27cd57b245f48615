/*
 * Drives the alchemy screen. On start it subscribes to the alchemy model and the global resource
 * model, fills the top resource labels and the storage bar, wires up the help button and slot
 * list, and then asks the model to open alchemy. The model's open_Alchemy reply rebuilds the slot
 * list. Clicks on list items send collect, speed-up and slot purchase requests, and show_Alchemy
 * shows the reward popup. getting_material_id on the model carries the clicked slot id from the
 * item handler to that popup. Observers are removed on destroy.
 */
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
	class LAlchemyViewController : LSharpBehaviour
	{
		//Model
		private AlchemyModel mModel;
		private GlobalModel mGlobalModel;
		
		/// <summary>
		/// Last slot data received through open_Alchemy; its shed count picks the slot purchase
		/// price in OnClickAlchemyItem.
		/// </summary>
		private TalchemyInfoValue mData;
		
		private UILabel mLblGold;
		private UILabel mLblDiamond;
		/// <summary>
		/// Fill of the bar under the silver figure: the user's silver divided by the vault of the
		/// XmlWarehouse entry for the city's storageLevel.
		/// </summary>
		private UIProgressBar mProGold;
		
		private UIButton mBtnHelp;
		private UIListContent mList;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			
			mModel = ModelManager.GetModel <AlchemyModel>();
			mModel.AddObserver ("open_Alchemy", OpenAlchemy);
			mModel.AddObserver ("show_Alchemy", ShowAlchemy);
			//资源监听
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			mGlobalModel.AddObserver ("UpdateResource", ChangeResource);
			
			//资源数据处理
			mLblGold = UnityHelper.GetLabel (transform, "Top/Gold/Num");
			mLblDiamond = UnityHelper.GetLabel (transform, "Top/Diamond/Num");
			// The label found under Gold shows the user's silver and the one under Diamond shows
			// gold; ChangeResource keeps the same pairing.
			mLblGold.text = GlobalModel.GetUser().silver.ToString();
			mLblDiamond.text = GlobalModel.GetUser().gold.ToString();
			
			mBtnHelp = UnityHelper.GetButton(transform, "Top/Btn_help");
			EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);
			
			mList = UnityHelper.GetObject(transform, "ListTalchemy/List").GetComponent<UIListContent>();
			mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyItemRenderer", "Alchemy");
			mList.DataProvider = new ListCollection();
			// Observers and the list handler are in place before the open request below, so the
			// open_Alchemy reply can fill mList.
			mList.eventHandler = OnClickAlchemyItem;
			
			//请求打开炼金术界面
			mModel.RequestOpenAlchemy();
			
			XmlWarehouse mWarehouse = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().storageLevel) as XmlWarehouse;
			mProGold = UnityHelper.GetObject(transform, "Top/Gold/Progress").GetComponent<UIProgressBar>();
			// Example: 3000 silver with a vault of 12000 gives 0.25; no clamping is done here, so
			// silver above the vault gives a value over 1.
			mProGold.value = ((float)GlobalModel.GetUser().silver/((float)mWarehouse.vault));
			
			UIHomeBuild building = HomeController.GetBuildByName("Alchemy");
			// Clears the map flag on the home building named Alchemy, only if the home scene has
			// one.
			if (building != null)
			{
				CityController.RemoveFlag(building.transform); 
			}
		}
		
		private void OnClickHelp ()
		{
			AudioManager.PlayButtonSound ();
			LabelScrollPopup.Show (XmlModel.GetLanguage ("alchemy_help"), XmlModel.GetLanguage ("alchemy_helpTitle"));
		}
		
		private void ChangeResource (object data)
		{
			// Each pushed entry tweens its matching label to the new value; types other than gold
			// and silver are ignored, and a null or empty push does nothing.
			PushResourceValue [] values = data as PushResourceValue [];
			if (values != null && values.Length > 0)
			{
				for(var i = 0; i < values.Length; i ++)
				{
					if(values[i].type == "gold")
					{
						UITweenNumber.Begin(mLblDiamond, values[i].value, 1);
					}
					else if(values[i].type == "silver")
					{
						XmlWarehouse mWarehouse = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().storageLevel) as XmlWarehouse;
						UITweenNumber.Begin(mLblGold, values[i].value, 1);
						// The bar target uses the user's stored silver, not the pushed value, and
						// re-reads the vault for the current storage level.
						UITweenBar.Begin(mProGold, ((float)GlobalModel.GetUser().silver/((float)mWarehouse.vault)));
					}
				}
			}
		}
		
		private void OpenAlchemy (object data)
		{
			TalchemyInfoValue value = data as TalchemyInfoValue;
			mData = data as TalchemyInfoValue;
			
			// The list is rebuilt from scratch. Real slots come first, then blank entries up to
			// shed, then one entry with Id -1 while shed is under 4. Example: shed 3 with one
			// active slot gives one real, two blank and one Id -1 entry. If there are more slots
			// than shed, the padding loop adds nothing.
			mList.DataProvider.Clear();
			if (value.List_vo != null && value.List_vo.Length > 0)
			{
				for (int i = 0; i < value.List_vo.Length; i++)
				{
					mList.DataProvider.Add(value.List_vo[i]);
				}
				
				for (int i = 0; i < (value.shed - value.List_vo.Length); i++)
				{
					TalchemyInfoListValue temp = new TalchemyInfoListValue();
					mList.DataProvider.Add(temp);
				}
			}
			else
			{
				for (int i = 0; i < value.shed; i++)
				{
					TalchemyInfoListValue temp = new TalchemyInfoListValue();
					mList.DataProvider.Add(temp);
				}
			}
			
			if (value.shed < 4)
			{
				TalchemyInfoListValue temp = new TalchemyInfoListValue();
				temp.Id = -1;
				mList.DataProvider.Add(temp);
			}
			
			mList.InvalidAnimateNow(2);
		}
		
		private void ShowAlchemy (object data)
		{
			ActionResult value = data as ActionResult;
			// getting_material_id was set by the fast or get click, so this finds the seed of the
			// collected slot; the popup gets its icon and cold_time joined by a comma.
			XmlAlchemySeed tmpMaterial = XmlModel.Get("XmlAlchemySeed", mModel.getting_material_id) as XmlAlchemySeed;
			string str = tmpMaterial.icon.ToString()+","+value.cold_time.ToString();
			AudioManager.PlaySound("get_award");
			AlchemyMaterialRewardPopup.Show(str,"");
		}
		
		private void OnClickAlchemyItem(string type , object data)
		{
			TalchemyInfoListValue value = data as TalchemyInfoListValue;
			CloseEventHandler dele = null;
			CloseEventHandler dele1 = null;
			if (type == "fast")
			{
				mModel.getting_material_id = value.Id;
				// Speed-up cost rounds Time up to whole blocks of 600 and charges 10 per block:
				// Time 1200 costs 20, Time 1250 costs 30 and Time 0 costs 0.
				int tmp_gold = (value.Time%600)==0?(value.Time/600)*10:(value.Time/600+1)*10;
				// With isGoldGetMaterial set, the cost is confirmed in a GoldAlert first; answer 1
				// leads to the same balance check that the else branch runs straight away.
				if (SettingConfig.isGoldGetMaterial)
				{
					GoldAlert.Show(SettingConfig.isGoldGetMaterial, string.Format(XmlModel.GetLanguage ("alchemy_alchemyFastCost"), tmp_gold), XmlModel.GetLanguage ("family_hint"), 3, null, (dele = delegate(int args) {
						if (args == 1)
						{
							if (GlobalModel.GetUser().gold < tmp_gold)
							{
								// With too little gold, an alert opens whose answer 1 hides the
								// current module and shows Pay; no request is sent.
								Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
									if (Detail == 1)
									{
										ModuleManager.Hide ();
										ModuleManager.Show ("Pay");
									}
								}, "com_confirm", "com_cancel");
								alert.LabelYes = XmlModel.GetLanguage ("under_pay");
								return;
							}
							else
							{
								mModel.RequestGetAndFast(value.Material_id);
							}
						}
					}));
				}
				else
				{
				if (GlobalModel.GetUser().gold < tmp_gold)
				{
					Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
						if (Detail == 1)
						{
							ModuleManager.Hide ();
							ModuleManager.Show ("Pay");
						}
					}, "com_confirm", "com_cancel");
					alert.LabelYes = XmlModel.GetLanguage ("under_pay");
					return;
				}
				else
				{
					mModel.RequestGetAndFast(value.Material_id);
				}
				}
				return;
			}
			else if (type == "get")
			{
				// Collecting sends the same request as speed-up, but without a gold check.
				mModel.getting_material_id = value.Id;
				mModel.RequestGetAndFast(value.Material_id);
				return;
			}
			else if (type == "add")
			{
				// Buying a slot costs 500 gold when shed is 2 and 2000 otherwise; the flow of
				// confirming first, then checking the balance, matches the speed-up branch.
				if (SettingConfig.isGoldUpdateAlchemy)
				{
					if (mData.shed == 2)
					{
						GoldAlert.Show(SettingConfig.isGoldUpdateAlchemy, string.Format(XmlModel.GetLanguage ("alchemy_alchemyHintAdd"), 500), XmlModel.GetLanguage ("family_hint"), 3, null, (dele1 = delegate(int args) {
							if (args == 1)
							{
								if (mGlobalModel.User.gold < 500)
								{
									Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
										if (Detail == 1)
										{
											ModuleManager.Hide ();
											ModuleManager.Show ("Pay");
										}
									}, "com_confirm", "com_cancel");
									alert.LabelYes = XmlModel.GetLanguage ("under_pay");
									return;
								}
								else
								{
									mModel.RequestAddAlchemy ();
								}
							}
						}));
					}
					else
					{
						GoldAlert.Show(SettingConfig.isGoldUpdateAlchemy, string.Format(XmlModel.GetLanguage ("alchemy_alchemyHintAdd"), 2000), XmlModel.GetLanguage ("family_hint"), 3, null, (dele = delegate(int args) {
							if (args == 1)
							{
								if (mGlobalModel.User.gold < 2000)
								{
									Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
										if (Detail == 1)
										{
											ModuleManager.Hide ();
											ModuleManager.Show ("Pay");
										}
									}, "com_confirm", "com_cancel");
									alert.LabelYes = XmlModel.GetLanguage ("under_pay");
									return;
								}
								else
								{
									mModel.RequestAddAlchemy ();
								}
							}
						}));
					}
				}
				else
				{
				if (mData.shed == 2)
				{
					if (mGlobalModel.User.gold < 500)
					{
						Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
							if (Detail == 1)
							{
								ModuleManager.Hide ();
								ModuleManager.Show ("Pay");
							}
						}, "com_confirm", "com_cancel");
						alert.LabelYes = XmlModel.GetLanguage ("under_pay");
					}
					else
					{
						mModel.RequestAddAlchemy ();
					}
				}
				else
				{
					if (mGlobalModel.User.gold < 2000)
					{
						Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, delegate(int Detail) {
							if (Detail == 1)
							{
								ModuleManager.Hide ();
								ModuleManager.Show ("Pay");
							}
						}, "com_confirm", "com_cancel");
						alert.LabelYes = XmlModel.GetLanguage ("under_pay");
					}
					else
					{
						mModel.RequestAddAlchemy ();
					}
				}
				}
			}
		}
		
		private void Buy (int args)
		{
			if (args == 1)
			{
				mModel.RequestAddAlchemy ();
			}
		}
		
		protected override void OnDestroy ()
		{
			// Both fields are assigned only in Start, so these checks cover a controller destroyed
			// before Start ran.
			if (mGlobalModel != null)
			{
				mGlobalModel.RemoveObserver("UpdateResource", ChangeResource);
			}
			if (mModel != null)
			{
				mModel.RemoveObserver ("open_Alchemy", OpenAlchemy);
				mModel.RemoveObserver ("show_Alchemy", ShowAlchemy);
			}
		}
	}
}
