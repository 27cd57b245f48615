/*
 * Displays the countdown for repairing the damaged city wall, with a progress bar and a speed-up
 * button. CommitData works out the repair time from the wall level and its missing durability. It
 * then registers UpdateTimer, which counts mTime down once per second; at zero the panel hides and
 * unsubscribes. Speed-ups go through FastPopup. A FastClearCD notification either requests the
 * wall speed-up directly or, when buyFlag is 1, buys the item first and requests the speed-up once
 * BagModel reports that purchase.
 */
using UnityEngine;

public class ProductionCenterCityWallDestoryController : Controller 
{
	
	private UILabel mLblTips;
	private UIProgressBar mProgressBar;
    private UILabel mLblProgressBar;
	private UIButton mBtnSpeedUp;
	private UILabel mLblSpeedUp;
	
	
	private CityModel mCityModel;
	private WallModel mWallModel;
	private GlobalModel mGlobalModel;
	private BagModel mBagModel;
	private XmlWall mArenaXml;
	private XmlBuild mBuildXml;
	
	
	private int mTime;
	private int mMaxTime;
	private int mPendingBuyItemId;
	
	
	public TypeEventHandler eventHandler;
	
	protected override void Start ()
	{
		mLblTips = UnityHelper.GetLabel (transform,"Tips");
		mProgressBar = UnityHelper.Get<UIProgressBar>(transform,"ProgressBar");
		mLblProgressBar = UnityHelper.GetLabel(mProgressBar,"Timer");
		mBtnSpeedUp = UnityHelper.GetButton(transform,"ProgressBar/SpeedUp");
		EventDelegate.Add(mBtnSpeedUp.onClick,OnClickSpeedUp);
		mLblSpeedUp = UnityHelper.GetLabel(mBtnSpeedUp,"Label");
	
		//获取城防墙的model
        mCityModel = ModelManager.GetModel<CityModel>();
		mWallModel = ModelManager.GetModel<WallModel>();
        mWallModel.AddObserver("Wall_Speed_Repari_Succ",OnWallSpeedRepairSucceed);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel .AddObserver("FastClearCD",OnFastClearCD);
		mBagModel = ModelManager.GetModel<BagModel>();
		mBagModel.AddObserver("BuyItem",OnBuyItemSucceed);
		
		UIButton btnClose = UnityHelper.GetButton(transform,"Background/Close");
		EventDelegate.Add(btnClose.onClick,OnClickClose);
		base.Start();
	}
	
	protected  override void  CommitData ()
	{
		
		//获取城防墙的等级配置文件
		BuildingValue buildingData = mCityModel.GetBuildDataById(22000013);
		
		mArenaXml = XmlModel.Get<XmlWall>(buildingData.clv);
		mBuildXml = XmlModel.Get<XmlBuild>(buildingData.bid);
		CityModel cityModel = ModelManager.GetModel<CityModel>();
		
		
		
		// The base time of 2400 + 300 per level is scaled by the missing share of durability. For
		// example, level 5 with 300 of 1000 durability gives 3900 * 0.7 = 2730 seconds. The float
		// cast keeps the ratio from being truncated by integer division.
		float time = (2400+300*buildingData.clv)*(1 - mWallModel.mWallDataInfoVO.durability/(float)mArenaXml.wall_durable);
		
		
		mTime = (int)Mathf.Ceil(time);
		// Both counters start equal, so the bar starts at 0 and fills as mTime falls.
		mMaxTime = (int)Mathf.Ceil(time);
		mProgressBar.value = (mMaxTime-mTime)/(float)mMaxTime;
		// 86400 is the number of seconds in a day, so durations of a day or more use the day
		// format.
		if(mMaxTime >= 86400)
        {
            mLblProgressBar.text = TimeHelper.GetStringAllDay(mMaxTime);
        }else{
            mLblProgressBar.text = TimeHelper.GetStringAllHour(mMaxTime);
        }

		if(mTime > 0)
			UpdateManager.GetInstance().AddTimerHandler(UpdateTimer,1f,-1);
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            gameObject.SetActive(false);
            // The object is only deactivated, so OnDestroy is called directly to drop the
            // observers and the timer right away.
            OnDestroy();
        }
		
		mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_xiufu");
		mBtnSpeedUp.gameObject.SetActive(mTime>0);
	
	}
	
	private void OnClickClose()
	{
		if(eventHandler != null)
			eventHandler("CloseWallDestory",null);
	}
	
	private void UpdateTimer()
	{
        // The label shows mTime before the decrement at the end, so the first tick shows the full
        // duration.
        if(mTime>0)
        {
            mProgressBar.value = (mMaxTime-mTime)/(float)mMaxTime;
            if(mTime >= 86400)
            {
                mLblProgressBar.text = TimeHelper.GetStringAllDay(mTime);
            }else{
                mLblProgressBar.text = TimeHelper.GetStringAllHour(mTime);
            }

        }else{
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            gameObject.SetActive(false);
            OnDestroy();
        }
        mTime--;
	}
    

    private void OnBuyItemSucceed(object data)
	{
		ASObject obj = data as ASObject;
		
		// This skips purchases this panel did not start; 0 means nothing is pending. The id is
		// cleared before the request, so a repeated BuyItem notice sends no second speed-up.
		if(mPendingBuyItemId == 0 || (int)obj["item_id"] != mPendingBuyItemId)
			return;
		mPendingBuyItemId = 0;
		mWallModel.ResquetSpeedWallRepair((int)obj["item_id"],(int)obj["num"],1);
		
	}
	
	private void OnFastClearCD(object obj)
    {
        // Every subscriber receives the global notification, so a hidden panel ignores it.
        if(!gameObject.activeInHierarchy)
            return;
        
        SFastClearCD fastClearInfo = (SFastClearCD)obj;
        if(fastClearInfo.buyFlag == 1)
        {
            mPendingBuyItemId = fastClearInfo.itemID;
            mBagModel.RequestBuyItem(fastClearInfo.itemID,fastClearInfo.number,2);
            return;
        }
        mWallModel.ResquetSpeedWallRepair(fastClearInfo.itemID,fastClearInfo.number,1);
	}
	
	private void OnClickSpeedUp()
	{
		FastPopup.Show(mTime,mBuildXml.name,mArenaXml.level,300,true,EFastType.Normal);
	}

    private void OnWallSpeedRepairSucceed(object obj)
	{
		ASObject info = obj as ASObject;
		int itemId = (int)info["item_id"];
		int num = (int)info["num"];
		if(itemId > 0)
		{
			XmlEquip equip = XmlModel.Get<XmlEquip>(itemId);
			// The second underscore-separated field of effect_type is the seconds saved per item.
			// For example, 600 with num 2 takes 1200 seconds off mTime.
			string[] effect = equip.effect_type.Split('_');
			int second = int.Parse(effect[1]);
			
			mTime -= second*num;
			// This pushes the new remaining time so an open FastPopup refreshes.
			mGlobalModel.NotifyAnObserver("UpdateFastPopup",mTime);
            
		}else{
			// An item id that is not positive is treated as finishing the repair outright.
			mTime = 0;
			mGlobalModel.NotifyAnObserver("UpdateFastPopup",mTime);
            gameObject.SetActive(false);
            OnDestroy();
		}
	}
    protected override void OnDestroy()
	{
        // Each model is nulled after its observer is removed, so a later second OnDestroy call
        // skips that removal.
        if(mWallModel != null)
        {
            mWallModel.RemoveObserver("Wall_Speed_Repari_Succ",OnWallSpeedRepairSucceed);
            mWallModel = null;
        }

		if(mGlobalModel != null)
        {
            mGlobalModel .RemoveObserver("FastClearCD",OnFastClearCD);
            mGlobalModel = null;
        }
		if(mBagModel != null)
		{
			mBagModel.RemoveObserver("BuyItem",OnBuyItemSucceed);
			mBagModel = null;
		}
            
        
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);

	}
}
