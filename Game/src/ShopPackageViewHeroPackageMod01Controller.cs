/*
 * Drives one hero package tab that sells a chain of packages in ascending payid order. Start
 * subscribes to this tab's own "OpenSpecialActivity" event and to the shared buy-success event,
 * then asks the model for the activity data. Each DisplayView response restarts the countdown,
 * draws a hero or a building/other image with its description, picks the package currently on
 * offer (mLastPackagePID) and fills its rewards, discount, gems and price. A successful purchase
 * triggers a new request, and the next response moves the offer on to the next payid. OnDestroy
 * removes the timer and both observers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 商店 英雄礼包 1 的预制控制器
/// </summary>
public class ShopPackageViewHeroPackageMod01Controller : TabView
{
    /// <summary>
    /// 专属活动建筑的活动类型Id
    /// </summary>
    private const int BuildingActivityId = 1012;

    /// <summary>
    /// 专属面板可以拥有的英雄技能数量
    /// </summary>
    private const int SkillNum = 3;

    /// <summary>
    /// 英雄 Icon  的缩放数量    
    /// </summary>
    private float HeroScaleNum = 1.64f;

    [Tooltip("结束倒计时标签")]
    [SerializeField]
    private UILabel mLblTime;

    [Tooltip("英雄描述标签")]
    [SerializeField]
    private UILabel mHeroInfo;

    [Tooltip("英雄描述标签背景")]
    [SerializeField]
    private GameObject mObjHeroInfoBg;

    [Tooltip("英雄Icon")]
    [SerializeField]
    private UITexture mHeroIcon;

    [Tooltip("建筑图标精灵物体")]
    [SerializeField]
    private GameObject mObjBuildingTexture;

    [Tooltip("杂项图标精灵物体")]
    [SerializeField]
    private GameObject mObjOtherTexture;

    [Tooltip("共可以获得宝石标签")]
    [SerializeField]
    private UILabel mLbAllGem;

    [Tooltip("主要奖励宝石标签")]
    [SerializeField]
    private UILabel mLbGemNum;

    [Tooltip("主要奖励列表")]
    [SerializeField]
    private UIListContent mListNormalReward;

    /// <summary>
    /// Set by DisplayView and read by the More button; the popup opens only once both are filled.
    /// </summary>
    private string More_Title;
    private string[] ExtraRewards;

    [Tooltip("购买按钮标签")]
    [SerializeField]
    private UILabel mlbBtnBuy;
    private UIButton mBtnBuy;

    /// <summary>
    /// Remaining seconds taken from each response and lowered by one on each timer tick.
    /// </summary>
    private int mColdTime;

    /// <summary>
    /// 存储的活动数据
    /// </summary>
    private Dictionary<int, SpecialActivityValue> mDicRewardPackage;
    /// <summary>
    /// payid of the package currently offered; also the XmlRecharge key used for price, gems and
    /// payment. 0 until a displayable package is found.
    /// </summary>
    private int mLastPackagePID;
  
    private StringBuilder mStringBuilder;

    /// <summary>
    /// Event name specific to this tab, so several instances receive only their own data.
    /// </summary>
    private string Display_Event;
    private ActivityModel mActivityModel;

    protected override void Start()
    {
        //初始化
        mStringBuilder = new StringBuilder();
        // Every visual stays hidden until the first DisplayView decides which ones apply.
        mHeroIcon.gameObject.SetActive(false);
        mObjBuildingTexture.gameObject.SetActive(false);
        mObjOtherTexture.gameObject.SetActive(false);
        mLbAllGem.gameObject.SetActive(false);

        UILabel lbRewardTitle = UnityHelper.GetLabel(transform,"RewardInfoPanel/lbRewardTitle");
        lbRewardTitle.text = XmlModel.GetLanguage("shop_pay_newheropackage_allget");

        UILabel lbMore = UnityHelper.GetLabel(transform, "RewardInfoPanel/lbMore");
        lbMore.text = XmlModel.GetLanguage("shop_pay_newheropackage_more");

        UIButton mBtnMore = UnityHelper.GetButton(lbMore, "btnMore");
        EventDelegate.Add(mBtnMore.onClick, delegate()
        {
            // The check waits until a response has set the title, the extra rewards and a package
            // id; the buy button's state goes to the popup.
            if (More_Title != null && ExtraRewards != null && mLastPackagePID != 0)
            {
                AtvHeroExtraBuyPopup.Show(More_Title, ExtraRewards, mLastPackagePID, mTabData.viewId, mBtnBuy.isEnabled);
            }
        });
        mLbGemNum.gameObject.SetActive(false);

        mListNormalReward.DataProvider = new ListCollection();
        mListNormalReward.ItemRenderer = AssetManager.LoadAtModule("item/AtvExtraItemRender", "Activity");
        mListNormalReward.eventHandler = OnClickRewardItem;

        mDicRewardPackage = new Dictionary<int, SpecialActivityValue>();
        mBtnBuy = UnityHelper.GetButton(mlbBtnBuy, "btnBuy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);
        mActivityModel = ModelManager.GetModel<ActivityModel>();

        // A tab with viewId 5 listens for "OpenSpecialActivity5".
        Display_Event = "OpenSpecialActivity" + mTabData.viewId;
        mActivityModel.AddObserver(Display_Event, DisplayView);
        mActivityModel.AddObserver("BuySpecialActivitySuccess", OnBuySuccess);
        // The request is sent only after both observers are registered.
        mActivityModel.OpenSpecialActivityView(mTabData.viewId);
        // mTabData is already read above, so it must be set before Start runs.
        base.Start();
    }

    private void DisplayView(object obj)
    {
        SpecialActivityListValue vo = obj as SpecialActivityListValue;
        mColdTime = vo.remainTime;
        SetCounterTime();

        // Removing the handler first keeps repeated responses from stacking timers that would
        // count down several times per second.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdataFreeTime, 1, -1);

        XmlSpecialActivity xmlSpecialActivity;
        if ((xmlSpecialActivity = XmlModel.Get<XmlSpecialActivity>(mTabData.viewId)) != null)
        {
            if (xmlSpecialActivity.hero != 0)
            {
                XmlHero xmlHero = XmlModel.Get<XmlHero>(xmlSpecialActivity.hero);
                mHeroIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroBodyPath(xmlHero.body_photo_id));

                // Sizes the texture to its own pixels first, then enlarges it by HeroScaleNum.
                mHeroIcon.MakePixelPerfect();
                mHeroIcon.transform.localScale = new Vector3(HeroScaleNum,HeroScaleNum);
                mHeroIcon.gameObject.SetActive(true);
                mObjBuildingTexture.gameObject.SetActive(false);
                mObjOtherTexture.gameObject.SetActive(false);

                string[] XmlSkillId = xmlSpecialActivity.army_skill.Split('|');
                string[] XmlSkillValue = xmlSpecialActivity.skill_value.Split('|');
                // The builder is reused across responses, so it is emptied first.
                mStringBuilder.Remove(0, mStringBuilder.Length);
                mStringBuilder.Append("[sub]");
                mStringBuilder.Append(xmlSpecialActivity.SpecialDesc);
                mStringBuilder.Append("[/sub]\n");
                mStringBuilder.Append(string.Format(XmlModel.GetLanguage("shop_pay_newheropackage"),xmlHero.name));

                // Only the first skill id with an XmlHeroAdditionDesc record is added. Its value
                // comes from the same index of skill_value.
                for (int i = 0; i < XmlSkillId.Length; i++)
                {
                    XmlHeroAdditionDesc xmlAddition = XmlModel.Get<XmlHeroAdditionDesc>(XmlSkillId[i]);
                    if (xmlAddition == null)
                    {
                        continue;
                    }
                    mStringBuilder.Append('\n');
                    mStringBuilder.Append(XmlModel.GetLanguage("arena_army_skill"));
                    mStringBuilder.Append(string.Format(XmlModel.GetLanguage("shop_pay_newheropackage_buff"), xmlAddition.desc,XmlSkillValue[i]));
                    break;
                }

                mStringBuilder.Append("[sub]\n");
                mStringBuilder.Append(XmlModel.GetLanguage("shop_pay_newheropackage_jinhua"));
                mStringBuilder.Append("[/sub]");

                mHeroInfo.text = mStringBuilder.ToString();
            }
            else
            {
                mHeroIcon.gameObject.SetActive(false);
                // Activity id 1012 shows the building image; any other id shows the other image.
                mObjBuildingTexture.gameObject.SetActive((BuildingActivityId == xmlSpecialActivity.id));
                mObjOtherTexture.gameObject.SetActive(!(BuildingActivityId == xmlSpecialActivity.id));
                mHeroInfo.text = xmlSpecialActivity.SpecialDesc;
            }
            // The text background shows only when there is description text.
            mObjHeroInfoBg.SetActive(string.Empty != mHeroInfo.text);

            More_Title = xmlSpecialActivity.name;
        }

        if (vo.award != null)
        {
            // When everything is bought, buying is disabled and the tab's handler is asked to
            // delete the tab.
            if (vo.isAllRechange())
            {
                mBtnBuy.isEnabled = false;
                if (mTabData.eventHandler != null)
                {
                    mTabData.eventHandler("Delete", null);
                }
            }
            else
            {
                mBtnBuy.isEnabled = true;
            }

            // First response: the dictionary is empty, so it is filled in ascending payid order.
            if (mDicRewardPackage.Count == 0)
            {
                //如果 字典中 还没有存储，那么   首次排序！使得所有的数据按照  PID从小到大 排列
                List<SpecialActivityValue> ListActivityValue = new List<SpecialActivityValue>();
                
                foreach (SpecialActivityValue item in vo.award)
                {
                    ListActivityValue.Add(item);
                }

                ListActivityValue.Sort((SpecialActivityValue left, SpecialActivityValue right)=>
                {
                    return left.payid.CompareTo(right.payid);
                });

                foreach (SpecialActivityValue item in ListActivityValue)
                {
                    mDicRewardPackage.Add(item.payid, item);
                }

                //第一次 循环找到了最小的  PID的没有被购买的 
                foreach (var item in mDicRewardPackage)
                {
                    // Offers the first displayable package. With payids 301, 302, 303 and
                    // isDisplay false, true, true, the offer is 302.
                    if (item.Value.isDisplay == true)
                    {
                        mLastPackagePID = item.Value.payid;
                        break;
                    }
                }
            }
            else
            {   //第二次
                //找到那个已经购买的PID
                bool isNextPID = false;
                // Later responses: once the offered package reports isDisplay false, it counts as
                // bought, its stored entry is replaced and the offer moves to the next payid (302
                // bought gives 303). If it is still displayable, or it was the last one, the offer
                // stays the same.
                List<SpecialActivityValue> sortedAward = new List<SpecialActivityValue>();
                foreach (SpecialActivityValue item in vo.award)
                {
                    sortedAward.Add(item);
                }
                sortedAward.Sort((SpecialActivityValue left, SpecialActivityValue right) =>
                {
                    return left.payid.CompareTo(right.payid);
                });
                foreach (SpecialActivityValue item in sortedAward)
                {
                    if (isNextPID == true)
                    {
                        mLastPackagePID = item.payid;
                        break;
                    }

                    if (item.payid == mLastPackagePID && item.isDisplay == false)
                    {
                        mDicRewardPackage[mLastPackagePID] = item;
                        isNextPID = true;
                    }
                }
            }
        }

        //给奖励赋值
        if (mDicRewardPackage.ContainsKey(mLastPackagePID))
        {
            // Index 0 holds the main rewards. Indices 0 and 1 joined with '|' make the full list
            // that the More popup shows.
            string[] normalRw = xmlSpecialActivity.GetNormalReward(mLastPackagePID);

            string[] normalReward = XmlSpecialActivity.GetFormatReward(normalRw[0]);
            ExtraRewards = XmlSpecialActivity.GetFormatReward(string.Format("{0}|{1}", normalRw[0], normalRw[1]));
            mListNormalReward.DataProvider.Clear();
            foreach (string item in normalReward)
            {
                mListNormalReward.DataProvider.Add(item);
            }
            // The rendered child count follows the number of main rewards.
            mListNormalReward.childrenCount = normalReward.Length;
        }

        //主要奖励的宝石数量展示
        XmlRecharge xmlPayRecharge = XmlModel.Get<XmlRecharge>(mLastPackagePID);
        // Without a recharge record for the offered package, the gem label is hidden and the price
        // text is left as it was.
        if (xmlPayRecharge != null)
        {
            if (xmlSpecialActivity != null)
            {
                mLbAllGem.gameObject.SetActive(true);
                // The discount is shown as a percentage: 300 becomes "300%".
                mLbAllGem.text = string.Format("{0}%", xmlSpecialActivity.GetDiscountNum(mLastPackagePID));
            }
            mLbGemNum.gameObject.SetActive(true);
            mLbGemNum.text = xmlPayRecharge.gem.ToString();

            // A colored price line, then the buy word on the next line.
            mlbBtnBuy.text = string.Format("[ffae00]{0}{1}[-]\n{2}", XmlModel.GetLanguage("com_money"),xmlPayRecharge.price, XmlModel.GetLanguage("shop_buy"));
        }
        else
        {
            mLbGemNum.gameObject.SetActive(false);
        }
    }

    private void UpdataFreeTime()
    {
        // Runs once per timer tick.
        mColdTime--;
        SetCounterTime();
    }

    private void SetCounterTime()
    {
        // Values below 10 get a leading zero, so 5 becomes "05".
        int minuteSecond = (mColdTime % TimeValue.HOUR_SECOND) / TimeValue.MINUTE;
        int second = mColdTime % TimeValue.SECOND;

        mLblTime.text = string.Format(XmlModel.GetLanguage("shop_new_hero_package_time").Replace("\\n", "\n")
            , minuteSecond <= 9 ? "0" + minuteSecond.ToString() : minuteSecond.ToString()
            , second <= 9 ? "0" + second.ToString() : second.ToString());
    }

    private void OnClickRewardItem(string type, object obj)
    {
        // Plays the click sound and opens the item popup with the clicked reward's data.
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj, null, 1);
    }

    /// <summary>
    /// 点击购买
    /// </summary>
    private void OnClickBuy()
    {
        // Payment is only started on the LordenixGoogle target. On other targets the button does
        // nothing.
        if (Config.Target == PlatformTarget.LordenixGoogle)
        {
            XmlRecharge xmlPayRecharge = XmlModel.Get<XmlRecharge>(mLastPackagePID);
            LoginModel logmodel = ModelManager.GetModel<LoginModel>();
            if (xmlPayRecharge != null)
            {
                PlatformManager.GetInstance().Pay(xmlPayRecharge.price, logmodel.Parameter.server_id,
                GlobalModel.GetUser().id, xmlPayRecharge.pid + ",," + mTabData.viewId);
            }
        }
    }

    private void OnBuySuccess(object obj)
    {
        // Buy success is a shared event, so only a visible instance asks for fresh data.
        if (this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        //发送数据请求！等待请求结果
        mActivityModel.OpenSpecialActivityView(mTabData.viewId);
    }

    protected override void OnDestroy()
    {
        // The timer is removed unconditionally; the observers are removed only if Start fetched
        // the model.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataFreeTime);
        if (mActivityModel != null)
        {
            mActivityModel.RemoveObserver(Display_Event, DisplayView);
            mActivityModel.RemoveObserver("BuySpecialActivitySuccess", OnBuySuccess);
        }
        base.OnDestroy();
    }
}
