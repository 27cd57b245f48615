/*
 * Shows the list of players whose alchemy material can be robbed, the remaining free rob count and
 * the player's total power, and reacts to picks from that list. Show creates a single popup or
 * reuses it, stores the server data in mData and calls InvalidNow, after which CommitData redraws
 * from mData. Clicking a row either asks AlchemyModel to rob it or asks RankingModel for that
 * player's info; the replies come back through the "Close" battle observer and the "Player_info"
 * ranking observer that Start registers and OnDestroy removes. After a battle, the rob list is
 * fetched again for the same material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AlchemyRobPopup:UIAutoCommitBehaviour
{
	
	/// <summary>
	/// The one open popup, or null; Close clears it so that the next Show builds a new one.
	/// </summary>
	public static AlchemyRobPopup mInstance = null;

	private AlchemyModel mModel = null; 
	private BattleModel mBattleModel = null;

	private RankingModel mRankingModel = null;

	/// <summary>
	/// The rob list and the counters that CommitData draws: F_count against M_count gives the free
	/// robs left, and B_count is how many robs have been bought.
	/// </summary>
	public TalchemyMulctListValue mData = null;

	// child gameObject
	private UILabel mLblTitle = null;
	private UILabel mLblFreeTimesTitle = null;
	private UILabel mLblFreeTimes = null;
	private UILabel mLblChange = null;
	private UILabel mLblTips = null;
	private UIButton mBtnClose = null;
	private UIButton mBtnAdd = null;
	private UIButton mBtnChange = null;
	private UIListContent mList = null;

	private UILabel mLblPowerTitle = null;
	private UILabel mLblPower = null;

	/// <summary>
	/// Looks up the models and registers observers before touching any UI, so that battle and
	/// ranking replies reach this popup; base.Start runs last, after every label, button and list
	/// field is set.
	/// </summary>
	protected override void Start()
	{
		mModel = ModelManager.GetModel<AlchemyModel>();
		mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver("Close",new NotificationObserver(this.OnBattleFinish));
		mRankingModel = ModelManager.GetModel<RankingModel>();
		mRankingModel.AddObserver("Player_info",new NotificationObserver(this.OnShowPlayer));

		mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblFreeTimesTitle = UnityHelper.GetLabel(transform, "FreeTimesTitle");
		mLblFreeTimes = UnityHelper.GetLabel(transform,"FreeTimes");
		mLblChange = UnityHelper.GetLabel(transform, "Btn_change/Label");
		mLblTips = UnityHelper.GetLabel(transform, "Lbl_tips");

		mLblTitle.text =  XmlModel.GetLanguage("alchemy_robTitle");
		mLblFreeTimesTitle.text =  XmlModel.GetLanguage("alchemy_robFreeTimes");
		mLblChange.text =  XmlModel.GetLanguage("alchemy_robRefresh");
		mLblTips.text =  XmlModel.GetLanguage("alchemy_robNobody");

		mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
	    mBtnAdd = UnityHelper.GetButton(transform, "Btn_add");
	    mBtnChange = UnityHelper.GetButton(transform, "Btn_change");
		EventDelegate.Add(mBtnClose.onClick,new EventDelegate.Callback(this.Close));
		EventDelegate.Add(mBtnAdd.onClick,new EventDelegate.Callback(this.OnClickAdd));
		EventDelegate.Add(mBtnChange.onClick,new EventDelegate.Callback(this.OnClickChange));

		mList = UnityHelper.Get<UIListContent>(transform, "ListRob/List");
		// Each row uses the AlchemyRobItemRenderer prefab, and row clicks arrive at OnClickItem as
		// a type string plus the row's data.
		mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyRobItemRenderer","Alchemy");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = new TypeEventHandler(this.OnClickItem);

		mLblPowerTitle = UnityHelper.GetLabel(transform, "Power/Title");
		mLblPower = UnityHelper.GetLabel(transform, "Power/Num");
		mLblPowerTitle.text = XmlModel.GetLanguage("alchemy_robPowerTitle");

		base.Start();
	}
	
	/// <summary>
	/// Only the first entry of list_vo is read; the player popup is opened with that entry's
	/// user_id.
	/// </summary>
	private void OnShowPlayer(object data)
	{
		RankHeroListValue rhlv = data as RankHeroListValue;
		DefianterValue val = new DefianterValue();
		if(rhlv.list_vo[0].hero_info!=null && rhlv.list_vo[0].hero_info.Length>0)
		{
			 val.hero_info = new DeheroValue[rhlv.list_vo[0].hero_info.Length];
			for(int i=0;i<rhlv.list_vo[0].hero_info.Length;i++)
			{
				val.hero_info[i] = new DeheroValue();
				val.hero_info[i].hero_id = rhlv.list_vo[0].hero_info[i].hero_id;
				val.hero_info[i].hero_lv = rhlv.list_vo[0].hero_info[i].hero_lv;
				val.hero_info[i].quality = rhlv.list_vo[0].hero_info[i].quality;
				val.hero_info[i].star = rhlv.list_vo[0].hero_info[i].star;
			}
		}
		val.familyname = rhlv.list_vo[0].familyname;
		val.level = rhlv.list_vo[0].level;
		val.nickname = rhlv.list_vo[0].nickname;
		val.order_num = rhlv.list_vo[0].order_num;
		val.pic = rhlv.list_vo[0].pic;
		val.power = rhlv.list_vo[0].power;
		val.user_id = rhlv.list_vo[0].user_id;
		val.huid = rhlv.list_vo[0].huid;
		val.form_id = rhlv.list_vo[0].form_id;
		PlayerInfoPopup.Show(val.user_id, false);
	}

	/// <summary>
	/// Row events other than "robMaterial" are treated as a request for that player's info, which
	/// comes back later through OnShowPlayer.
	/// </summary>
	private void OnClickItem(string type, object data)
	{
		TalchemyMulctListListValue tmlv = data as TalchemyMulctListListValue;
		if(type.Equals("robMaterial"))
		{
			mModel.RequestRobOnes(tmlv.Itemid,tmlv.Userid);
		}else{
			ModelManager.GetModel<RankingModel>().RankingPlayerInfo(tmlv.Userid);
		}
	}

	private void OnClickAdd()
	{
		AudioManager.PlayButtonSound();
		// While F_count is below M_count, free robs are still left, so buying is refused with an
		// alert.
		if(mData.F_count<mData.M_count)
		{
			Alert.Show(XmlModel.GetLanguage("alchemy_robTimeMax"),XmlModel.GetLanguage("family_hint"),3,null);
			return;
		}
		int price =0;
		// From the third bought rob onward, the price is a flat 200; before that, it is read from
		// intPrice by purchase count, e.g. B_count 1 gives intPrice[1].
		if(mData.B_count>=3){
			price = 200;
		}else{
			price = mModel.intPrice[mData.B_count]; 
		}
		// With isGoldAlchemyRob set, the player must confirm the price first; either way, gold is
		// checked on the client before the request, and a shortfall offers to close this popup and
		// open the Pay module.
		if(SettingConfig.isGoldAlchemyRob){
			GoldAlert.Show(SettingConfig.isGoldAlchemyRob,string.Format(XmlModel.GetLanguage("alchemy_robBuyTimes"),price),XmlModel.GetLanguage("family_hint"),3,null,delegate(int args) {
				if(args==1){
					if(GlobalModel.GetUser().gold>=price){
						mModel.RequestRobAddTimes();
					}else{
						Alert a=Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail) {
							if(Detail==1)
							{
								ModuleManager.Hide();
								ModuleManager.Show("Pay");
								Close();
							}
						});
						a.LabelYes=XmlModel.GetLanguage("under_pay");
					}
				}
			});
		}else{
			if(GlobalModel.GetUser().gold>=price){
				mModel.RequestRobAddTimes();
			}else{
				Alert a=Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail) {
					if(Detail==1)
					{
						ModuleManager.Hide();
						ModuleManager.Show("Pay");
						Close();
					}
				});
				a.LabelYes=XmlModel.GetLanguage("under_pay");
			}
		}
	}
	private void OnBuyTimes(int args)
	{
		if(args==1)
		{
			mModel.RequestRobAddTimes();
		}
	}
	private void GotoBuyGold(int args)
	{
		if(args==1)
		{
			ModuleManager.Show("Pay");
			Close();
		}
	}
	/// <summary>
	/// The list is requested again for the current material whether the battle was won or lost;
	/// data is expected to be the boxed win flag.
	/// </summary>
	private void OnBattleFinish(object data)
	{
		mModel.RequestOpenRobMaterial(mModel.material_id);
		bool isWon = (bool)data;
		if(isWon)
		{
			mModel.RequestGetAllMaterial();
			if(mModel.material_value!=null)
			{
				XmlAlchemyMaterial xmlMaterial = XmlModel.Get<XmlAlchemyMaterial>(mModel.material_value.id);
				// The reward popup takes the material's icon and the amount joined by a comma;
				// material_value is then cleared so the same reward is not shown again after a
				// later win.
				AlchemyMaterialRewardPopup.Show(xmlMaterial.item_icon.ToString() +","+mModel.material_value.num.ToString());
				mModel.material_value = null;
			}else{
				LabelAlert.Show(XmlModel.GetLanguage("alchemy_robNothing"),null,1.5f);
			}
		}else{
			LabelAlert.Show(XmlModel.GetLanguage("alchemy_robFail"),null,1.5f); //loss 
		}
	}
	private void OnClickChange()
	{
		AudioManager.PlayButtonSound();
		mModel.RequestOpenRobMaterial(mModel.material_id);
	}

	protected override void CommitData()
	{
		if(mData!=null)
		{
			// The list is emptied before refilling, so each commit shows only the latest List_vo,
			// and the "nobody" tip shows when it is null or empty.
			mList.DataProvider.Clear();
			if(mData.List_vo!=null && mData.List_vo.Length>0)
			{
				for(int i=0;i<mData.List_vo.Length;i++)
				{
					mList.DataProvider.Add(mData.List_vo[i]);
				}
				mList.InvalidAnimateNow(2);
				mLblTips.gameObject.SetActive(false);
			}else{
				mLblTips.gameObject.SetActive(true);
			}
			
			// Shows the free robs left, e.g. M_count 5 and F_count 2 give "3"; when none are left,
			// the 0 is drawn red through the label's color markup.
			if(mData.F_count==mData.M_count)
				{
					mLblFreeTimes.text = "[ff0000]0[-]";
				}else{
					mLblFreeTimes.text = (mData.M_count-mData.F_count).ToString();
				}
			// The buy button only appears once the free robs are used up, matching the refusal in
			// OnClickAdd.
			if(mData.F_count>= mData.M_count){
				mBtnAdd.gameObject.SetActive(true);
			}else{
				mBtnAdd.gameObject.SetActive(false);
			}

			var gm = ModelManager.GetModel<GlobalModel>();
			mLblPower.text = gm.setAllPower().ToString();
		}
	}
	
	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject,true,true,parent);
	}
	private void Close()
	{
		AudioManager.PlayCloseSound();
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject,true);
	}
	
	/// <summary>
	/// Repeat calls keep the same popup and only swap its data; handler is not used here.
	/// </summary>
	public static void Show(TalchemyMulctListValue data,  TypeEventHandler handler = null, Transform parent = null)
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("AlchemyRobPopup","Alchemy");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<AlchemyRobPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	/// <summary>
	/// Removes the observers that Start added, so the models stop calling into a destroyed popup.
	/// </summary>
	protected void OnDestroy()
	{
		if(mBattleModel!=null)
		{
			mBattleModel.RemoveObserver("Close",new NotificationObserver(this.OnBattleFinish));
		}
		if(mRankingModel!=null)
		{
			mRankingModel.RemoveObserver("Player_info",new NotificationObserver(this.OnShowPlayer));
		}
	}
}
