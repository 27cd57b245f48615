/*
 * Shows a seven-day reward panel. Start subscribes to the model's "OpenSeven" and "GetSeven"
 * notifications and requests the day list. OnSetData fills the day list and picks the selected
 * day, and ChangeDay then sets the claim button and award list for that day. Clicking a day goes
 * through OnChangeDay, which moves the selection held in nowData and nowDay. The claim button
 * requests nowDay, and the "GetSeven" reply marks that day as claimed, shows its reward, and then
 * offers the earliest unreached day's reward once.
 */
using UnityEngine;

public class ActivitySevenView : TabView {
	
	protected ActivityModel mModel;
	
	private UIListContent mListDay;
	private UIListContent mListAward;
	private UIButton mBtnGet;
	private UILabel mLblGet;
	private UILabel mLblTitle;
	private UILabel mLblDay;
	
	/// <summary>
	/// The day entry on display. ChangeDay and OnShowAward read it, so OnSetData must have set it
	/// before they run.
	/// </summary>
	private DaySevenListData nowData;
	
	/// <summary>
	/// Makes the next-day reward popup appear at most once per view instance.
	/// </summary>
	private bool mIsShowTomorrow = false;
	/// <summary>
	/// Holds the smallest day with flag 0, or int.MaxValue when there is none. OnSetData sets it
	/// only on its first run.
	/// </summary>
	private int TOMORROW;
	
	private DaySevenListValue[] mAllData;
	
	/// <summary>
	/// The value -1 means no day has been chosen yet, which makes OnSetData compute the first
	/// selection. OnDestroy puts it back to -1.
	/// </summary>
	private int nowDay = -1;
	
	protected override void Start() {
		base.Start();
		mModel = ModelManager.GetModel<ActivityModel>();
		mModel.AddObserver("OpenSeven",new NotificationObserver(OnSetData));
		mModel.AddObserver("GetSeven",new NotificationObserver(OnShowAward));
		
		mListDay = UnityHelper.Get<UIListContent>(transform,"Top/ListDay/List");
		mListDay.ItemRenderer=AssetManager.LoadAtModule("item/ActivitySevenItemRenderer","Activity");
		mListDay.DataProvider=new ListCollection();
		mListDay.eventHandler=new TypeEventHandler(OnChangeDay);
		
		mListAward = UnityHelper.Get<UIListContent>(transform,"Bottom/ListAward/List");
		mListAward.ItemRenderer=AssetManager.LoadAtControls("ItemItemRender");
		mListAward.DataProvider=new ListCollection();
		mListAward.eventHandler=new TypeEventHandler(OnShowItem);
		
		mBtnGet = UnityHelper.GetButton(transform, "Bottom/Btn_get");
		EventDelegate.Add(mBtnGet.onClick,new EventDelegate.Callback(OnClickGet));
		
		mLblGet = UnityHelper.GetLabel(transform,"Bottom/Btn_get/Label");
		mLblTitle = UnityHelper.GetLabel(transform,"Top/Title/Label");
		
		mLblDay = UnityHelper.GetLabel(transform,"Top/Day/Label");
		
		mLblGet.text =XmlModel.GetLanguage("activity_canget");
		mLblTitle.text =XmlModel.GetLanguage("activity_seven_title");
		
		mModel.RequestOpenSeven(32);
	}
	private void OnSetData(object data) {
		var dataResult = data as ResultDaySevenListValue;
		mAllData = dataResult.listValue;
		var count = 0;
		// 注意初始化
		if (nowDay == -1) {
			nowDay = FindLastAward(dataResult.listValue);
			TOMORROW = FindLastNoArrive(dataResult.listValue);
		}
		if(dataResult.listValue != null && dataResult.listValue.Length > 0)
		{
			mListDay.DataProvider.Clear();
			for ( int i = 0; i < dataResult.listValue.Length ; i++) {
				var vDataItem = new DaySevenListData();
				vDataItem.value = dataResult.listValue[i];
				if(dataResult.listValue[i].day == nowDay )
				{
					vDataItem.isSelected = true;
					nowData = vDataItem;
				}
				else
				{
					vDataItem.isSelected = false;
				}
				// Counts the entries whose flag is not 0. With the flags above, the label shows 3.
				if(dataResult.listValue[i].flag != 0) {
					count++;
				}
				mLblDay.text = string.Format(XmlModel.GetLanguage("activity_seven_day"),count);
				mListDay.DataProvider.Add(vDataItem);
			}
		}
		
		// ChangeDay reads nowData, so one entry must have matched nowDay.
		ChangeDay();
		OnFinishSetData();
	}
	
	/// <summary>
	/// Handles the claim reply. It sets flag 2 on the current day and on the list item with the
	/// same day, so that item redraws.
	/// </summary>
	private void OnShowAward(object data){
		nowData.value.flag = 2;
		foreach(DaySevenListData dataItem in mListDay.DataProvider)
		{
			if(dataItem.value.day == nowData.value.day)
			{
				dataItem.value.flag = 2;
				mListDay.DataProvider.UpdateItem(dataItem);
			}
		}
		
		mBtnGet.isEnabled=false;
		// When the reward popup closes, ShowTomorrowReward offers TOMORROW's reward.
		RewardPopup.Show(nowData.value.award,string.Empty,true,new VoidEventHandler(this.ShowTomorrowReward));
		TavernHolyWaterController.UpdataCrystalNum(nowData.value.award);
	}
	
	private void ShowTomorrowReward()
	{
		var data = FindTomorrowReward(TOMORROW);
		if (!mIsShowTomorrow && data != null) {
			mIsShowTomorrow=true;
			AtySevenRewardPopup.Show(data.award);
		}
	}
	
	/// <summary>
	/// Does a linear search over the last pushed data. It returns null when no entry has that day,
	/// and int.MaxValue always gives null.
	/// </summary>
	private DaySevenListValue FindTomorrowReward(int day)
	{
		foreach(var data in mAllData)
		{
			if (day == data.day) {
				return data;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the smallest day whose flag is 0, or int.MaxValue when every flag is nonzero.
	/// </summary>
	private int FindLastNoArrive(DaySevenListValue[] list)
	{
		var minDay=int.MaxValue;
		foreach(var data in list)
		{
			if (data.flag == 0 && data.day < minDay) {
				minDay = data.day;
			}
		}
		return minDay;
	}
	
	// 最后一个可以领取的天数
	private int FindLastAward(DaySevenListValue[] list)
	{
		// Scans from the end and returns the day of the last entry with flag 1. If no entry has
		// flag 1, it returns 1.
		int count = 0;
		for(var i = list.Length - 1; i >= 0; i--) {
			if (list[i].flag == 1) {
				return list[i].day;
			}
			count++;
		}
		// 没一个可以领取
		if (count == list.Length) {
			return 1;
		}
		return 1;
	}
	
	private void ChangeDay(){
		// Flag 1 is the only state that enables the button. Flag 2 switches the label to the
		// claimed text.
		if (nowData.value.flag == 0) {
			mBtnGet.isEnabled=false;
			mLblGet.text = XmlModel.GetLanguage("activity_canget");

		} else if (nowData.value.flag == 1) {
			mBtnGet.isEnabled = true;
			mLblGet.text = XmlModel.GetLanguage("activity_canget");

		} else if (nowData.value.flag == 2) {
			mBtnGet.isEnabled=false;
			mLblGet.text = XmlModel.GetLanguage("activity_get");
		}
		
		if(nowData != null && nowData.value.award.Length != 0)
		{
			// The award list is rebuilt only when the day has awards. An empty array leaves the
			// previous items in place.
			mListAward.DataProvider.Clear();
			for ( int i = 0; i < nowData.value.award.Length ; i++) {
				
			mListAward.DataProvider.Add(nowData.value.award[i]);
			
			}
		}
	}
	
	private void OnFinishSetData(){
		// Clears the selection item by item. If a jump is pending and the OpenDay item is found,
		// that item is selected through OnChangeDay, the jump is consumed, OpenDay returns to 1,
		// and the loop stops, so later items are left as they were.
		foreach(DaySevenListData data in mListDay.DataProvider){
			data.isSelected = false;
			mListDay.DataProvider.UpdateItem(data);
			
			if(data.value.day == mModel.OpenDay && mModel.IsNeedJumpDay){
				mModel.IsNeedJumpDay = false;
				data.isSelected = true;
				OnChangeDay("Select",data);
				mModel.OpenDay = 1;
				break;
			}
		}
	
	}
	
	
	
	/// <summary>
	/// Shared by list clicks and OnFinishSetData. It deselects the old nowData, selects the new
	/// item, and then refreshes the button and awards.
	/// </summary>
	private void OnChangeDay(string type,object data){
		AudioManager.PlayButtonSound();
		var daySevenData = data as DaySevenListData;
		nowData.isSelected = false;
		mListDay.DataProvider.UpdateItem(nowData);
		daySevenData.isSelected = true;
		mListDay.DataProvider.UpdateItem(daySevenData);
		nowData = daySevenData;
		nowDay = nowData.value.day;
		ChangeDay();
	}
	
	
	private void OnShowItem(string type,object data){
		AudioManager.PlayButtonSound();
		var itemData = data as CommonRewardValue;
		ItemDescPopup.Show(itemData);
	}
	
	private void OnClickGet(){
		AudioManager.PlayButtonSound();
		// The reply arrives as the "GetSeven" notification, which OnShowAward handles.
		mModel.RequestGetSevenAward(nowDay,32);
	}
	
	protected override void OnDestroy ()
	{
		if (mModel != null) {
			mModel.RemoveObserver("OpenSeven",new NotificationObserver(OnSetData));
			mModel.RemoveObserver("GetSeven",new NotificationObserver(OnShowAward));
		}
		nowDay = -1;
		
	}
	
}
