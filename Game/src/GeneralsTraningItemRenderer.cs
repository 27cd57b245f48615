/*
 * Renders one training slot for a general: a star row for the slot level, a countdown or
 * experience label, and Up, Tranning and Buy buttons whose visibility follows the slot status.
 * CommitData reads a GeneralsTrainingData; when its ctime is set, StartServerTime turns it into
 * remaining time in mTime and registers UpdataCountDownTime as a repeating one-second timer that
 * calls UpdateServerTime until mTime drops below zero. mTime is shared by that timer, the Tranning
 * click and the model's DeleteColdTime notice, which zeroes it. Clicks are reported as named
 * events through eventHandler, and OnDestroy removes the observer and timer that Start and
 * StartServerTime add.
 */
using UnityEngine;

public class GeneralsTraningItemRenderer : UIItemRenderer
{
    UIGrid starGrid;//heroStars/Grid
    CityModel mCityModel;
    GeneralsModel mModel;
    /// <summary>
    /// Star sprites in display order; SetStars lights the first level entries, so the array must
    /// hold at least as many stars as the highest level passed.
    /// </summary>
    public UISprite[] stars;
    UISprite mSpHeroBg;//heroBg
    UISprite mSpLabelBg;//labelBg
    UISprite mSpBg;
    UIButton mBtnUp;
    UIButton mBtnTranning;
    UIButton mBtnBuy;
    UILabel mLblTime;//time
    UILabel mLblOpenLimit;//openLimit
    UILabel mLblNone;//none
    UILabel mLblActivite;
    /// <summary>
    /// Experience figure shown in mLblTime whenever no countdown runs, recomputed from camp level
    /// and slot level.
    /// </summary>
    int mEXP;
    /// <summary>
    /// Start seeds an empty instance; CommitData replaces it with mData cast by as, which gives
    /// null when mData is not GeneralsTrainingData.
    /// </summary>
    GeneralsTrainingData mTraningValue;
    /// <summary>
    /// Remaining countdown, printed as hh:mm:ss. 0 means none was started, -2 marks one
    /// StartServerTime found already expired, and other negatives mean the timer ran out;
    /// OnClickTraing treats any value at or below zero as free to train.
    /// </summary>
    long mTime;
    /// <summary>
    /// Upgrade row for the current level, fetched in OnClickUp and read again in OnUp when the
    /// confirm alert returns.
    /// </summary>
    XmlTrainup xml;
    protected override void Start()
    {
        mCityModel = ModelManager.GetModel<CityModel>();
        mModel = ModelManager.GetModel<GeneralsModel>();
        // Paired with the RemoveObserver in OnDestroy; the callback clears the countdown.
        mModel.AddObserver ("DeleteColdTime", DeleteColdPosBack);
        starGrid = UnityHelper.Get<UIGrid> (transform, "heroStars/Grid");
        mBtnUp = UnityHelper.GetButton (transform, "Up");
        EventDelegate.Add (mBtnUp.onClick, OnClickUp);
        mBtnTranning = UnityHelper.GetButton (transform, "Tranning");
        EventDelegate.Add (mBtnTranning.onClick,OnClickTraing);

        mBtnBuy = UnityHelper.GetButton (transform, "Buy");
        EventDelegate.Add (mBtnBuy.onClick,OnClickBuy);
        mLblTime = UnityHelper.GetLabel (transform, "time");
        mLblOpenLimit = UnityHelper.GetLabel (transform, "openLimit");
        mLblNone = UnityHelper.GetLabel (transform, "none");
        mLblActivite = UnityHelper.GetLabel (transform,"activiteLabel");
        mSpHeroBg = UnityHelper.GetSprite (transform, "heroBg");
        mSpLabelBg = UnityHelper.GetSprite (transform, "labelBg");
        mSpBg = UnityHelper.GetSprite (transform, "bg");
        mTraningValue = new GeneralsTrainingData ();
        base.Start();
    }
    protected override void CommitData()
    {
        if (mData != null) {
            mTraningValue = mData as GeneralsTrainingData;
            if (mTraningValue != null) {
                SetStars (mTraningValue.value.level);
                mSpHeroBg.spriteName =  "people1";
                // A ctime of 0 or 1 means no countdown; any other value is a start time handed to
                // StartServerTime. Otherwise any running timer is removed and the label shows
                // experience instead.
                if (mTraningValue.value.ctime != 0 && mTraningValue.value.ctime != 1) {
                    StartServerTime(mTraningValue.value.ctime);
                } else {
                        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
                        mTime = 0;
                    mEXP = SLGMath.TranningExp(mCityModel.campLevel,SLGMath.StartPre(mTraningValue.value.level));
                    // labelBg is hidden here, but the status check below shows it again when
                    // status is 1.
                    mSpLabelBg.gameObject.SetActive(false);
                    mLblTime.text =  "#E#  "+mEXP;
                    mLblTime.GetComponent<UIAddSpriteAtLabel> ().Refresh();
                    mSpBg.spriteName = "traningBg2";
                }

                    // Status decides visibility after the timer branch: 1 is an open slot with its
                    // training controls, anything else a locked slot showing the activation text,
                    // its cost and a Buy button enabled by isEnable. The countdown timer is left
                    // running here even while its label is hidden.
                    if (mTraningValue.value.status == 1) {
                        mLblTime.gameObject.SetActive(true);
                        mSpLabelBg.gameObject.SetActive(true);
                        starGrid.gameObject.SetActive(true);
                        mLblNone.gameObject.SetActive(false);
                        mLblOpenLimit.gameObject.SetActive(false);
                        mLblActivite.gameObject.SetActive(false);
                        mBtnBuy.gameObject.SetActive(false);
                        mBtnTranning.gameObject.SetActive(true);
                    }else {
                        mLblTime.gameObject.SetActive(false);
                        mSpLabelBg.gameObject.SetActive(false);
                        mSpHeroBg.spriteName = "people0";
                        starGrid.gameObject.SetActive(false);
                        mLblOpenLimit.gameObject.SetActive(false);
                        mLblNone.gameObject.SetActive(true);
                        mLblNone.text= XmlModel.GetLanguage("generalsHeroPopu_jihuo");
                        mLblActivite.gameObject.SetActive(true);
                        mLblActivite.text = string.Format(XmlModel.GetLanguage("generalsHeroPopu_jihuocost"),mTraningValue.cost);
                        mBtnBuy.gameObject.SetActive(true);
                        mBtnBuy.isEnabled = mTraningValue.isEnable;
                        mBtnTranning.gameObject.SetActive(false);
                        mBtnUp.gameObject.SetActive(false);
                    }
            }else{
                // mData is not training data, so the slot is drawn as not yet open.
                mLblTime.gameObject.SetActive(false);
                mSpLabelBg.gameObject.SetActive(false);
                mSpHeroBg.spriteName = "people0";
                starGrid.gameObject.SetActive(false);
                mLblActivite.gameObject.SetActive(false);
                mLblNone.gameObject.SetActive(true);
                mLblOpenLimit.gameObject.SetActive(true);
                // Here mData is unboxed as an int: 4 fills the 19_1 text with 20, any other int
                // with 30. A value that is not a boxed int throws InvalidCastException.
                mLblOpenLimit.text = (int)mData != 4? string.Format(XmlModel.GetLanguage("19_1"),30):string.Format(XmlModel.GetLanguage("19_1"),20);
                mBtnTranning.gameObject.SetActive(false);
                mSpBg.spriteName = "traningBg2";
                mBtnUp.gameObject.SetActive(false);
                mBtnBuy.gameObject.SetActive(false);
            }
        }
    }


    void StartServerTime(long time)
    {
        // Elapsed time since the start time, and the remainder of 28800. Example: 1000 elapsed
        // gives mTime 27800; 28800 or more elapsed takes the expired branch.
        long timeP  =  TimeHelper.ticks - time;
        mTime =  28800-timeP;
        if(28800<=timeP)
        {
            // -2 keeps mTime non-positive so OnClickTraing opens the choose view; any running
            // timer is removed as well.
            mTime = -2;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mEXP = SLGMath.TranningExp(mCityModel.campLevel,SLGMath.StartPre(mTraningValue.value.level));
            mSpLabelBg.gameObject.SetActive(false);
            mLblTime.text =  "#E#  "+mEXP;
            mSpBg.spriteName = "traningBg2";
        }else{
            // Draws the first value at once, then removes any existing handler before adding one,
            // so repeated CommitData calls leave a single timer ticking.
            UpdateServerTime();
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime,1f,-1);
        }
        mLblTime.GetComponent<UIAddSpriteAtLabel> ().Refresh();
    }

    /// <summary>
    /// Draws and decrements mTime, then removes itself once it goes negative. Example: mTime 1
    /// shows 00:00:01 and becomes 0; the next tick shows 00:00:00, becomes -1 and stops.
    /// </summary>
    void UpdataCountDownTime()
    {
        UpdateServerTime();
        if(mTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        }
    }

    void UpdateServerTime()
    {
        // Integer hours, minutes and seconds of mTime: 3725 prints 01:02:05. The value is drawn
        // before the decrement.
        mLblTime.text = string.Format("{0:00}:{1:00}:{2:00}",mTime/3600,( mTime%3600 )/ 60 ,( mTime%3600 )% 60);
        mTime--;
        mSpBg.spriteName = "traningBg1";
    }
    void OnClickUp()
    {
        // The cost comes from the XmlTrainup row keyed by the current level; OnUp runs when the
        // alert closes.
        xml = XmlModel.Get<XmlTrainup> (mTraningValue.value.level);
        Alert.Show (string.Format( XmlModel.GetLanguage ("generalsHeroPopu_costTip"),xml.cost), null,15,null, OnUp);
    }
    void OnUp(int type)
    {
        // Only a result of 1 acts. Gold is checked against the user's gold; on success the level
        // is raised in the held data, stars and experience are redrawn, and eventHandler gets
        // clickUp with the slot pos_id. Short on gold, a second alert offers the Pay module.
        if (type == 1) {
            if (GlobalModel.GetUser ().gold >= xml.cost) {
                mTraningValue.value.level++;
                SetStars (mTraningValue.value.level);
                if (eventHandler != null) {
                    eventHandler ("clickUp",mTraningValue.value.pos_id);
                }
                mEXP = SLGMath.TranningExp (mCityModel.campLevel, SLGMath.StartPre (mTraningValue.value.level));
                mLblTime.text = "#E#  " + mEXP;
                mLblTime.GetComponent<UIAddSpriteAtLabel> ().Refresh ();
                mSpBg.spriteName = "traningBg2";
            }else{
                Alert a =    Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null, delegate(int detail) {
                    if(detail == 1){
                        ModuleManager.Show("Pay",false);
                    }
                });
                a.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }
    void OnClickTraing()
    {
        print(mTraningValue.value.pos_id);
        // Choosing a general is allowed when no countdown remains or ctime is 0; otherwise an
        // alert offers to clear the wait, showing the number of whole 600 blocks left in mTime:
        // 1250 gives 2.
        if(  mTime <=0 ||  mTraningValue.value.ctime  == 0) {
            if (eventHandler != null) {
                eventHandler("showChooseView",mTraningValue);
            }
        }else{
            Alert.Show(string.Format( XmlModel.GetLanguage ("generalsHeroPopu_costTen"),Mathf.FloorToInt(mTime/600)),null,15 ,null, OnDeleteTimeLImit);

        }

    }
    void OnClickBuy()
    {
        if (eventHandler != null) {
            eventHandler("ActivitePosHandle",mTraningValue);
        }
    }
    void OnDeleteTimeLImit(int type)
    {
        // A result of 1 sends deleteChooseView with the slot data to eventHandler.
        if (type == 1) {
            eventHandler("deleteChooseView",mTraningValue);
        }
    }
    /// <summary>
    /// Zeroing mTime and stopping the timer lets the next Tranning click open the choose view.
    /// </summary>
    void DeleteColdPosBack(object data)
    {
        mTime = 0;
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
    }

    /// <summary>
    /// Hides every star, then shows the first lv. Up is hidden at level 4, and the grid is flagged
    /// to lay out the visible stars again.
    /// </summary>
    void SetStars(int lv)
    {
        for (int i = 0; i < stars.Length; i++) {
            stars [i].gameObject.SetActive (false);
        }
        for(int i = 0;i < lv;i++)
        {
            stars [i].gameObject.SetActive (true);
        }
        mBtnUp.gameObject.SetActive (lv != 4);
        starGrid.repositionNow = true;
    }
    /// <summary>
    /// Removes the observer and timer so neither calls back into a destroyed renderer.
    /// </summary>
    void OnDestroy()
    {
        mModel.RemoveObserver ("DeleteColdTime", DeleteColdPosBack);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
    }
}
