/*
 * Shows the arena weekly reward popup with the activity period, a live countdown and the reward
 * list. Start wires the widgets, registers UpdateData and UpdateItem as model observers, then
 * calls RewardList. UpdateData splits the remaining seconds into days, hours, minutes and seconds,
 * lays the time labels out side by side and starts the one-second UpdateTime tick. Clicking an
 * item stores it in mItem and asks the model to claim it; the later UpdateItem marks that stored
 * item claimed and shows what was granted. OnBtnClose removes both observers and the timer.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
    class LArenaRewardPopup : LSharpBehaviour
    {
        #region 公开方法

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        private ArenaModel mModel;      
        private AthleticsRewardListValue mValue;
        /// <summary>
        /// Reward last clicked in the list. UpdateItem works on this object, so OnClickItem must
        /// have set it before the claim result arrives.
        /// </summary>
        private AthleticsWeekRewardValue mItem;
        /// <summary>
        /// Countdown parts split from ctime; after UpdateData, seconds and minutes are within 0..59
        /// and hours within 0..23, with the rest held in days.
        /// </summary>
        private int mSeconds;
        private int mMinute;
        private int mHour;      
        private int mDay;
        private UIListContent mListContent;
        private ListCollection mAchievementCollection;     
        private UILabel mLblTitle;
        private UIButton mBtnClose;
        private UILabel mLblStart;
        private UILabel mLblEnd;
        private UILabel mLblStartTime;
        private UILabel mLblEndTime;       
        private UILabel mLblExplain;
        private UILabel mLblWeek;
        private UILabel mLblWeekNum;
        private UISprite mSprIconTime;
        

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ArenaModel>();
            mModel.AddObserver("Open_week_reward_view", UpdateData);
            mModel.AddObserver("Update_week_reward_item", UpdateItem);

            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListContent>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaRewardItemRender", "Arena");
            mListContent.eventHandler = OnClickItem;           
            
            mLblTitle = UnityHelper.GetLabel(transform, "LblTitle");
            mLblTitle.text = XmlModel.GetLanguage("arena_reward_title");

            mBtnClose = UnityHelper.GetButton(transform,"BtnClose");
            EventDelegate.Add(mBtnClose.onClick, OnBtnClose);

            mLblStart = UnityHelper.GetLabel(transform, "LblStart"); 
            mLblEnd = UnityHelper.GetLabel(transform, "LblEnd"); 
            mLblStartTime = UnityHelper.GetLabel(transform, "LblStartTime"); 
            mLblEndTime = UnityHelper.GetLabel(transform, "LblEndTime"); 

            mLblExplain = UnityHelper.GetLabel(transform, "ScrollViewInfo/LblExplain");       
            // The language string stores line breaks as a literal backslash-n pair, which is
            // turned into real newlines for the label.
            mLblExplain.text = XmlModel.GetLanguage("arena_reward_explain").Replace("\\n", "\n");
            mLblWeek = UnityHelper.GetLabel(transform, "LblWeek");
            mLblWeek.text = XmlModel.GetLanguage("arena_reward_week_success");
            mLblWeekNum = UnityHelper.GetLabel(transform, "LblWeekNum");
            // The weekly win count is read from the model once here and is not rewritten while the
            // popup is open.
            mLblWeekNum.text = this.mModel.mSuccessCount.ToString();
            mSprIconTime = UnityHelper.GetSprite(transform, "IconTime");
            mModel.RewardList();
            base.Start();
        }                    

        ///<summary>
        ///更新数据
       ///</summary>        
        public void UpdateData(object data)
        {            
            this.mValue = data as AthleticsRewardListValue;
            // For example, ctime 90061 gives 1 s and 1501 min, then 25 h and 1 min, then 1 day and
            // 1 h. This is shown as "1D1:1:1" in the [fa643c] colour, with no zero padding.
            this.mSeconds = this.mValue.ctime % 60;
            this.mMinute = this.mValue.ctime / 60;
            this.mHour = mMinute / 60;
            this.mMinute = this.mMinute % 60;            
            this.mDay = this.mHour / 24;
            this.mHour = this.mHour % 24;

            this.mLblStart.text = XmlModel.GetLanguage("arena_activity_time"); 
            this.mLblStartTime.text = this.mValue.start_time + "—";
            this.mLblStartTime.text = this.mLblStartTime.text + this.mValue.end_time;
            this.mLblEnd.text = XmlModel.GetLanguage("arena_countdown_time");

            // This is a layout chain: the clock icon sits 5 units past the end label's width, and
            // the end time 5 units past the icon. Both follow the length of the translated text.
            this.mSprIconTime.transform.localPosition = new Vector3(mLblEnd.transform.localPosition.x + mLblEnd.localSize.x + 5, mLblEnd.transform.localPosition.y);         

            ////设置天数
            if (mDay > 0)
            {
                mLblEndTime.text = "[fa643c]" + mDay + "D";
                mLblEndTime.text = mLblEndTime.text + mHour;
            }
            else
            {
                mLblEndTime.text = "[fa643c]" + mHour;
            }

            mLblEndTime.text = mLblEndTime.text + ":" + this.mMinute;
            mLblEndTime.text = mLblEndTime.text + ":" + this.mSeconds;
            mLblEndTime.text = mLblEndTime.text + "[-]";
            mLblStartTime.transform.localPosition = new Vector3(this.mLblStart.transform.localPosition.x + this.mLblStart.localSize.x, this.mLblStart.transform.localPosition.y + 3, 1);
            mLblEndTime.transform.localPosition = new Vector3(this.mSprIconTime.transform.localPosition.x + this.mSprIconTime.localSize.x + 5, this.mSprIconTime.transform.localPosition.y);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f, 1);
            mAchievementCollection = new ListCollection();
            for (int i = 0; i < this.mValue.athleticsWeekReward.Length; i++)
            {
                // Entries are numbered 1..n in the order received, and that number is written into
                // the reward value objects themselves.
                this.mValue.athleticsWeekReward[i].num = i + 1;
                mAchievementCollection.Add(this.mValue.athleticsWeekReward[i]);
            }
            mListContent.DataProvider = mAchievementCollection;
            mListContent.InvalidAnimateNow(2);
        }

        public void UpdateItem(object data = null)
        {
            // mItem is marked claimed (open_reward 1) and pushed back into the list so its
            // renderer redraws.
            mItem.open_reward = 1;
            mListContent.DataProvider.UpdateItem(mItem);
            XmlFighterWeekReward xmlFighterWeekReward = XmlModel.Get("XmlFighterWeekReward", mItem.id) as XmlFighterWeekReward;
            // The config condition is split on '_' and its second field fills the condition text,
            // so a condition without '_' throws here.
            string[] condition = xmlFighterWeekReward.condition.Split('_');
            string conditionText = string.Format(XmlModel.GetLanguage("arena_reward_condition"), condition[1]);
            // The reward is passed as a single "bid,0,num" string.
            RewardPopup.Show(new string[] { mItem.reward.bid + ",0," + mItem.reward.num }, conditionText);
        }   
    
        public void UpdateTime()
        {
            // The pending registration is removed first. At 0D 0:0:0 the method returns without
            // re-adding the timer, so the countdown stops there.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            if (mSeconds == 0 && mMinute == 0 && mHour == 0 && mDay == 0)
            {
                return;
            }            
            // Seconds borrow from minutes, minutes from hours and hours (wrapping to 23) from
            // days. For example, 1D0:0:0 ticks to 0 days 23:59:59, shown without the day prefix as
            // "23:59:59".
            mSeconds = this.mSeconds - 1;
            if (mSeconds < 0)
            {                
                mSeconds = 59;
                mMinute = this.mMinute - 1;
                if (mMinute < 0)
                {
                    mMinute = 59;
                    mHour = this.mHour - 1;
                    if (mHour < 0)
                    {
                        mHour = 23;
                        mDay = this.mDay - 1; 
                    }
                }
            }
            //设置天数
            if (mDay > 0)
            {
                mLblEndTime.text = "[fa643c]" + mDay + "D";
                mLblEndTime.text = mLblEndTime.text + mHour;
            }
            else
            {
                mLblEndTime.text = "[fa643c]" + mHour;
            }
            mLblEndTime.text = mLblEndTime.text + ":" + this.mMinute;
            mLblEndTime.text = mLblEndTime.text + ":" + this.mSeconds;
            mLblEndTime.text = mLblEndTime.text + "[-]";
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f, 1);
        }
        
        public void OnBtnClose()
        {
            AudioManager.PlayCloseSound();
            this.mModel.RemoveObserver("Open_week_reward_view", UpdateData);
            mModel.RemoveObserver("Update_week_reward_item", UpdateItem);
            // The timer is removed too; otherwise UpdateTime would keep rescheduling itself and
            // writing to the label after the popup is gone.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            PopupManager.RemovePopup(this.gameObject);
        }

        public void OnClickItem(string type, object data)
        {
            // The clicked reward is stored for UpdateItem before the model is asked to claim it by
            // id.
            mItem = data as AthleticsWeekRewardValue;
            mModel.ReceiveReward(mItem.id);
        }
        #endregion

    }
}
