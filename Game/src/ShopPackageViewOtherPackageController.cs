/*
 * Tab for the special package of activity 50. Start wires the buttons, registers two ActivityModel
 * observers and requests the data with OpenSpecialFirstView. The model's
 * "OpenOtherSpecialActivity" reply reaches DisplayView, which enables or disables buying, fills
 * the rewards, gem percentage and price, and restarts a one-second countdown. OnClickBuy starts a
 * payment. A "BuySpecialActivitySuccess" notice makes the view request fresh data while it is
 * active. OnDestroy removes the timer and both observers.
 */
using System;
using UnityEngine;

public class ShopPackageViewOtherPackageController : TabView
{
    [Tooltip("结束倒计时标签"), SerializeField]
    private UILabel mLblTime;
    [Tooltip("英雄描述标签"), SerializeField]
    private UILabel mHeroInfo;
    [Tooltip("共可以获得宝石标签"), SerializeField]
    private UILabel mLbAllGem;
    [Tooltip("主要奖励宝石标签"), SerializeField]
    private UILabel mLbGemNum;
    [Tooltip("主要奖励列表"), SerializeField]
    private UIListContent mListNormalReward;
    /// <summary>
    /// AllRewards from the latest DisplayView; null until data arrives, which keeps the "more"
    /// button inert.
    /// </summary>
    private string[] ExtraRewards;
    [Tooltip("购买按钮标签"), SerializeField]
    private UILabel mlbBtnBuy;
    private UIButton mBtnBuy;
    private int mColdTime;
    /// <summary>
    /// Recharge pid of the package shown; 0 until DisplayView runs. Used to look up price and gems
    /// and for payment.
    /// </summary>
    private int mLastPackagePID;
    private ActivityModel mActivityModel;
    /// <summary>
    /// Passed to OpenSpecialFirstView and the extra-rewards popup, and appended to the payment
    /// extra field.
    /// </summary>
    private int ActivityID = 50;

    protected override void Start()
    {
        mLbAllGem.gameObject.SetActive(false);
        UILabel mLbRewardTitle = UnityHelper.GetLabel(transform, "RewardInfoPanel/lbRewardTitle");
        mLbRewardTitle.text = XmlModel.GetLanguage("shop_pay_newheropackage_allget");
        mLbGemNum.gameObject.SetActive(false);
        mListNormalReward.DataProvider = new ListCollection();
        mListNormalReward.ItemRenderer = AssetManager.LoadAtModule("item/AtvExtraItemRender", "Activity");
        mListNormalReward.eventHandler = OnClickRewardItem;

        UILabel mLbMore = UnityHelper.GetLabel(transform, "RewardInfoPanel/lbMore");
        mLbMore.text = XmlModel.GetLanguage("shop_pay_newheropackage_more");
        UIButton btnMore = UnityHelper.GetButton(mLbMore, "btnMore");
        EventDelegate.Add(btnMore.onClick, delegate
            {
                if (ExtraRewards != null && (mLastPackagePID != 0))
                {
                    // The current enabled state of the buy button goes along so the popup matches
                    // whether buying is allowed.
                    AtvHeroExtraBuyPopup.Show(mTabData.title, ExtraRewards,
                                              mLastPackagePID, ActivityID, mBtnBuy.isEnabled);
                }    
            });

        mBtnBuy = UnityHelper.GetButton(mlbBtnBuy, "btnBuy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);

        mActivityModel = ModelManager.GetModel<ActivityModel>();
        mActivityModel.AddObserver("OpenOtherSpecialActivity", DisplayView);
        mActivityModel.AddObserver("BuySpecialActivitySuccess", OnBuySuccess);
        // Observers are added before the request so a reply through them can reach DisplayView.
        mActivityModel.OpenSpecialFirstView(ActivityID);

        base.Start();
    }

    private void DisplayView(object obj)
    {
        FiftyListValue packageValue = obj as FiftyListValue;
        // When the package is not to be displayed, buying is disabled and the tab's handler
        // receives "Delete".
        if (packageValue.isDisplay == false)
        {
            mBtnBuy.isEnabled = false;
            if (mTabData.eventHandler != null)
            {
                mTabData.eventHandler("Delete",null);
            }
        }
        else
        {
            mBtnBuy.isEnabled = true;
        }
        mColdTime = packageValue.remainTime;
        SetCounterTime();
        // Removing before adding stops repeated DisplayView calls, such as the one after a
        // purchase, from stacking a second one-second tick.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdataFreeTime, 1, -1);

        mHeroInfo.text = XmlModel.GetLanguage("activity_first_rechange_description");

        mLastPackagePID = packageValue.payid;
        var NormalRewards = packageValue.NormalRewards;
        ExtraRewards = packageValue.AllRewards;

        // The list is cleared and refilled, and childrenCount is set to the item count so exactly
        // that many rows render.
        mListNormalReward.DataProvider.Clear();
        foreach (var item in NormalRewards)
        {
            mListNormalReward.DataProvider.Add(item);
        }
        mListNormalReward.childrenCount = mListNormalReward.DataProvider.Count;

        XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(mLastPackagePID);
        if (xmlRecharge != null)
        {
            mLbAllGem.gameObject.SetActive(true);
            // Share of total gems to the recharge gems, as a percentage rounded up. For example,
            // 1234 against 500 gives 246.8, shown as "247%", while 1000 against 500 stays "200%".
            float mPercent = packageValue.GetAllGemNum * 1.0f / xmlRecharge.gem*100;
            if (mPercent > (int)mPercent) mPercent = (int)mPercent + 1;
            mLbAllGem.text = string.Format("{0}%", mPercent);
            mLbGemNum.gameObject.SetActive(true);
            mLbGemNum.text = xmlRecharge.gem.ToString();
            // NGUI color markup wraps the currency label and price on the first line; the buy text
            // follows on a second line.
            mlbBtnBuy.text = string.Format("[ffae00]{0}{1}[-]\n{2}", XmlModel.GetLanguage("com_money"), xmlRecharge.price
                                  , XmlModel.GetLanguage("shop_buy"));
        }
        else
        {
            mLbGemNum.gameObject.SetActive(false);
        }
    }

    private void UpdataFreeTime()
    {
        mColdTime--;
        SetCounterTime();
    }

    private void SetCounterTime()
    {
        // Each number is padded to two digits; '0' + "5" is char-plus-string concatenation, giving
        // "05", not numeric addition.
        int H = (mColdTime % TimeValue.HOUR_SECOND) / TimeValue.MINUTE;
        int mS = mColdTime % TimeValue.SECOND;
        mLblTime.text = string.Format(XmlModel.GetLanguage("shop_new_hero_package_time"
                                                            ).Replace ("\\n", "\n"),
                                      H <= 9 ? '0' + H.ToString() : H.ToString(), 
                                      mS <= 9 ? '0' + mS.ToString() : mS.ToString());
    }

    private void OnClickRewardItem(string type, object obj)
    {
		AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj, null, 1);
    }

    /// <summary>
    /// Payment is started only on the LordenixGoogle target. The extra field is the recharge pid,
    /// two commas, then the activity id.
    /// </summary>
    private void OnClickBuy()
    {
        if(Config.Target == PlatformTarget.LordenixGoogle)
        {
            XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(mLastPackagePID);
            LoginModel loginModel = ModelManager.GetModel<LoginModel>();
            if(xmlRecharge != null)
            {
                // Arguments are price, server id, user id and the extra field; pid 301 with
                // activity 50 gives "301,,50".
                PlatformManager.GetInstance().Pay(xmlRecharge.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id
                    , xmlRecharge.pid +",,"+ ActivityID);
            }
        }
    }

    /// <summary>
    /// 充值成功后，更新
    /// </summary>
    private void OnBuySuccess(object obj)
    {
        // A hidden tab skips the refresh request; only an active one asks the model again.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }
        mActivityModel.OpenSpecialFirstView(ActivityID);
    }

    protected override void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        // Null when destroyed before Start ran; observers are only removed if they could have been
        // added.
        if (mActivityModel != null)
        {
            mActivityModel.RemoveObserver("OpenOtherSpecialActivity", DisplayView);
            mActivityModel.RemoveObserver("BuySpecialActivitySuccess", OnBuySuccess);
        }

        base.OnDestroy();
    }
}
