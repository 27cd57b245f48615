/*
 * A popup that shows a multi-line description, with one line carrying a live countdown to the end
 * of the server day, plus an explore/confirm button and close controls. Show creates the popup
 * only when no instance is stored and assigns the event handler each time. Start wires the
 * controls, then CommitData builds the text. The close and explore actions raise named events on
 * the handler when one is set and otherwise destroy the popup. While the timer label exists,
 * UpdateManager calls UpdateTimer about once per second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class UnderBattleDescPopup : Controller
{
    GameObject mBeginTipsPrefab;
    UIButton mBtnCloseQuestion;
    float mHeight;
    long mLessTime;
    UILabel mLblTimer;
    Transform mGoBeginTips;
    bool mIsInit;
    int mStatus;
    UISprite mSprOverlay;
    UIButton mBtnExplore;
    UILabel mLblExplore;
    UnderPalaceModel mModel;
    float mPadding = 15.0f;
    string mTimeStr = string.Empty;
    TypeEventHandler mEventHandler;
 
    protected override void Start()
    {
        mModel = ModelManager.GetModel<UnderPalaceModel>();
        mGoBeginTips = UnityHelper.GetObject(gameObject, "ScrollView/List").transform;
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("com_shuoming");
        mBeginTipsPrefab = AssetManager.LoadAtControls("LabelScrollItem");
        mBtnCloseQuestion = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(mBtnCloseQuestion.onClick, OnClickCloseQuestionNoParam);
        mSprOverlay = UnityHelper.GetSprite(transform, "Overlay");
        // The overlay shows only when the model's DescType is 1, and clicking it acts as a close.
        mSprOverlay.gameObject.SetActive(mModel.DescType == 1);
        UIEventListener.Get(mSprOverlay.gameObject).onClick = OnClickCloseQuestion;
        mBtnExplore = UnityHelper.GetButton(transform, "Explore");
        EventDelegate.Add(mBtnExplore.onClick, OnClickExplore);
        mLblExplore = UnityHelper.GetLabel(mBtnExplore, "Label");
        mIsInit = true;
        CommitData();
        base.Start();
    }

    private void OnClickExplore()
    {
        if (mEventHandler != null)
        {
            mEventHandler("OnBeginExplore", null);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    void OnClickCloseQuestion(GameObject go)
    {
        AudioManager.PlayCloseSound();
        if (mEventHandler != null)
        {
            mEventHandler("OnCloseUnderPlace", null);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Same as OnClickCloseQuestion, but parameterless so it fits the button's onClick delegate
    /// list.
    /// </summary>
    void OnClickCloseQuestionNoParam()
    {
        AudioManager.PlayCloseSound();
        if (mEventHandler != null)
        {
            mEventHandler("OnCloseUnderPlace", null);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected override void CommitData()
    {
        // mLblTimer stays null until SetText finds a segment containing '{', so the first call
        // builds the labels and later calls only refresh the countdown.
        if (mLblTimer == null)
        {
            SetText();
        }
        else
        {
            RefreshTime();
        }
        // Without a handler the button reads as a confirm that closes the popup; with one, it
        // starts exploring.
        if (mEventHandler == null)
        {
            mLblExplore.text = XmlModel.GetLanguage("com_confirm");
        }
        else
        {
            mLblExplore.text = XmlModel.GetLanguage("under_kaishitansuo");
        }
    }

    private void SetText()
    {
        RefreshTime();
        // mHeight is the running vertical offset: with padding 15, the first label sits at y =
        // -15, and a 30-high label moves the next one to -60.
        mHeight = 0 + mPadding;
        string str = XmlModel.GetLanguage("under_shuoming");
        string[] strArray = str.Split(new char[] { '|' });
        for (int i = 0; i < strArray.Length; i++)
        {
            GameObject go = Instantiate(mBeginTipsPrefab) as GameObject;
            go.transform.parent = mGoBeginTips;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, -mHeight);
            UILabel label = go.GetComponent<UILabel>();
            label.width = 660;
            // A segment containing '{' is used as a format string for the countdown; if several
            // match, the last one becomes the timer label.
            int pos = strArray[i].IndexOfAny(new char[] { '{' });
            if (pos != -1)
            {
                mTimeStr = strArray[i];
                mLblTimer = label;
                if (mLessTime > 0)
                {
                    // Ticks are registered only while time remains; otherwise any existing
                    // registration is removed.
                    UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1f, -1);
                }
                else
                {
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
                }
                // Literal backslash-n sequences in the text become real line breaks.
                label.text = string.Format(strArray[i].Replace("\\n", "\n"), TimeHelper.GetString((int)mLessTime));
            }
            else
            {
                label.text = strArray[i].Replace("\\n", "\n");
            }
            label.fontSize = 22;
            label.MakePixelPerfect();
            mHeight = mHeight + label.height + mPadding;
        }
    }

    private void UpdateTimer()
    {
        if (mLblTimer == null)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
        else
        {
            mLblTimer.text = string.Format(mTimeStr, TimeHelper.GetString((int)mLessTime));
            // The value is shown before it is decremented, so the label counts down one second per
            // tick.
            mLessTime--;
            if (mLessTime == 0)
            {
                // At zero the remaining time is recomputed from the server clock, and the handler
                // is re-registered.
                RefreshTime();
            }
        }
    }

    public void RefreshTime()
    {
        DateTime serverTime = TimeHelper.GetServerTime();
        // The countdown targets 23:59:59 of the server day, so a server time of 23:00:00 gives
        // 3599 seconds.
        DateTime dayEnd = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 23, 59, 59);
        this.mLessTime = TimeHelper.ConvertDateTimeInt(dayEnd) - TimeHelper.ConvertDateTimeInt(serverTime);
        if (mLblTimer == null)
        {
            return;
        }
        // Removing before adding keeps UpdateTimer from being registered twice.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1f, -1);
    }

    static UnderBattleDescPopup mInstance;
    public static void Show(TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("UnderBattleDescPopup", "UnderPalace");
            var go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true, true, parent);
            mInstance = go.GetComponent<UnderBattleDescPopup>();
        }
        // The handler is replaced on every call, so passing null switches the buttons back to
        // destroying the popup.
        mInstance.mEventHandler = handler;
    }
}
