/*
 * Runs the rob popup, which lists entries whose materials can be robbed. InitLSharp takes the
 * AlchemyRobPopup script, and CommitData copies its mData counters and List_vo entries into the
 * list, the free-times label and the add button. An item click either sends a rob request or asks
 * RankingModel for a player; that answer comes back through "Player_info" and opens an info popup.
 * Battle results arrive through BattleModel "Close", which refreshes the list for the model's
 * material_id and reports the outcome. Close clears the static instance, and OnDestroy removes
 * both observers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
	using Random = UnityEngine.Random;

	class LAlchemyRobPopup : LSharpBehaviour
	{
		// Local variables.
		AlchemyRobPopup mMain;
		AlchemyModel mModel;
		BattleModel mBattleModel;
		RankingModel mRankingModel;
		
		UILabel mLblTitle;
		UILabel mLblFreeTimesTitle;
		UILabel mLblFreeTimes;
		UILabel mLblChange;
		UILabel mLblTips;
		
		UIButton mBtnClose;
		UIButton mBtnAdd;
		UIButton mBtnChange;
		
		UIListContent mList;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			// mScript is cast to AlchemyRobPopup; CommitData and OnClickAdd read mData through it.
			mMain = mScript as AlchemyRobPopup;
		}
		
		// Use this for initialization
		protected override void Start()
		{
			mModel = ModelManager.GetModel<AlchemyModel>();
			mBattleModel = ModelManager.GetModel<BattleModel>();
			// OnBattleFinish hears every BattleModel "Close" while this popup exists, until
			// OnDestroy unsubscribes it.
			mBattleModel.AddObserver("Close", OnBattleFinish);

			mRankingModel = ModelManager.GetModel<RankingModel> ();
			mRankingModel.AddObserver ("Player_info", OnShowPlayer);
			
			mLblTitle = UnityHelper.GetLabel(transform, "Title");
			mLblFreeTimesTitle = UnityHelper.GetLabel(transform, "FreeTimesTitle");
			mLblFreeTimes = UnityHelper.GetLabel(transform, "FreeTimes");
			mLblChange = UnityHelper.GetLabel(transform, "Btn_change/Label");
			mLblTips = UnityHelper.GetLabel(transform, "Lbl_tips");
			
			mLblTitle.text = XmlModel.GetLanguage("alchemy_robTitle");
			mLblFreeTimesTitle.text = XmlModel.GetLanguage("alchemy_robFreeTimes");
			mLblChange.text = XmlModel.GetLanguage("alchemy_robRefresh");
			mLblTips.text = XmlModel.GetLanguage("alchemy_robNobody");
			
			mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
			mBtnAdd = UnityHelper.GetButton(transform, "Btn_add");
			mBtnChange = UnityHelper.GetButton(transform, "Btn_change");
			
			EventDelegate.Add(mBtnClose.onClick, Close);
			EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
			EventDelegate.Add(mBtnChange.onClick, OnClickChange);
			
			GameObject goList = UnityHelper.GetObject(transform, "ListRob/List");
			mList = goList.GetComponent<UIListContent>();
			mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyRobItemRenderer", "Alchemy");
			mList.DataProvider = new ListCollection();
			// Item renderers report a type string, and OnClickItem branches on it.
			mList.eventHandler = OnClickItem;
			
			base.Start();
		}

		/// <summary>
		/// Only the first entry of list_vo is used. Its heroes are copied field by field into new
		/// DeheroValue objects, and hero_info stays unset when the source has none.
		/// </summary>
		void OnShowPlayer(object data) {
			RankHeroListValue rank = data as RankHeroListValue;
			DefianterValue value = new DefianterValue ();
			if (rank.list_vo [0].hero_info != null && rank.list_vo [0].hero_info.Length > 0) {
				value.hero_info = new DeheroValue[rank.list_vo [0].hero_info.Length];
				for (int i = 0; i < rank.list_vo [0].hero_info.Length; i++) {
					value.hero_info [i] = new DeheroValue ();
					value.hero_info [i].hero_id = rank.list_vo [0].hero_info [i].hero_id;
					value.hero_info [i].hero_lv = rank.list_vo [0].hero_info [i].hero_lv;
					value.hero_info [i].quality = rank.list_vo [0].hero_info [i].quality;
					value.hero_info [i].star = rank.list_vo [0].hero_info [i].star;
				}
			}
			value.familyname = rank.list_vo [0].familyname;
			value.level = rank.list_vo [0].level;
			value.nickname = rank.list_vo [0].nickname;
			value.order_num = rank.list_vo [0].order_num;
			value.pic = rank.list_vo [0].pic;
			value.power = rank.list_vo [0].power;
			value.user_id = rank.list_vo [0].user_id;
			value.huid = rank.list_vo [0].huid;
			value.form_id = rank.list_vo [0].form_id;
			ArenaPlayerInfoPopup.Show (value, -1, -1, null, true);
		}
		
		void OnClickItem(string type, object data) {
			TalchemyMulctListListValue value = data as TalchemyMulctListListValue;
			// The "robMaterial" type sends a rob for that row's item and user. Any other type
			// requests the player's ranking info, which OnShowPlayer handles.
			if (type.Equals ("robMaterial")) {
				mModel.RequestRobOnes (value.Itemid, value.Userid);
			} else {
				ModelManager.GetModel<RankingModel>().RankingPlayerInfo(value.Userid);
			}
		}

		void OnClickAdd() {
			AudioManager.PlayButtonSound ();
			// While F_count is below M_count, free attempts remain, so buying more is refused with
			// an alert.
			if (mMain.mData.F_count < mMain.mData.M_count) {
				Alert.Show (XmlModel.GetLanguage ("alchemy_robTimeMax"), XmlModel.GetLanguage ("family_hint"), (int)Alert.ALERT_TYPE.YES, null, null, "com_confirm", "com_cancel");
			} else {

					// The price is intPrice indexed by B_count, fixed at 200 once B_count reaches
					// 3. For example, B_count 1 reads intPrice[1].
					int price = 0;
					if(mMain.mData.B_count >= 3) {
						price = 200;
					} else {
						price = mModel.intPrice[mMain.mData.B_count];
					}
					
					// With isGoldAlchemyRob set, the gold check runs inside the confirm callback,
					// which captures price; otherwise it runs immediately.
					if(SettingConfig.isGoldAlchemyRob) {
						GoldAlert.Show(SettingConfig.isGoldAlchemyRob, string.Format(XmlModel.GetLanguage("alchemy_robBuyTimes"), price), XmlModel.GetLanguage("family_hint"), (int)Alert.ALERT_TYPE.YES, null, (args) => {
							if(args == 1) {
								if(GlobalModel.GetUser().gold >= price) {
									mModel.RequestRobAddTimes();
								} else {
									Alert overAlert = Alert.Show ( XmlModel.GetLanguage ( "under_payTip" )
									                              , null
									                              , ( int ) Alert.ALERT_TYPE.YES_NO
									                              , null
									                              , ( Detail ) =>
									                              {
										if ( Detail == 1 )
										{
											ModuleManager.Hide ();
											ModuleManager.Show ( "Pay" , false );
											// Going to Pay also closes this popup.
											Close();
										}
									}
									, "com_confirm"
									, "com_cancel" );
									overAlert.LabelYes = XmlModel.GetLanguage ( "under_pay" );
								}
							}
						});
					} else {
						if(GlobalModel.GetUser().gold >= price) {
							mModel.RequestRobAddTimes();
						} else {
							Alert overAlert = Alert.Show ( XmlModel.GetLanguage ( "under_payTip" )
							                              , null
							                              , ( int ) Alert.ALERT_TYPE.YES_NO
							                              , null
							                              , ( Detail ) =>
							                              {
								if ( Detail == 1 )
								{
									ModuleManager.Hide ();
									ModuleManager.Show ( "Pay" , false );
									Close();
								}
							}
							, "com_confirm"
							, "com_cancel" );
							overAlert.LabelYes = XmlModel.GetLanguage ( "under_pay" );
						}
					}
			}
		}
		
		void OnBuyTimes(int args) {
			if (args == 1) {
				mModel.RequestRobAddTimes();
			}
		}
		
		void GotoBuyGold(int args) {
			if (args == 1) {
				ModuleManager.Show("Pay", false);
				Close();
			}
		}
		
		void OnBattleFinish(object data) {
			// The list is refreshed for the stored material_id whatever the outcome. data is
			// unboxed to bool and read as the win flag.
			mModel.RequestOpenRobMaterial (mModel.material_id);

			bool isWin = (bool) data;
			if (isWin) {
				mModel.RequestGetAllMaterial ();

				// A win with material_value set shows its icon and amount, then clears it. That
				// way a later win without loot reports nothing instead of repeating the old
				// reward.
				if (mModel.material_value != null) {
					XmlAlchemyMaterial xml = XmlModel.Get ("XmlAlchemyMaterial", mModel.material_value.id) as XmlAlchemyMaterial;

					AlchemyMaterialRewardPopup.Show (xml.item_icon.ToString() + "," + mModel.material_value.num.ToString(), "", false);
					mModel.material_value = null;
				} else {
					LabelAlert.Show(XmlModel.GetLanguage("alchemy_robNothing"), null);
				}
			} else {
				LabelAlert.Show(XmlModel.GetLanguage("alchemy_robFail"), null);
			}
		}
		
		void OnClickChange() {
			AudioManager.PlayButtonSound ();
			mModel.RequestOpenRobMaterial (mModel.material_id);
		}
		
		protected void CommitData() {
			// Nothing is redrawn when mData is null.
			if(mMain.mData != null) {
				mList.DataProvider.Clear();
				
				if(mMain.mData.List_vo != null && mMain.mData.List_vo.Length > 0) {
					for(int i = 0; i < mMain.mData.List_vo.Length; i ++) {
						mList.DataProvider.Add(mMain.mData.List_vo[i]);
					}
					mList.InvalidAnimateNow(2);
					mLblTips.gameObject.SetActive(false);
				} else {
					mLblTips.gameObject.SetActive(true);
				}
				
				// The free-times label shows M_count minus F_count, or a red 0 through color
				// markup when they are equal. The add button appears only once F_count reaches
				// M_count.
				if(mMain.mData.F_count == mMain.mData.M_count) {
					mLblFreeTimes.text = "[ff0000]0[-]";
				} else {
					mLblFreeTimes.text = (mMain.mData.M_count - mMain.mData.F_count).ToString();
				}

                if (mMain.mData.F_count >= mMain.mData.M_count)
                {
                    mBtnAdd.gameObject.SetActive(true);
                }
                else
                {
                    mBtnAdd.gameObject.SetActive(false);
                }
			}
		}
		
		void Close()
		{
			AudioManager.PlayCloseSound();
			
			// The static instance is cleared before the popup is removed.
			AlchemyRobPopup.mInstance = null;
			
			PopupManager.RemovePopup(gameObject, true);
		}
		
		
		protected override void OnDestroy ()
		{
			// The null checks cover destruction before Start has assigned the models.
			if (mBattleModel != null) {
				mBattleModel.RemoveObserver ("Close", OnBattleFinish);
			}

			if (mRankingModel != null) {
				mRankingModel.RemoveObserver ("Player_info", OnShowPlayer);
			}
		}
	}
}
