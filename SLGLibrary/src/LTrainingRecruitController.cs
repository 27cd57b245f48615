/*
 * Drives a troop recruitment panel whose numbers come from the arena building's config and from
 * server data. Start wires the slider and buttons, reads the arena config if that building exists,
 * and asks GlobalModel for levy info. The "GetInfo" reply lands in OpenViewCallBack, which
 * computes mRecruitMax, starts the cooldown countdown and sets the flag. The slider fraction times
 * mRecruitMax gives the count and cost, and clickZhaoMu turns it into a requestZheng amount.
 * ZhengBingCallBack then lowers mRecruitMax and resets the slider. The ZhenHero button sends
 * RequestRescuit, and its reply is rendered again through OpenViewCallBack.
 */
using UnityEngine;

namespace SLGLibrary
{
    class LTrainingRecruitController : LSharpBehaviour
    {
        private TrainingModel mModel;
        private GlobalModel mGlobalModel;

        UILabel mLblTitle;
        UILabel mLblCurHero;
        UILabel mLblMaxBing;
        UILabel mLblPrice;
        UILabel mLblCurliang;
        UILabel mLblBingNum;
        UILabel mLblLeaveTime;
        UILabel mLblRecuitNum;
        UILabel mLblCost;
        UILabel mLblLengTime;
        UILabel mLblCurNum;
        CityModel mCityModel;

        /// <summary>
        /// Upper bound on recruits. The slider fraction is multiplied by it for every count and
        /// cost shown.
        /// </summary>
        int mRecruitMax;
        UIButton mBtnAdd;
        UIButton mBtnSub;
        UIButton mBtnZhao;
        UILabel mLblZhao;
        UIButton mBtnZheng;
        UILabel mLblZheng;
        UISlider mSlider;
        XmlArena mArenaXml;
        /// <summary>
        /// Cooldown seconds left. It is set from the server's coldtime and decremented once per
        /// display tick.
        /// </summary>
        int mTime;
        UISprite mSpTime;
        UILabel mLblMax;
        UILabel mLblHuode;
        UILabel mLblYibing;
        UILabel mLblNums;
        UIPanel mTextPanel;

        /// <summary>
        /// Army count captured just before a recruit request. ZhengBingCallBack subtracts it from
        /// the new army count to show how much was gained.
        /// </summary>
        float numBing;
        ResultCollectionArmyValue mValueData;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<TrainingModel>();
            mModel.AddObserver("RescuitBing", RecuitCallBack);
            mModel.AddObserver("ZhengBing", ZhengBingCallBack);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("GetInfo", OpenViewCallBack);
            mCityModel = ModelManager.GetModel<CityModel>();

            mLblTitle = UnityHelper.GetLabel(transform, "DescShow/title");
            mLblTitle.text = XmlModel.GetLanguage("arena_zhao");
            mLblCurHero = UnityHelper.GetLabel(transform, "DescShow/curHero");
            mLblMaxBing = UnityHelper.GetLabel(transform, "DescShow/maxbing");
            mLblPrice = UnityHelper.GetLabel(transform, "DescShow/price");
            mLblCurliang = UnityHelper.GetLabel(transform, "DescShow/curliang");
            mLblBingNum = UnityHelper.GetLabel(transform, "DescShow/bingnum");
            mLblLeaveTime = UnityHelper.GetLabel(transform, "DescShow/leaveTime");
            mLblRecuitNum = UnityHelper.GetLabel(transform, "DescShow/zhaonum");
            mLblCost = UnityHelper.GetLabel(transform, "DescShow/cost");
            mLblLengTime = UnityHelper.GetLabel(transform, "time");
            mSpTime = UnityHelper.GetSprite(transform, "DescShow/timeBg");
            mLblCurNum = UnityHelper.GetLabel(transform, "DescShow/zhaonum1");

            mSlider = UnityHelper.Get<UISlider>(transform, "DescShow/slider");
            EventDelegate.Add(mSlider.onChange, onChangeValue);
            mBtnAdd = UnityHelper.GetButton(transform, "DescShow/add");
            EventDelegate.Add(mBtnAdd.onClick, clickAddSliderValue);
            mBtnSub = UnityHelper.GetButton(transform, "DescShow/sub");
            EventDelegate.Add(mBtnSub.onClick, clickSubSliderValue);
            mBtnZhao = UnityHelper.GetButton(transform, "Zhen");
            EventDelegate.Add(mBtnZhao.onClick, clickZhaoMu);
            mLblZhao = UnityHelper.GetLabel(mBtnZhao.transform, "Label");
            mLblZhao.text = XmlModel.GetLanguage("city_zhengbing");

            mBtnZheng = UnityHelper.GetButton(transform, "ZhenHero");
            EventDelegate.Add(mBtnZheng.onClick, clickZheng);
            mLblZheng = UnityHelper.GetLabel(mBtnZheng.transform, "Label");
            mLblZheng.text = XmlModel.GetLanguage("arena_yibing");

            mLblMax = UnityHelper.GetLabel(transform, "DescShow/costBg");
            mLblMax.text = XmlModel.GetLanguage("marker_buyCost");

            mLblHuode = UnityHelper.GetLabel(transform, "DescShow/bingnumBg");
            mLblHuode.text = XmlModel.GetLanguage("city_traningHuode");
            mLblYibing = UnityHelper.GetLabel(transform, "bingNum");
            mLblYibing.text = XmlModel.GetLanguage("arena_yi");
            mLblNums = UnityHelper.GetLabel(transform, "bingTimeNum");
            mLblNums.text = XmlModel.GetLanguage("city_traningNums");

            mTextPanel = UnityHelper.Get<UIPanel>(transform, "TextPanel");

            // mArenaXml is assigned only when data for this building id exists.
            BuildingValue value = mCityModel.GetBuildDataById(22000005);
            if (value != null)
            {
                mArenaXml = XmlModel.Get("XmlArena", value.clv) as XmlArena;
            }

            // The reply is delivered to OpenViewCallBack through the "GetInfo" observer registered
            // above.
            mGlobalModel.RequestLevyInfo();
        }

        void OpenViewCallBack(object data)
        {
            mValueData = data as ResultCollectionArmyValue;

            setDecsData();
            mLblBingNum.text = mArenaXml.mercenaries.ToString();
            mLblLeaveTime.text = (8 - mValueData.proc_num).ToString();
            // Capacity minus current army, capped by forage divided by conscript, and forced to 0
            // when capacity is 0. For example, soldier 1000 and army 600 give 400, and forage 300
            // with conscript 2 then caps it at 150.
            mRecruitMax = mArenaXml.soldier - mGlobalModel.User.army_num;
            mTime = mValueData.coldtime;

            StartServerTime(mTime);

            if (mRecruitMax > Mathf.FloorToInt(mGlobalModel.User.forage / mArenaXml.conscript))
            {
                mRecruitMax = Mathf.FloorToInt(mGlobalModel.User.forage / mArenaXml.conscript);
            }

            if (mArenaXml.soldier == 0)
            {
                mRecruitMax = 0;
            }

            // These labels show the raw slider value. onChangeValue rewrites them with counts
            // scaled by mRecruitMax.
            mLblRecuitNum.text = mSlider.value.ToString() + "/[fef76f] " + mRecruitMax + "[-]";
            mLblCurNum.text = mSlider.value.ToString();
            mLblCost.text = Mathf.FloorToInt(mSlider.value / 5).ToString();

            // With nothing to recruit, the collider is disabled so the slider cannot be dragged.
            mSlider.GetComponent<BoxCollider>().enabled = mRecruitMax > 0;
            if (mModel.isHasRecuit && mGlobalModel.isTranningBing)
            {
                mGlobalModel.isTranningBing = false;
            }

            // A flag is added only when none is present, proc_num is below 8, there is no cooldown
            // and the army is under capacity. In every other case, including when a flag is
            // already present, RemoveFlag is called.
            if (!CityController.HasFlag(mBtnZheng.transform) && mValueData.proc_num < 8  && mValueData.coldtime == 0 && mGlobalModel.User.army_num < mArenaXml.soldier)
            {
                CityController.AddFlag(mBtnZheng.transform, 70, 30, "flag");
            }
            else
            {
                CityController.RemoveFlag(mBtnZheng.transform);
            }
        }

        /// <summary>
        /// The recruit reply has the same shape as the levy info, so the whole view is rebuilt
        /// before the green "+mercenaries" text floats up.
        /// </summary>
        void RecuitCallBack(object data)
        {
            OpenViewCallBack(data);
            UIBattleLabel.Show("+" + mArenaXml.mercenaries, Color.green, mTextPanel.transform, mTextPanel.transform.InverseTransformPoint(transform.position));
        }

        void setDecsData()
        {
            mLblCurHero.text = XmlModel.GetLanguage("arena_dang");
            // The # markers in this text are handled by UIAddSpriteAtLabel. Refresh is called
            // after the text is set so it processes the new string.
            mLblCurliang.text = "5  #XBR#/ " + (1);
            mLblCurliang.text += " #W#";
            mLblCurliang.GetComponent<UIAddSpriteAtLabel>().spriteScale = 1.1f;
            mLblCurliang.GetComponent<UIAddSpriteAtLabel>().Refresh();
            mLblMaxBing.text = mGlobalModel.User.army_num.ToString() + " / [fef76f]" + mArenaXml.soldier + "[-]";
            mLblPrice.text = XmlModel.GetLanguage("arena_price");
        }

        void ZhengBingCallBack(object data)
        {
            // The payload is unboxed as an int, so any other type throws here.
            int num = (int)data;
            setDecsData();
            // Subtracts the recruited amount divided by conscript from the bound. The bound is
            // then clamped at 0 and the slider reset.
            if (mRecruitMax != 0)
            {
                mRecruitMax -= Mathf.FloorToInt(num / mArenaXml.conscript);
            }
            if (mRecruitMax <= 0)
            {
                mRecruitMax = 0;
            }
            mSlider.value = 0;

            mLblCost.text = "0";
            mSlider.GetComponent<BoxCollider>().enabled = mRecruitMax > 0;
            // Shows the gain as the army count now minus numBing. For example, 600 before and 750
            // after floats "+150".
            UIBattleLabel.Show("+" + Mathf.FloorToInt(mGlobalModel.User.army_num - numBing).ToString(), Color.green, mTextPanel.transform, mTextPanel.transform.InverseTransformPoint(transform.position));
            if (CityController.HasFlag(mBtnZheng.transform) && mGlobalModel.User.army_num >= mArenaXml.soldier)
            {
                CityController.RemoveFlag(mBtnZheng.transform);
            }
        }

        /// <summary>
        /// Each click moves the slider by 0.01 of its range. With mRecruitMax 300 that is about 3
        /// recruits.
        /// </summary>
        void clickAddSliderValue()
        {
            if (mRecruitMax > 0)
            {
                mSlider.value += 0.01f;
            }
        }

        /// <summary>
        /// For a positive time, the first value is shown at once. The handler is removed before it
        /// is added, so repeated calls leave a single ticking handler. Zero or less shows "00:00"
        /// and hides the timer.
        /// </summary>
        void StartServerTime(long time)
        {
            if (time > 0)
            {
                UpdateServerTime();
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
                UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
                mSpTime.gameObject.SetActive(true);
                mLblLengTime.gameObject.SetActive(true);
            }
            else
            {
                mLblLengTime.text = "00:00";
                mLblLengTime.gameObject.SetActive(false);
                mSpTime.gameObject.SetActive(false);
            }
        }

        void UpdateServerTime()
        {
            // Shows minutes and seconds of the time modulo one hour. For example, 3725 seconds
            // shows "02:05", and whole hours are dropped.
            mLblLengTime.text = string.Format("{0:00}:{1:00}", (mTime % 3600) / 60, (mTime % 3600) % 60);
            // The decrement follows the display, so "00:00" is shown before mTime drops below 0.
            mTime-- ;
        }

        void UpdataCountDownTime()
        {
            UpdateServerTime();
            // The handler stops itself on the tick that shows "00:00".
            if (mTime < 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            }
        }

        void clickSubSliderValue()
        {
            if (mRecruitMax > 0)
            {
                mSlider.value -= 0.01f;
            }
        }

        void onChangeValue()
        {
            // Count is floor(value × max) and cost is the same product over 5. For example, value
            // 0.5 and max 300 show 150 recruits costing 30.
            mLblRecuitNum.text = Mathf.FloorToInt(mSlider.value * mRecruitMax).ToString() + "/ [fef76f]" + mRecruitMax + "[-]";
            mLblCurNum.text = Mathf.FloorToInt(mSlider.value * mRecruitMax).ToString();
            mLblCost.text = Mathf.FloorToInt(mSlider.value * mRecruitMax / 5).ToString();
            // The recruit button is disabled when the slider is at 0, forage is 0, there is
            // nothing to recruit, or capacity is 0.
            if (mSlider.value == 0 || mGlobalModel.User.forage == 0 || mRecruitMax <= 0 || mArenaXml.soldier == 0)
            {
                mBtnZhao.isEnabled = false;
            }
            else
            {
                mBtnZhao.isEnabled = true;
            }
        }

        void clickZhaoMu()
        {
            // The requested amount is the slider fraction times mRecruitMax times conscript. For
            // example, 0.5 × 300 × 2 gives 300, and (int) truncates any fraction.
            float arm = mSlider.value * mRecruitMax * mArenaXml.conscript;
            numBing = mGlobalModel.User.army_num;

            // With forage exactly 1, or a count at or below floor(1 / conscript), a request of 1
            // is sent instead of the computed amount.
            if (mGlobalModel.User.forage == 1)
            {
                mModel.requestZheng(1);
            }
            else
            {
                if (Mathf.FloorToInt(mRecruitMax * mSlider.value) <= Mathf.FloorToInt(1 / mArenaXml.conscript))
                {
                    mModel.requestZheng(1);
                }
                else
                {
                    mModel.requestZheng((int)arm);
                }
            }
        }

        /// <summary>
        /// The reply is handled through the "RescuitBing" observer.
        /// </summary>
        void clickZheng()
        {
            mModel.RequestRescuit();
        }

        /// <summary>
        /// The timer is removed first, before the null checks, so the countdown stops even when the
        /// models were never assigned.
        /// </summary>
        protected override void OnDestroy()
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            if (mModel != null)
            {
                mModel.RemoveObserver("GetInfo", OpenViewCallBack);
                mModel.RemoveObserver("RescuitBing", RecuitCallBack);
                mModel.RemoveObserver("ZhengBing", ZhengBingCallBack);
            }
            if (mGlobalModel != null)
            {
                mGlobalModel.RemoveObserver("GetInfo", OpenViewCallBack);
            }
        }
    }
}
