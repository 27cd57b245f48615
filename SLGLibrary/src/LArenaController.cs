/*
 * Drives the arena main screen. It looks up ArenaModel and BattleModel, wires the panel's buttons
 * and labels, and asks the model to open the arena view. Each "Open_arena_view" notification lands
 * in UpdateData. UpdateData stores the EnterAthleticsValue and from it rebuilds the three-opponent
 * list, the rank label, the challenge count and a once-per-second settlement countdown. A battle
 * "Close" notification carrying true sets mPlayerRankingNumIsChange, so the next refresh animates
 * the rank label. OnDestroy undoes the observer and timer registrations made by InitView.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// 竞技场
namespace SLGLibrary
{
    class LArenaController : LSharpBehaviour
    {
        #region 公开方法

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// Source of arena data; its "Open_arena_view" and "Buy_dekaron_success" notifications
        /// drive UpdateData and AddDekaron.
        /// </summary>
        private ArenaModel mModel;
        private BattleModel mBattleModel;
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
        /// Latest arena snapshot from the model. AddDekaron and UpdataList read and mutate it, so
        /// neither may run before the first UpdateData has assigned it.
        /// </summary>
        private EnterAthleticsValue mValue;
        /// <summary>
        /// Countdown state for the settlement timer. UpdataWeekRewardTime splits it from
        /// mValue.ctime and UpdateTime decrements it; seconds and minutes stay within 0..59 while
        /// hours are uncapped.
        /// </summary>
        private int mRewardSeconds;        
        private int mRewardMinute;
        private int mRewardHour;
        /// <summary>
        /// Gold price of one extra challenge; it is checked against the user's gold before
        /// BuyDekaron and inserted into the purchase prompt.
        /// </summary>
        private int mBuyPKNumCost = 20;
        private int mDekaronSeconds;
        /// <summary>
        /// Set when a battle is won. It tells UpdateData to animate the rank label instead of
        /// writing it directly, and it is cleared when that animation ends.
        /// </summary>
        private bool mPlayerRankingNumIsChange = false;
        /// <summary>
        /// RankingNumChange counts mRankingNum down by one per step until it equals
        /// mNextRankingNum.
        /// </summary>
        private int mNextRankingNum;
        private int mRankingNum;

        private UIButton mBtnReceiveCredit;
        private UIButton mBtnShop;

        private void InitView()
        {         
            mModel = ModelManager.GetModel<ArenaModel>();
            mModel.AddObserver("Open_arena_view", UpdateData);
            mModel.AddObserver("Buy_dekaron_success", AddDekaron);
            
            mBattleModel = ModelManager.GetModel<BattleModel>();
            mBattleModel.AddObserver("Close", OnBattleFinish);

            mListContent = UnityHelper.GetObject(transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaItemRender", "Arena");
            
            // Leaves the list empty until UpdateData supplies opponents.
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

            mLblBtnUpdateOpponent = UnityHelper.GetLabel(mBtnUpdateOpponent, "Lbl");
            mLblBtnUpdateOpponent.text = XmlModel.GetLanguage("arena_exchange");

            mLblMyRanking = UnityHelper.GetLabel(transform, "Panel/LblMyRanking");
            mLblMyRankingNum = UnityHelper.GetLabel(transform, "Panel/LblMyRankingNum");

            mLblRewardClosingTime = UnityHelper.GetLabel(transform, "Panel/LblRewardClosingTime");

            mLblDekaron = UnityHelper.GetLabel(transform, "Panel/LblDekaron");
            mLblDekaron.text = XmlModel.GetLanguage("arena_dekaron_num");
            mLblDekaronNum = UnityHelper.GetLabel(transform, "Panel/LblDekaronNum");

            mBtnReceiveCredit = UnityHelper.GetButton(transform, "Panel/BtnCredit");
            EventDelegate.Add(mBtnReceiveCredit.onClick, () =>
            {
                ArenaCreditPopup.Show();
            });

            mBtnShop = UnityHelper.GetButton(transform, "Panel/BtnShop");
            EventDelegate.Add(mBtnShop.onClick, () =>
            {
                ArenaShopPopup.Show();
            });            

            // The request comes after every observer and label is in place, because the UpdateData
            // handler writes straight into those labels.
            mModel.OpenArenaView();

            // The arena tip is cleared once: the global flag is reset and the city's "Daily"
            // marker removed, so later openings skip this block.
            if (GlobalModel.GetInstance().isArenaTip)
            {
                GlobalModel.GetInstance().isArenaTip = false;
                CityController.RemoveFlag("Daily");
            }
        }

        /// <summary>
        /// mModel is set only by InitView, so a null model means nothing was registered and the
        /// cleanup is skipped. The RankingNumChange timer is removed only while
        /// mPlayerRankingNumIsChange is set.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("Open_arena_view", UpdateData);
                mModel.RemoveObserver("Buy_dekaron_success", AddDekaron);
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                mBattleModel.RemoveObserver("Close", OnBattleFinish);
                if (mPlayerRankingNumIsChange)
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
          
        /// <summary>
        /// Order matters here. mValue is assigned first because the rest reads it, and
        /// UpdataWeekRewardTime seeds the countdown fields before UpdateTime ticks them. If data is
        /// not an EnterAthleticsValue, mValue becomes null and the first member access throws.
        /// </summary>
        private void UpdateData(object data)
        {
            mValue = data as EnterAthleticsValue;
            mLblMyRanking.text = XmlModel.GetLanguage("arena_my_ranking");
            UpdataWeekRewardTime();        
            UpdataList();
            UpdateTime();
            // After a won battle, the label is scaled up, tinted green and tweened to the new
            // order_num. The completion callback restores the gold colour and normal scale and
            // clears the flag, so later refreshes write the number directly.
            if (mPlayerRankingNumIsChange)
            {
                mLblMyRankingNum.color = new Color(0, 255, 0);
                TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(2, 2));
                UITweenNumber.Begin(mLblMyRankingNum, mValue.athleticsData.order_num, 1, "", true, () =>
                {
                    mLblMyRankingNum.color = new Color(255, 230, 0);
                    mPlayerRankingNumIsChange = false;
                    TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(1, 1));
                });                
            }
            else
            {
                mLblMyRankingNum.text = mValue.athleticsData.order_num.ToString();
                mLblMyRankingNum.color = new Color(255, 230, 0);
            }
        }   
   
        private void AddDekaron(object data)
        {
            // On a successful purchase the local count is bumped by one rather than re-requesting
            // the view. It is shown against a fixed maximum, e.g. a count of 3 becomes "4/10".
            mValue.athleticsData.refeash_count += 1;
            mLblDekaronNum.text = mValue.athleticsData.refeash_count + "/10";
        }
        /// <summary>
        /// 更新竞技场结算时间
        /// </summary>
        private void UpdataWeekRewardTime()
        {
            // ctime is a count of seconds split into h:m:s without zero padding. For example, 3725
            // gives 5 s and 62 min, then 1 h and 2 min, displayed as "1:2:5".
            mRewardSeconds = mValue.ctime % 60;
            mRewardMinute = mValue.ctime / 60;
            mRewardHour = mRewardMinute / 60;
            mRewardMinute = mRewardMinute % 60;
            mLblRewardClosingTime.text = mRewardHour.ToString();
            mLblRewardClosingTime.text = mLblRewardClosingTime.text + ":" + mRewardMinute;
            mLblRewardClosingTime.text = mLblRewardClosingTime.text + ":" + mRewardSeconds;
            // The challenge count is rewritten from the server value on every arena refresh,
            // replacing any local increments from AddDekaron.
            mLblDekaronNum.text = mValue.athleticsData.refeash_count + "/10";
        }

       /// <summary>
       /// 排名数值改变计时器回调（卡效果）
       /// </summary>
        private void RankingNumChange()
        {
            // Each call lowers the rank by one and shows it green at double scale. It reschedules
            // itself after 0.04 s until the rank equals mNextRankingNum, so going from 105 to 100
            // takes five calls. On the last step the label returns to gold and normal size, and
            // RankingNumEffect plays.
            mRankingNum--;
            mLblMyRankingNum.text = "[00ff00]" + mRankingNum.ToString();
            mLblMyRankingNum.text = mLblMyRankingNum.text + "[-]";
            mLblMyRankingNum.transform.localScale = new Vector3(2, 2);
            if (mNextRankingNum != mRankingNum)
            {
                UpdateManager.GetInstance().AddTimerHandler(RankingNumChange, 0.04f, 1);
            }
            else
            {
                mLblMyRankingNum.transform.localScale = new Vector3(1, 1);
                mLblMyRankingNum.text = "[ffe600]" + mRankingNum.ToString();
                mLblMyRankingNum.text = mLblMyRankingNum.text + "[-]";
                mPlayerRankingNumIsChange = false;
                RankingNumEffect();//增长特效
            }                  
        }

        /// <summary>
        /// 排名数值改变效果（缩放）
        /// </summary>
        private void RankingNumEffect()   
        {
            // The label pops to five times its size over 0.4 s. Then the onFinished handler, added
            // as one-shot by the final true, shrinks it back to normal in 0.1 s.
            TweenScale tween1 = TweenScale.Begin(mLblMyRankingNum.gameObject, 0.4f, new Vector3(5, 5, 1));
            tween1.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tween1.onFinished, () =>
            {                          
                    TweenScale tween2 = TweenScale.Begin(mLblMyRankingNum.gameObject, 0.1f, Vector3.one);
                    tween2.method = UITweener.Method.EaseIn;
            }, true);       
        }
         /// <summary>
        /// 更新列表数据
        /// </summary>
        private void UpdataList()
        {
            // The opponent array is copied into a list and sorted by ascending order_num so
            // entries can be picked by rank. At least three opponents are required, since indexes
            // 0 to 2 are read unconditionally; any beyond the third are dropped.
            mCollection = new ListCollection();
            List<DefianterValue> defianterList = new List<DefianterValue>();
            for (int i = 0; i < mValue.defianter.Length; i++)
            {
                defianterList.Add(mValue.defianter[i]);                
            }
            defianterList.Sort((DefianterValue x, DefianterValue y) =>
            {      
                return x.order_num.CompareTo(y.order_num);           
            });            
            // Display order is second, first, third after sorting. For example, order_nums 50, 80
            // and 120 are shown as 80 (number 1), 50 (number 2) and 120 (number 3). Every entry
            // gets the same fight cooldown.
            defianterList[1].number = 1;
            defianterList[1].timeCD = mValue.athleticsData.fight_cd;
            mCollection.Add(defianterList[1]);
            defianterList[0].number = 2;
            defianterList[0].timeCD = mValue.athleticsData.fight_cd;
            mCollection.Add(defianterList[0]);
            defianterList[2].number = 3;
            defianterList[2].timeCD = mValue.athleticsData.fight_cd;
            mCollection.Add(defianterList[2]);
            mListContent.DataProvider = mCollection;
        } 
        /// <summary>
	    /// 刷新对手按钮
	    /// </summary>
        private void OnBtnUpdateOpponent()
        {
            AudioManager.PlayButtonSound();
            mModel.UpdateOpponent(); 
        }

        /// <summary>
	    /// 排行按钮
	    /// </summary>
        private void OnBtnRanking()
        {
            AudioManager.PlayButtonSound();
            ArenaRankingPopup.Show();
        }

        /// <summary>
	    /// 奖励按钮
	    /// </summary>       
        private void OnBtnReward()
        {
            AudioManager.PlayButtonSound();
            ArenaRewardPopup.Show();
        }

        /// <summary>
	    /// 帮助按钮
	    /// </summary>
        private void OnBtnHelp()
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("arena_rule"),XmlModel.GetLanguage("arena_help"));
        }

        /// <summary>
	    /// 购买战斗次数
	    /// </summary>
        private void OnBuyDekaron()
        {
            AudioManager.PlayButtonSound();  
            // With the confirm setting on, the purchase waits for the gold alert, and only a
            // result of 1 continues. Both paths apply the same gold check against mBuyPKNumCost
            // and fall back to the shop prompt when gold is short.
            if (SettingConfig.isGoldBuyArena)
            {
                GoldAlert.Show(SettingConfig.isGoldBuyArena, string.Format(XmlModel.GetLanguage("arena_buy_dekaron_num"), this.mBuyPKNumCost), XmlModel.GetLanguage("com_tips"), 3, null, (int detail) =>
                { 
                    if (detail == 1)
                    {
                        if ((GlobalModel.GetUser().gold >= mBuyPKNumCost))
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
	     /// 不足弹框，是否前往商城。
	     /// </summary>
        private void IsGoToGemShop(object data = null)
        {            
            // Offers the Pay module; only a result of 1 opens it, and any other result just
            // dismisses the alert.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null, (int detail) =>
            {
                if (detail == 1)
                {
                    ModuleManager.Show("Pay");
                }
            },"com_confirm","com_cancel");
        }

        /// <summary>
        /// This is the timer tick for the settlement countdown. Any pending registration is removed
        /// first, so the call from each UpdateData restarts the one-second cycle instead of
        /// stacking a second one.
        /// </summary>
        private void UpdateTime()
        {           
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            if (mDekaronSeconds > 0) mDekaronSeconds--;
            // When the countdown reaches 0:0:0 it restarts at 24:0:0 instead of stopping.
            if (mRewardSeconds == 0 && mRewardMinute == 0 && mRewardHour == 0)
            {
                mRewardSeconds = 0;
                mRewardMinute = 0;
                mRewardHour = 24;                
                       
            }
            else    
            {
                // Seconds borrow from minutes and minutes from hours, so 1:0:0 ticks to 0:59:59.
                mRewardSeconds = mRewardSeconds - 1;
                if (mRewardSeconds < 0)
                {
                    mRewardMinute = mRewardMinute - 1;
                    mRewardSeconds = 59;
                    if (mRewardMinute < 0)
                    {
                        mRewardMinute = 59;
                        mRewardHour = mRewardHour - 1;                        
                    }
                }
            }
            mLblRewardClosingTime.text = mRewardHour.ToString();
            mLblRewardClosingTime.text = mLblRewardClosingTime.text  + ":" + mRewardMinute;
            mLblRewardClosingTime.text = mLblRewardClosingTime.text  + ":" + mRewardSeconds;
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f, 1);
        }

        private void OnBattleFinish(object data)
        {
            // data must be a boxed bool. A win flags the rank animation for the next UpdateData,
            // and the arena view is re-requested after every battle, won or lost.
            bool isWin = (bool)data;
            if (isWin)
            {
                mPlayerRankingNumIsChange = true;
            }           
            mModel.OpenArenaView();
        }

        private void OnRecevictCredit()
        {
            ArenaCreditPopup.Show();
        }
       
        #endregion                      
    }
}
