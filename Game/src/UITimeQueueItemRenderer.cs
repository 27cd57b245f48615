/*
 * Shows a countdown for one ColdListValue with a progress bar and a subtract or free button.
 * Whichever of SetData or Start runs first calls Initialize once, which finds the widgets and
 * wires both buttons to OnClickSub. SetData then gets the item's full build time from CityModel at
 * its current level and starts a one-second timer. Each tick shows ctime, fills the bar and
 * decrements ctime on the data object itself. When ctime reaches zero it raises "Delete" with the
 * qid on every tick until SetData(null) or OnDestroy removes the timer.
 */
using UnityEngine;

public class UITimeQueueItemRenderer : MonoBehaviour
{
    public TypeEventHandler eventHandler;

    private UILabel mLbTime;
    private UIButton mBtnSub;
    private UIButton mBtnFree;
    private bool mIsFree;

    private UIProgressBar mTimeBar;
    private ColdListValue mData;
    private bool mIsInitialize = false;

    /// <summary>
    /// 建造最长时间
    /// </summary>
    private int mMaxTime = 1;

    public UIButton btnSub
    {
        get
        {
            return mBtnSub;
        }
    }

    public UIButton btnFree
    {
        get
        {
            return mBtnFree;
        }
    }

    public UIProgressBar timeBar
    {
        get
        {
            return mTimeBar;
        }
    }

    public ColdListValue data
    {
        get
        {
            return mData;
        }
    }

    protected virtual void Start()
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
    }

    protected virtual void Initialize()
    {
        mTimeBar = UnityHelper.Get<UIProgressBar>(transform, "Bar");
        mLbTime = UnityHelper.GetLabel(mTimeBar.transform, "Label");
        mBtnSub = UnityHelper.GetButton(transform, "btnSub");
        EventDelegate.Add(mBtnSub.onClick, OnClickSub);
        mBtnFree = UnityHelper.GetButton(transform, "btnFree");
        EventDelegate.Add(mBtnFree.onClick, OnClickSub);

        mIsInitialize = true;
    }

    public void SetData(ColdListValue data)
    {
        if (!mIsInitialize)
        {
            Initialize();
        }
        mData = data;

        if (mData != null)
        {
            CityModel cityMdl = ModelManager.GetModel<CityModel>();
            // The qid must have build data in CityModel, since its clv is read directly.
            int lv = cityMdl.GetBuildDataById(mData.qid).clv;
            mMaxTime = cityMdl.GetBuildMaxTime(mData.qid, lv, 0);
            StartColdTime();
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
        }
    }

    private void StartColdTime()
    {
        // The first update runs at once so the time and bar show immediately, and removing before
        // adding keeps a single timer registration.
        UpdateColdTimer();
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateColdTimer, 1, -1);
    }

    private void UpdateColdTimer()
    {
        if (mData.ctime <= 0)
        {
            if (eventHandler != null)
            {
                eventHandler("Delete", mData.qid);
            }
            return;
        }

        // mIsFree is not cleared in SetData, so the swap to the free button happens once per
        // renderer.
        if (!mIsFree && mData.ctime < 300)
        {
            mIsFree = true;
            mBtnSub.gameObject.SetActive(!mIsFree);
            mBtnFree.gameObject.SetActive(mIsFree);
        }
        mLbTime.text = TimeHelper.GetStringAllHour(mData.ctime);
        // The bar shows the elapsed fraction, for example mMaxTime 600 and ctime 150 give 0.75.
        mTimeBar.value = (float)(mMaxTime - mData.ctime) / mMaxTime;
        mData.ctime--;
    }

    private void OnClickSub()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // Both buttons send "Click" with the current data object.
            eventHandler("Click", mData);
        }
    }

    protected void OnDestroy()
    {   
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
    }
}
