/*
 * Drives the main alchemy screen: it asks AlchemyModel for the current state and rebuilds its list
 * when the "open_Alchemy" notification arrives. Each list entry is a TalchemyInfoListValue whose
 * Id decides how the row is drawn: existing entries from List_vo, empty entries padding the list
 * up to shed, and one entry with Id -1 for the first slot in slots_vo. Row buttons come back
 * through OnClickAlchemyItem, which prices and confirms a speed-up or a slot time clear before
 * calling the model. It also stores getting_material_id there, so ShowAlchemy can name the reward.
 * The gold and silver labels follow "UpdateResource", and the scroll arrows follow the scroll
 * position.
 */
using UnityEngine;

public class AlchemyViewController : Script
{	
	private AlchemyModel mModel;
	private GlobalModel mGlobalModel;
	
	private TalchemyInfoValue mData; 	
	private UIScrollView mScrollView;
	private GameObject mDownArrow;
	private GameObject mUpArrow;	
	private UILabel mLblGold;
	private UILabel mLblDiamond;
	private UIButton mBtnHelp;	
	private UIListContent mList;
	
	protected override void Start ()
	{	
		base.Start();
		
		mModel = ModelManager.GetModel<AlchemyModel>();
		mModel.AddObserver("open_Alchemy",new NotificationObserver(OpenAlchemy));
		mModel.AddObserver("show_Alchemy",new NotificationObserver(ShowAlchemy));
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateResource",new NotificationObserver(ChangeResource));
		
		mLblGold = UnityHelper.GetLabel(transform,"Top/Gold/Num");
		mLblDiamond = UnityHelper.GetLabel(transform,"Top/Diamond/Num");
		
		// The user's silver goes in the Gold label and gold in the Diamond label; ChangeResource
		// keeps the same pairing.
		mLblGold.text = GlobalModel.GetUser().silver.ToString();
		mLblDiamond.text = GlobalModel.GetUser().gold.ToString();
		
		mBtnHelp = UnityHelper.GetButton(transform,"Top/Btn_help");
		EventDelegate.Add(mBtnHelp.onClick,OnClickHelp);
		
		mList = UnityHelper.Get<UIListContent>(transform,"ListTalchemy/List");
		mList.ItemRenderer = AssetManager.LoadAtModule("AlchemyItemRenderer","Alchemy");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = OnClickAlchemyItem;
		
		mDownArrow = UnityHelper.GetObject(transform,"Panel/Down");
		mUpArrow = UnityHelper.GetObject(transform,"Panel/Up");
		
		mScrollView = UnityHelper.Get<UIScrollView>(transform,"ListTalchemy");
		mScrollView.onStoppedMoving = OnDragScrollView;
		
		// The observers are registered above, so the reply to this request reaches OpenAlchemy.
		mModel.RequestOpenAlchemy();
		
		UIHomeBuild build = HomeController.GetBuildByName("Alchemy");
		
		// The home building's flag is removed only when the building is found.
		if(build != null)
		{
			CityController.RemoveFlag(build.transform);
		}
	}
	
	private void OnClickHelp()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("alchemy_help"),XmlModel.GetLanguage("alchemy_helpTitle"));
	}
	
	private void ChangeResource(object data)
	{
		PushResourceValue[] arr= data as PushResourceValue[];
		
		if(arr!=null && arr.Length>0)
		{
			for(int i=0;i<arr.Length;i++)
			{
				if(arr[i].type == "gold")
				{
					UITweenNumber.Begin(mLblDiamond,arr[i].value,1,string.Empty);
				}
				else if(arr[i].type == "silver")
				{
					UITweenNumber.Begin(mLblGold,arr[i].value,1,string.Empty);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Replaces the whole list; with shed 4 and 3 entries in List_vo one empty entry is added, and
	/// if List_vo holds more than shed no padding is added.
	/// </summary>
	private void OpenAlchemy(object data)
	{
		TalchemyInfoValue value = data as TalchemyInfoValue;
		
		mData = data as TalchemyInfoValue;
		
		#region 添加老数据
		
		mList.DataProvider.Clear();
		
		if(value.List_vo != null && value.List_vo.Length > 0)
		{					
			for(int i=0;i<value.List_vo.Length;i++)
			{
				mList.DataProvider.Add(value.List_vo[i]);
			}
			
			for(int i=0;i<value.shed - value.List_vo.Length;i++)
			{
				TalchemyInfoListValue temp = new TalchemyInfoListValue();
				mList.DataProvider.Add(temp);
			}
		}
		else
		{
			for(int i=0;i<value.shed;i++)
			{
				TalchemyInfoListValue temp = new TalchemyInfoListValue();
				mList.DataProvider.Add(temp);
			}
		}
		
		#endregion
		
		#region 添加加速器
		
		// Only the first slot becomes a row; its Id of -1 makes the renderer show an unlock
		// countdown, and clicking it sends "clear_time".
		if(value.slots_vo != null && value.slots_vo.Length > 0)
		{
			TalchemyInfoListValue temp = new TalchemyInfoListValue();
			temp.Id = -1;
			
			temp.slot = value.slots_vo[0];
			mList.DataProvider.Add(temp);
		}
		
		#endregion
		
		mList.InvalidAnimateNow(2);
		
		// The arrows are updated for the new entry count without waiting for a drag.
		OnDragScrollView();
	}
	
	private void ShowAlchemy(object data)
	{
		ActionResult actionValue = data as ActionResult;
		
		// Relies on getting_material_id having been set in OnClickAlchemyItem before the request
		// was sent.
		XmlAlchemySeed xml = XmlModel.Get<XmlAlchemySeed>(mModel.getting_material_id);
		
		string str = xml.icon + "," + actionValue.cold_time;;
		AudioManager.PlaySound("get_award");
		AlchemyMaterialRewardPopup.Show(str);
	}
	
	private void OnDragScrollView()
	{
		mDownArrow.SetActive(false);
		mUpArrow.SetActive(false);
		
		if(mList.DataProvider != null)
		{
			Vector3 pos = mScrollView.transform.localPosition;
			// The down arrow shows while y is below a limit that grows by 120 per entry; with 5
			// entries the limit is -189 + 540 = 351.
			mDownArrow.SetActive( pos.y < -189 + (mList.DataProvider.Count * 120 - 60) );
			mUpArrow.SetActive( pos.y > 341 );
		}
	}
	
	private void OnClickAlchemyItem(string type,object data)
	{
		if(type == "fast")
		{
			TalchemyInfoListValue val = data as TalchemyInfoListValue;
			
			mModel.getting_material_id = val.Id;
						
			// One gold per started 300 units of Time: 600 costs 2 and 650 costs 3.
			int gold = val.Time % 300 != 0 ? (val.Time / 300 + 1) * 1 : val.Time / 300 * 1;
			
			// With the confirmation setting on, gold is checked only after the player confirms;
			// otherwise it is checked at once.
			if (SettingConfig.isGoldGetMaterial) {
				GoldAlert.Show(SettingConfig.isGoldGetMaterial,string.Format(XmlModel.GetLanguage("alchemy_alchemyFastCost"),gold),XmlModel.GetLanguage("family_hint"),3,null,delegate(int args) {
					if(args == 1)
					{
						if(GlobalModel.GetUser().gold >= gold)
						{
							mModel.RequestGetAndFast(val.Material_id);
						}
						else
						{
							Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail){
								if(Detail == 1)
								{
									ModuleManager.Hide();
									ModuleManager.Show("Pay");
								}
							});
							alert.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				});
			}
			else {
				if(GlobalModel.GetUser().gold >= gold)
				{
					mModel.RequestGetAndFast(val.Material_id);
				}
				else
				{
					Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail){
						if(Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay");
						}
					});
					alert.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		else if(type == "get")
		{
			TalchemyInfoListValue val = data as TalchemyInfoListValue;
			
			// Stored so ShowAlchemy can look up the seed when the reward arrives.
			mModel.getting_material_id = val.Id;
			mModel.RequestGetAndFast(val.Material_id);
		}
		else if(type == "clear_time")
		{
			TalchemyInfoListValue val = data as TalchemyInfoListValue;
			
			// Cost is remainTime/60/10*2 rounded up: 3600 gives 12, and any positive time up to
			// 300 gives 1.
			int cost = Mathf.CeilToInt((float)val.slot.remainTime / 60 / 10 * 2);
			
			// Here gold is checked before any confirmation, unlike in the "fast" branch.
			if(mGlobalModel.User.gold >= cost) {				
				
				if(SettingConfig.isGoldAlchemySlotCleanTime) {
	
					string str = string.Format(XmlModel.GetLanguage("alchemy_unlock_cleartime"),cost);
	
					GoldAlert.Show(SettingConfig.isGoldAlchemySlotCleanTime,str, XmlModel.GetLanguage("com_tips"), 3, null, (int arg) => {
						if (arg == 1) {
							mModel.RequestClearSoltsTime(val.slot.did);
						}
					});
				}
				
				else {
					mModel.RequestClearSoltsTime(val.slot.did);
				}
			}
			else {
				// Short of gold: the alert's yes button hides the current module and opens Pay.
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail){
					if(Detail == 1)
					{
						ModuleManager.Hide();
						ModuleManager.Show("Pay");
					}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}		
	}
	
	private void OnConfirmClearTime(int args)
	{
		if(args == 1)
		{
			mModel.RequestClearSoltsTime(1);
		}
	}
	
	/// <summary>
	/// Confirm callback that requests a new alchemy entry only when the user holds at least 500
	/// gold.
	/// </summary>
	private void OnConfirmGoldUpdateAlchemy2(int args)
	{
		if(args == 1)
		{
			if(mGlobalModel.User.gold>=500)
			{
				mModel.RequestAddAlchemy();
			}
			else
			{
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail){
				if(Detail == 1)
				{
					ModuleManager.Hide();
					ModuleManager.Show("Pay");
				}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}
	
	/// <summary>
	/// Same as the callback above, but it requires at least 2000 gold.
	/// </summary>
	private void OnConfirmGoldUpdateAlchemy3(int args)
	{
		if(args == 1)
		{
			if(mGlobalModel.User.gold >= 2000)
			{
				mModel.RequestAddAlchemy();
			}
			else
			{
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,delegate(int Detail){
				if(Detail == 1)
				{
					ModuleManager.Hide();
					ModuleManager.Show("Pay");
				}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}
	
	/// <summary>
	/// Requests a new entry on confirmation without checking gold.
	/// </summary>
	private void Buy(int args)
	{
		if(args == 1)
		{
			mModel.RequestAddAlchemy();
		}
	}
	
	/// <summary>
	/// Removes the three observers added in Start; the null checks cover a destroy that happens
	/// before Start assigned the models.
	/// </summary>
	protected void OnDestroy ()
	{		
		if(mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateResource",new NotificationObserver(ChangeResource));
		}

		if(mModel != null)
		{
			mModel.RemoveObserver("open_Alchemy",new NotificationObserver(OpenAlchemy));
			mModel.RemoveObserver("show_Alchemy",new NotificationObserver(ShowAlchemy));			
		}
	}
}
