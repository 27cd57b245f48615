/*
 * Runs a wishing well. Each wish costs gold, and the gold won is shown by spinning one digit panel
 * per decimal place. OpenViewCallBack sets the button and labels from the model's data. A click
 * sends the wish request, and GetAwardCallBack shows the reduced gold, splits the amount won into
 * digits, and starts PlayAnimation. After the last panel's delay, OnFinishRoll shows the reward
 * and refreshes the view with the data kept from the reply, which also clears mIsWishStart.
 */
using UnityEngine;


/// <summary>
/// 活动许愿池视图.
/// </summary>
public class ActivityWishingWellView : TabView{
	
	private ActivityModel mModel;
	
	private UIPanel[] scrollViews;
	/// <summary>
	/// Gold cost of one wish, taken from goldConsume.
	/// </summary>
	private int mUseGold;
	/// <summary>
	/// User gold read when the view data is applied. SetGoldLabel subtracts mUseGold from it while
	/// a wish plays out.
	/// </summary>
	private int mOriginGold;
	private UIButton mBtnWishing;
	/// <summary>
	/// Data from the wish reply. OpenViewCallBack applies it only after the animation ends.
	/// </summary>
	private WishingWellValue mVishValue;
	private int mGetGold;	//要获得的金币数量
	
	private UILabel lbTips;			//提示标签
	private UILabel lbTime;			//显示时间
	private UILabel lbWishTime;		//显示次数标签
	private UILabel lbMaxGetGold;	//显示一次获得记录
	private UILabel mLbGold;		//显示金币数量的Label
	
	private string mTips;

    /// <summary>
    /// True from the wish reply until the view refresh. OnDestroy checks it to finish a roll still
    /// in progress.
    /// </summary>
    private bool mIsWishStart = false;
	
	protected override void Start ()
	{
		base.Start();
		var gridMultNum = UnityHelper.Get<UIGrid>(transform,"NumGrid");
		// One panel per digit. PlayAnimation indexes at most five digits.
		scrollViews = gridMultNum.gameObject.GetComponentsInChildren<UIPanel>();
		mBtnWishing = UnityHelper.GetButton(transform,"LabelPanel/WishButton");
		//获取显示Label组件
		lbTips = UnityHelper.GetLabel(transform, "TipsScrollView/lbTips");
		lbTime = UnityHelper.GetLabel(transform, "TipsScrollView/lbTime");
		lbWishTime = UnityHelper.GetLabel(transform, "LabelPanel/lbWishTime");
		lbMaxGetGold = UnityHelper.GetLabel(transform, "LabelPanel/lbMaxGetGold");
		mLbGold = UnityHelper.GetLabel(transform, "LabelPanel/lbGold");
		
		UIButton btnTips = UnityHelper.GetButton(transform, "btnTips");
		EventDelegate.Add(btnTips.onClick, OnClickTipsButton);
		
		mModel = ModelManager.GetModel<ActivityModel>();
		mModel.AddObserver("OpenWishingWell",OpenViewCallBack);
		mModel.AddObserver("GetWishingWellAward",GetAwardCallBack);
		mModel.RequestOpenWIshingWell();
	}
	
	protected override void OnDestroy ()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("OpenWishingWell",OpenViewCallBack);
			mModel.RemoveObserver("GetWishingWellAward",GetAwardCallBack);
		}
        if (mIsWishStart)
        {
            OnFinishRoll();
        }
        UpdateManager.GetInstance().RemoveDelayCall(OnFinishRoll);
	}
	
	/// <summary>
	/// 加载数据.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OpenViewCallBack(object obj)
	{
		// Called for the open reply and again from OnFinishRoll with the stored data.
		var datas = obj as WishingWellValue;
		SetWishBtn(datas);
		SetViewLabel(datas);
        mIsWishStart = false;
	}
	
	private void SetWishBtn(WishingWellValue data)
	{
		// The button works only while wishes remain and time is left.
		mBtnWishing.isEnabled = data.curNum < data.maxNum && data.remainingTime > 0;
		EventDelegate.Add(mBtnWishing.onClick,OnClickWishing);
		
		var lbWishing = UnityHelper.GetLabel(mBtnWishing,"Label");
		mUseGold = data.goldConsume;
		lbWishing.text = string.Format(XmlModel.GetLanguage("activity_fang"), mUseGold).Replace("\\n","\n");
		// When all wishes are used, the cost text is replaced by the maximum message.
		if (data.curNum >= data.maxNum) {
			lbWishing.text = XmlModel.GetLanguage("activity_maxLabel");
		}
		(lbWishing.gameObject.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
	}
	
	private void SetViewLabel(WishingWellValue data)
	{
		// 提示
		var youxituData = mTabData as ActTabData;
		mTips = youxituData.desc ;
		lbTips.text = (mTabData as ActTabData).title;
		lbTime.text = data.time_str;
		lbWishTime.text = string.Format(XmlModel.GetLanguage("activity_wish"), data.curNum, data.maxNum);
		mOriginGold = GlobalModel.GetUser().gold;
		SetGoldLabel();
		lbMaxGetGold.text = string.Format(XmlModel.GetLanguage("activity_max"),data.goldRestore);
		(lbMaxGetGold.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
	}
	
	/// <summary>
	/// 设置金币数量
	/// </summary>
	/// <param name="isWish">是否有许愿操作.</param>
	private void SetGoldLabel(bool isWish = false)
	{
		// Example: with 1000 gold and a cost of 50, the amount reads 1000 before a wish and 950
		// during one.
		mLbGold.text = string.Format("{0}#D# {1}", XmlModel.GetLanguage("activity_hasNum"), mOriginGold - (isWish ? mUseGold : 0));
		(mLbGold.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
	}
	
	/// <summary>
	/// 点击许愿按钮
	/// </summary>
	private void OnClickWishing()
	{
		AudioManager.PlayButtonSound();
		mModel.RequstGetWishingAward();
	}
	
	/// <summary>
	/// 获得许愿返回的消息
	/// </summary>
	/// <param name="data">Data.</param>
	void GetAwardCallBack(object data){
        mIsWishStart = true;
		var result = data as ResultWishingWellListValue;
		SetGoldLabel(true);
		mBtnWishing.isEnabled = false;
		mVishValue = result.listValue;
		// Amount decided by the server. SplitNum turns it into the digits the panels stop on.
		mGetGold = result.actionResult.gold;
		
		SplitNum(mGetGold);
	}
	
	
	/// <summary>
	/// 分解出num的各个位数
	/// </summary>
	/// <param name="num">Number.</param>
	private void SplitNum(int num){
		// Digits are stored lowest first, so 1234 gives 4, 3, 2, 1, 0, and 0 leaves all five at 0.
		// Amounts must stay below 100000 because a sixth digit has no slot.
		var oNum = new int[5];
		var i = 0;
		while(num > 0)
		{
			oNum[i++] = num % 10;
			num /= 10;
		}
		PlayAnimation(oNum);
	}
	
	
	/// <summary>
	/// 播放转盘动画
	/// </summary>
	/// <param name="pos">要停靠的坐标.</param>
	private void PlayAnimation(int[] pos) {
        int ITEMWIDTH = 100;
        for (var i = 0; i < scrollViews.Length; i++)
        {

            //先回到最上方
            SpringPanel.Begin(scrollViews[i].gameObject, scrollViews[i].transform.localPosition + new Vector3(0, 10 * ITEMWIDTH * 10), 0.1f);
            // With five panels, panel i shows digit 4 - i. Panel 0 then holds the ten-thousands
            // digit, so 1234 reads 01234 from the first panel.
            var index = 4 - i;
            // Panel i stops after a delay of i + 1, in panel order.
            UpdateManager.GetInstance().DelayCall(obj => {
                //再滚动到目标位置
                var go = obj as GameObject;
                if (go == null)
                {
                    return;
                }
                // Same stop rule as the slot reels, with a 10-digit cycle of 1000 units. Example:
                // at y 2300, cycleOffset is 300 and time is 2. For digit 1, target is 100. Because 300 >
                // 100, the panel moves to 3*1000+100 = 3100.
                var cycleOffset = (int)go.transform.localPosition.y % (10 * ITEMWIDTH);
                var target = pos[index] * ITEMWIDTH;
                var time = (int)go.transform.localPosition.y / (10 * ITEMWIDTH);
                if (cycleOffset > target)
                {
                    time = (time + 1) * 10 * ITEMWIDTH + target;
                }
                else
                {
                    time = time * 10 * ITEMWIDTH + target;
                }
                SpringPanel.Begin(go, new Vector3(go.transform.localPosition.x, time), 10f / index);
            }, i + 1, scrollViews[i].gameObject);

        }
        // The result follows the last panel's delay, which equals scrollViews.Length.
        UpdateManager.GetInstance().DelayCall(OnFinishRoll, scrollViews.Length);
	}
	
	/// <summary>
	/// 播放转盘结束
	/// </summary>
	private void OnFinishRoll(){
        // The reward is shown before the refresh clears mIsWishStart and rewrites the labels.
        ShowRewardDesc();
        OpenViewCallBack(mVishValue);
	}
	
	private void ShowRewardDesc(){
		var reward = new string[1];
		// Builds a single reward entry in the comma-separated form RewardPopup takes, with the
		// gold won as the last field.
		reward[0] = "1,1," + mGetGold;
		RewardPopup.Show(reward);
	}
	
	/// <summary>
	/// 显示规则
	/// </summary>
	private void OnClickTipsButton(){
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(mTips, XmlModel.GetLanguage("activity_slotshuomingtips"));
	}
	
	/// <summary>
	/// Gives other code access to this view's tab data.
	/// </summary>
	public  TabData TabData(){
		return mTabData;
	}
	
}
