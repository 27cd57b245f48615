/*
 * Drives the arena window, reacting to replies that ArenaModel broadcasts after its requests to
 * the server. InitView finds the widgets and subscribes to model and battle notifications, then
 * requests the arena view, the points reward and the shop. Each reply goes to a handler.
 * UpdateData fills in the rank, power, three opponent cards and the weekly reward countdown.
 * UpdatePoint and ReceiveReward toggle the reward marker, and OpenArenaShopView shows the point
 * total. A one-second self-rescheduling timer runs the reward countdown. A win reported by the
 * battle model sets a flag so the next rank refresh is animated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaController : Window
{
    private ArenaModel mModel;
    private BattleModel mBattleModel;
    private GlobalModel mGlobalModel;

    private UIListContent mListContent;
    private ListCollection mCollection;
    private UIButton mBtnUpdateOpponent;
    private UIButton mBtnRanking;
    private UIButton mBtnReward;
    private UIButton mBtnHelp;
    private UIButton mBtnBuyDekaronNum;
    private UILabel mLblBtnUpdateOpponent;
    private UILabel mLblMyRanking;
    private UILabel mLblMyRankingNum;
    private UILabel mLblRewardClosingTime;
    private UILabel mLblDekaron;
    private UILabel mLblDekaronNum;

    /// <summary>
    /// Latest arena snapshot from OPEN_ARENA_VIEW. AddDekaron, UpdataWeekRewardTime and UpdataList
    /// all read it, so none of them may run before the first view reply has arrived.
    /// </summary>
    private EnterAthleticsValue mValue;

    /// <summary>
    /// Together with the next two fields this holds the hours:minutes:seconds left on the weekly
    /// reward. UpdataWeekRewardTime seeds it and UpdateTime counts it down.
    /// </summary>
    private int mRewardSeconds;
    private int mRewardMinute;
    private int mRewardHour;
    private int mDekaronSeconds;

    /// <summary>
    /// Set by OnBattleFinish after a win. It makes the next UpdateData tween the rank label instead
    /// of writing it directly, and it is cleared when that tween ends or when RankingNumChange
    /// reaches its target.
    /// </summary>
    private bool mPlayerRankingNumIsChange;
    private int mNextRankingNum;
    private int mRankingNum;

    /// <summary>
    /// Gold price of one extra challenge purchase. OnBuyDekaron compares it with the player's gold
    /// and formats it into the confirmation text.
    /// </summary>
    private int mBuyPKNumCost = 100;

    private UIButton mBtnReceiveCredit;
    private GameObject mBtnReceiveFlag;

    private UIButton mBtnShop;

    private UILabel mLblPower;
    private UILabel mLblPowerNum;
    private UILabel mLblPointNum;

    protected override void InitView()
    {
        HideTab();
        title = XmlModel.GetLanguage("arena_arean");
        mModel = ModelManager.GetModel<ArenaModel>();
        // Every observer is registered before the three requests at the end of InitView are sent,
        // so their replies always have a handler to land in.
        mModel.AddObserver(ArenaModel.OPEN_ARENA_VIEW, new NotificationObserver(UpdateData));
        mModel.AddObserver(ArenaModel.BUY_DEKARON_SUCCESS, new NotificationObserver(AddDekaron));
        mModel.AddObserver(ArenaModel.OPEN_ARENA_POINT_VIEW, new NotificationObserver(UpdatePoint));
        mModel.AddObserver(ArenaModel.RECEIVE_ARENA_POINT, new NotificationObserver(ReceiveReward));
        mModel.AddObserver(ArenaModel.OPEN_ARENA_SHOP_VIEW, new NotificationObserver(OpenArenaShopView));
        mBattleModel = ModelManager.GetModel<BattleModel>();
        // The battle model posts "Close" with a bool win flag when a fight ends. OnBattleFinish
        // uses it to refresh the arena.
        mBattleModel.AddObserver("Close", new NotificationObserver(OnBattleFinish));
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        mListContent = UnityHelper.GetObject(transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaItemRender", "Arena");
        mListContent.DataProvider = null;
        mBtnUpdateOpponent = UnityHelper.GetButton(transform, "Panel/BtnUpdateOpponent");
        EventDelegate.Add(mBtnUpdateOpponent.onClick, OnBtnUpdateOpponent);
        mBtnRanking = UnityHelper.GetButton(transform, "Panel/BtnRanking");
        EventDelegate.Add(mBtnRanking.onClick, OnBtnRanking);
        mBtnReward = UnityHelper.GetButton(transform, "Panel/BtnReward");
        EventDelegate.Add(mBtnReward.onClick, OnBtnReward);
        mBtnHelp = UnityHelper.GetButton(transform, "Panel/BtnHelp");
        EventDelegate.Add(mBtnHelp.onClick, OnBtnHelp);
        mBtnBuyDekaronNum = UnityHelper.GetButton(transform, "Panel/BtnBuyDekaronNum");
        EventDelegate.Add(mBtnBuyDekaronNum.onClick, OnBuyDekaron);
        mLblBtnUpdateOpponent = UnityHelper.GetLabel(mBtnUpdateOpponent.transform, "Lbl");
        mLblBtnUpdateOpponent.text = XmlModel.GetLanguage("arena_exchange");
        mLblMyRanking = UnityHelper.GetLabel(transform, "Panel/LblMyRanking");
        mLblMyRankingNum = UnityHelper.GetLabel(transform, "Panel/LblMyRankingNum");
        mLblRewardClosingTime = UnityHelper.GetLabel(transform, "Panel/LblRewardClosingTime");
        mLblDekaron = UnityHelper.GetLabel(transform, "Panel/LblDekaron");
        mLblDekaron.text = XmlModel.GetLanguage("arena_dekaron_num");
        mLblDekaronNum = UnityHelper.GetLabel(transform, "Panel/LblDekaronNum");
        mLblPower = UnityHelper.GetLabel(transform, "Panel/LabelPower");
        mLblPowerNum = UnityHelper.GetLabel(transform, "Panel/LabelPowerNum");

        mBtnReceiveCredit = UnityHelper.GetButton(transform, "Panel/BtnCredit");
        // Child marker on the credit button. UpdatePoint shows it while the points reward is still
        // unclaimed, and ReceiveReward hides it.
        mBtnReceiveFlag = UnityHelper.GetObject(mBtnReceiveCredit, "Sprite");
        EventDelegate.Add(mBtnReceiveCredit.onClick,
            delegate() { ArenaCreditPopup.Show(null, null); });

        mBtnShop = UnityHelper.GetButton(transform, "Panel/BtnShop");
        EventDelegate.Add(mBtnShop.onClick,
            delegate() { ArenaShopPopup.Show(null); });

        mLblPointNum = UnityHelper.GetLabel(transform, "Panel/LabelPointNum");

        // These requests return asynchronously. Their results arrive through the observers above,
        // in whatever order the server answers.
        mModel.OpenArenaView();
        mModel.OpenArenaPoint();
        mModel.OpenArenaShop();

        // Consumes the one-time arena hint: the global flag is cleared and the "Daily" marker is
        // removed from the city view.
        if (GlobalModel.GetInstance().isArenaTip)
        {
            GlobalModel.GetInstance().isArenaTip = false;
            CityController.RemoveFlag("Daily", false);
        }

    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(ArenaModel.OPEN_ARENA_VIEW, new NotificationObserver(UpdateData));
            mModel.RemoveObserver(ArenaModel.BUY_DEKARON_SUCCESS, new NotificationObserver(AddDekaron));
            mModel.RemoveObserver(ArenaModel.OPEN_ARENA_POINT_VIEW, new NotificationObserver(UpdatePoint));
            mModel.RemoveObserver(ArenaModel.RECEIVE_ARENA_POINT, new NotificationObserver(ReceiveReward));
            mModel.RemoveObserver(ArenaModel.OPEN_ARENA_SHOP_VIEW, new NotificationObserver(OpenArenaShopView));
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            mBattleModel.RemoveObserver("Close", new NotificationObserver(OnBattleFinish));
            // The rank countdown timer is only removed while the flag is set, since it can only be
            // pending during that animation.
            if (mPlayerRankingNumIsChange == true)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(RankingNumChange);
            }
        }

        base.OnDestroy();
    }

    private void FinishList()
    {
        mListContent.InvalidAnimateNow(2);
    }

    private void UpdateData(object data)
    {
        // Kept in a field because later handlers such as AddDekaron and the timer-driven refresh
        // need the same snapshot.
        mValue = data as EnterAthleticsValue;
        mLblMyRanking.text = XmlModel.GetLanguage("arena_my_ranking");
        UpdataWeekRewardTime();
        UpdataList();
        UpdateTime();
        // After a win the label turns green, grows to double size and counts to the new order_num
        // over one second. The completion callback restores the yellow colour and normal scale and
        // clears the flag, so later refreshes write the number directly.
        if (mPlayerRankingNumIsChange)
        {
            mLblMyRankingNum.color = new Color(0f / 255, 255f / 255, 0f / 255);
            TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(2f, 2f));
            UITweenNumber.Begin(mLblMyRankingNum, mValue.athleticsData.order_num, 1f, string.Empty, true, delegate()
            {
                mLblMyRankingNum.color = new Color(255f / 255, 230f / 255, 0f / 255);
                mPlayerRankingNumIsChange = false;
                TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(1f, 1f));
            });
        }
        else
        {
            mLblMyRankingNum.text = mValue.athleticsData.order_num.ToString();
            mLblMyRankingNum.color = new Color(255f / 255, 230f / 255, 0f / 255);
        }
        mLblPower.text = XmlModel.GetLanguage("arena_your_power");
        mLblPowerNum.text = mGlobalModel.setAllPower().ToString();
    }

    private void AddDekaron(object data)
    {
        // The local count is bumped instead of asking the server again. The display denominator is
        // fixed at 10.
        mValue.athleticsData.refeash_count++;
        mLblDekaronNum.text = mValue.athleticsData.refeash_count + "/10";
    }

    private void UpdatePoint(object data)
    {
        // This local variable shadows the mValue field and leaves it untouched. A get value of 0
        // means the reward is unclaimed: the marker is shown and the claim popup opens at once.
        AthleticsDailyRewardValue mValue = data as AthleticsDailyRewardValue;
        mBtnReceiveFlag.SetActive(mValue.get == 0);

        if (mValue.get == 0)
        {
            ArenaCreditPopup.Show(mValue, null);
        }
    }

    private void ReceiveReward(object data)
    {
        mBtnReceiveFlag.SetActive(false);
        // After a claim, the shop request is sent again so OpenArenaShopView can show the new
        // point total.
        mModel.OpenArenaShop();
    }

    private void OpenArenaShopView(object data)
    {
        // Reads the model field, which GetArenaShop assigns just before it sends this
        // notification.
        mLblPointNum.text = mModel.mAreanShopPointNum.ToString();
    }

    private void UpdataWeekRewardTime()
    {
        // Splits ctime (seconds) into h:m:s with no zero padding. For example, 3725 gives seconds
        // 5, then minutes 62, so hour 1 and minute 2, shown as "1:2:5".
        mRewardSeconds = mValue.ctime % 60;
        mRewardMinute = mValue.ctime / 60;
        mRewardHour = mRewardMinute / 60;
        mRewardMinute = mRewardMinute % 60;
        mLblRewardClosingTime.text = mRewardHour.ToString();
        mLblRewardClosingTime.text += ":" + mRewardMinute;
        mLblRewardClosingTime.text += ":" + mRewardSeconds;
        mLblDekaronNum.text = mValue.athleticsData.refeash_count + "/10";
    }

    /// <summary>
    /// Counts mRankingNum down by one each tick, rescheduling itself every 0.01 s and showing the
    /// value in green NGUI markup at double scale. When it reaches mNextRankingNum it switches to
    /// yellow, restores the scale, clears the flag and plays the pop effect.
    /// </summary>
    private void RankingNumChange()
    {
        mRankingNum--;
        mLblMyRankingNum.text = "[00ff00]" + mRankingNum.ToString();
        mLblMyRankingNum.text += "[-]";
        mLblMyRankingNum.transform.localScale = new Vector3(2f, 2f);

        if (mNextRankingNum != mRankingNum)
        {
            UpdateManager.GetInstance().AddTimerHandler(RankingNumChange, 0.01f, 1);
        }
        else
        {
            mLblMyRankingNum.transform.localScale = new Vector3(1f, 1f);
            mLblMyRankingNum.text = "[ffe600]" + mRankingNum.ToString();
            mLblMyRankingNum.text += "[-]";
            mPlayerRankingNumIsChange = false;
            RankingNumEffect();
        }
    }

    private void RankingNumEffect()
    {
        // Pop effect: the label eases out to five times its size over 0.4 s. A one-shot onFinished
        // handler then eases it back to normal size over 0.1 s.
        TweenScale tween = TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(5f, 5f, 1));
        tween.method = UITweener.Method.EaseOut;
        EventDelegate.Add(tween.onFinished, delegate ()
        {
            TweenScale tweenToNormal = TweenScale.Begin(mLblMyRankingNum.gameObject, 0.1f, Vector3.one);
            tweenToNormal.method = UITweener.Method.EaseIn;
        }, true);
    }

    private void UpdataList()
    {
        // Opponents are sorted by ascending order_num and then reordered for display. The
        // second-best goes to slot 1, the best to slot 2 and the third to slot 3, so the
        // best-ranked card sits in the middle. There must be at least three opponents or the
        // indexing throws. Each card also copies the player's fight cooldown into timeCD, which
        // the item renderer counts down.
        mCollection = new ListCollection();
        List<DefianterValue> mTempList = new List<DefianterValue>();
        for (int i = 0; i < mValue.defianter.Length; i++)
        {
            mTempList.Add(mValue.defianter[i]);
        }
        mTempList.Sort(delegate (DefianterValue x, DefianterValue y)
        {
            return x.order_num.CompareTo(y.order_num);
        });
        mTempList[1].number = 1;
        mTempList[1].timeCD = mValue.athleticsData.fight_cd;
        mCollection.Add(mTempList[1]);
        mTempList[0].number = 2;
        mTempList[0].timeCD = mValue.athleticsData.fight_cd;
        mCollection.Add(mTempList[0]);
        mTempList[2].number = 3;
        mTempList[2].timeCD = mValue.athleticsData.fight_cd;
        mCollection.Add(mTempList[2]);
        mListContent.DataProvider = mCollection;
    }

    private void OnBtnUpdateOpponent()
    {
        AudioManager.PlayButtonSound();
        mModel.UpdateOpponent();
    }

    private void OnBtnRanking()
    {
        AudioManager.PlayButtonSound();
        ArenaRankingPopup.Show(null);
    }

    private void OnBtnReward()
    {
        AudioManager.PlayButtonSound();
        ArenaRewardPopup.Show(null);
    }

    private void OnBtnHelp()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("arena_rule"), XmlModel.GetLanguage("arena_help"), null, true);
    }

    private void OnBuyDekaron()
    {
        AudioManager.PlayButtonSound();
        // With confirmation enabled, a gold alert asks first. Otherwise the same gold check runs
        // right away.
        if (SettingConfig.isGoldBuyArena == true)
        {
            GoldAlert.Show(SettingConfig.isGoldBuyArena,
                                            string.Format(XmlModel.GetLanguage("arena_buy_dekaron_num"), mBuyPKNumCost),
                                            XmlModel.GetLanguage("com_tips"), 3, null,
                                            delegate (int details)
                                            {
                                                // A result of 1 is the confirm choice. Any other
                                                // result cancels without buying.
                                                if (details == 1)
                                                {
                                                    if (GlobalModel.GetUser().gold >= mBuyPKNumCost)
                                                    {
                                                        mModel.BuyDekaron();
                                                    }
                                                    else
                                                    {
                                                        IsGoToGemShop();
                                                    }
                                                }
                                            });
        }
        else
        {
            if (GlobalModel.GetUser().gold >= mBuyPKNumCost)
            {
                mModel.BuyDekaron();
            }
            else
            {
                IsGoToGemShop();
            }
        }
    }

    /// <summary>
    /// Offers to open the "Pay" module when gold is short. Only result 1 opens it.
    /// </summary>
    private void IsGoToGemShop(object data = null)
    {
        Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"),
                               3, null, delegate (int details)
                               {
                                   if (details == 1)
                                   {
                                       ModuleManager.Show("Pay", false);
                                   }
                               }, null, null, false);
    }

    private void UpdateTime()
    {
        // Any pending tick is cleared first. UpdateData also calls this method directly, and this
        // keeps only one tick chain scheduled.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        if (mDekaronSeconds > 0)
        {
            mDekaronSeconds--;
        }
        // When the countdown reaches 0:0:0 it restarts at 24:0:0 rather than stopping.
        if (mRewardSeconds == 0 && mRewardMinute == 0 && mRewardHour == 0)
        {
            mRewardSeconds = 0;
            mRewardMinute = 0;
            mRewardHour = 24;
        }
        else
        {
            // Borrow step. For example, 1:0:0 drops seconds to -1, so seconds become 59 and
            // minutes -1, then minutes become 59 and hours 0, which gives 0:59:59.
            mRewardSeconds--;
            if (mRewardSeconds < 0)
            {
                mRewardMinute--;
                mRewardSeconds = 59;
                if (mRewardMinute < 0)
                {
                    mRewardMinute = 59;
                    mRewardHour--;
                }
            }
        }
        mLblRewardClosingTime.text = mRewardHour.ToString();
        mLblRewardClosingTime.text += ":" + mRewardMinute;
        mLblRewardClosingTime.text += ":" + mRewardSeconds;
        // Schedules the next tick one second later. The timer is a one-shot chain that this method
        // renews each time, until OnDestroy removes it.
        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1f, 1);
    }

    private void OnBattleFinish(object data)
    {
        // The "Close" payload must be a bool, or the unboxing cast throws.
        bool isWin = (bool)data;
        if (isWin == true)
        {
            mPlayerRankingNumIsChange = true;
        }
        // The view is requested again after every battle, win or loss, so rank, count and
        // opponents reflect the result.
        mModel.OpenArenaView();
    }

    private void OnRecevictCredit()
    {
        ArenaCreditPopup.Show(null, null);
    }
}
