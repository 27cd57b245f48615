/*
 * Drives the family banquet view. Start binds labels, buttons and two lists, registers for the
 * model's "openBanquet" reply and requests the banquet state. Each reply rebuilds the member and
 * message lists and picks the open or closed layout from Status. It also checks whether the
 * current user has already signed in and starts a countdown that ticks through UpdateTimer.
 * Opening a banquet needs gold and may first ask for confirmation. OnDestroy removes the observer
 * and the timer handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyBanquetController : UIAutoCommitBehaviour
{
    /// <summary>
    /// Show creates the view only while this is null.
    /// </summary>
    private static FamilyBanquetController mInstance;

    private FamilyBanquetValue mData;

    private FamilyModel mModel;

    private UILabel mLblNameTitle;
    private UILabel mLblOpenBy1;
    private UILabel mLblLeft;
    private UILabel mLblOpen;
    private UILabel mLblHave;
    private UILabel mLblTime;

    private UIButton mBtnOpen;
    private UIButton mBtnHave;
    private UIButton mBtnDesc;

    private UIListContent mListMember;
    private UIListContent mListMessage;

    private UISprite mSprTimeBack;

    /// <summary>
    /// Seconds left on the countdown. OnSetData sets it and UpdateTimer decrements it.
    /// </summary>
    private int time;
    protected override void Start()
    {
        base.Start();

        mModel = ModelManager.GetModel<FamilyModel>();
        mModel.AddObserver("openBanquet", OnSetData);

        mLblNameTitle = UnityHelper.GetLabel(transform, "Left/Name");
        mLblOpenBy1 = UnityHelper.GetLabel(transform, "Middle/OpenBy1");
        mLblLeft = UnityHelper.GetLabel(transform, "Middle/Num");
        mLblOpen = UnityHelper.GetLabel(transform, "Middle/Btn_open/Label");
        mLblHave = UnityHelper.GetLabel(transform, "Middle/Btn_have/Label");
        mLblTime = UnityHelper.GetLabel(transform, "Middle/TimeBack/Time");

        mLblNameTitle.text = XmlModel.GetLanguage("family_tianxiaFamilyName");
        mLblOpenBy1.text = XmlModel.GetLanguage("family_banquetOpenBy");
        mLblOpen.text = XmlModel.GetLanguage("family_banquetOpen");
        mLblHave.text = XmlModel.GetLanguage("family_banquetHave");

        mBtnOpen = UnityHelper.GetButton(transform, "Middle/Btn_open");
        mBtnHave = UnityHelper.GetButton(transform, "Middle/Btn_have");
        mBtnDesc = UnityHelper.GetButton(transform, "Btn_desc");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
        EventDelegate.Add(mBtnOpen.onClick, OnClickOpen);
        EventDelegate.Add(mBtnHave.onClick, OnClickHave);
        EventDelegate.Add(mBtnDesc.onClick, OnClickDesc);

        mListMember = UnityHelper.Get<UIListContent>(transform, "Left/ListMember/List");
        mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyBanquetItemRenderer","Family");
        mListMember.DataProvider = new ListCollection();

        mListMessage = UnityHelper.Get<UIListContent>(transform, "Right/ListMessage/List");
        mListMessage.ItemRenderer = AssetManager.LoadAtModule("FamilyBanquetMessageItemRenderer","Family");
        mListMessage.DataProvider = new ListCollection();
        mListMessage.onValidate = OnFinishMessage;

        mSprTimeBack = UnityHelper.GetSprite(transform, "Middle/TimeBack");

        UnityHelper.GetLabel(transform, "TitleBack/Title").text = XmlModel.GetLanguage("family_banquetTitle");

        // Requested last, after the lists and labels that the reply handler writes to exist.
        mModel.RequestOpenBanquet();
    }

    void OnFinishMessage()
    {
        // Scrolls only when there are more than 3 messages; the offset starts at 135 and grows by
        // 120 per extra message. For example, 5 messages give y = 135 + 120 * 2 = 375.
        if (mData!=null&&mData.Info.Sign_array!=null&&mData.Info.Sign_array.Length>3)
        {
            int times = mData.Info.Sign_array.Length - 3;
            float y = 135 + 120 * times;
            SpringPanel.Begin(mListMessage.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, y), 10);
        }
    }

    #region ui event
    void OnClickOpen()
    {
        AudioManager.PlayButtonSound();
        // With this setting on, a gold confirmation alert comes first, and the request is sent
        // only when its callback gets 1.
        if (SettingConfig.isGoldFamilyParty)
        {
            GoldAlert.Show(SettingConfig.isGoldFamilyParty, XmlModel.GetLanguage("family_banquetOpenCost"), XmlModel.GetLanguage("family_hint"), 3, null, (Detail) => 
            {
                if (Detail == 1)
                {
                    // Needs at least 800 gold; otherwise an alert offers the pay screen.
                    if (GlobalModel.GetUser().gold >= 800)
                    {
                        mModel.RequestGiveBanquet();
                    }
                    else
                    {
                        Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail2) =>
                        {
                            if (Detail2 == 1)
                            {
                                // Answer 1 hides the current modules and opens "Pay".
                                ModuleManager.Hide();
                                ModuleManager.Show("Pay", false);
                            }
                        }, null, null, false);
                        alert.LabelYes =  XmlModel.GetLanguage("under_pay");
                    }
                }
            });
        }
        else
        {
            if (GlobalModel.GetUser().gold >= 800)
            {
                mModel.RequestGiveBanquet();
            }
            else
            {
                Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (Detail) =>
                {
                    if (Detail == 1)
                    {
                        ModuleManager.Hide();
                        ModuleManager.Show("Pay", false);
                    }
                }, null, null, false);
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }

    /// <summary>
    /// Sends the banquet request only when the answer is 1.
    /// </summary>
    void Buy(int args)
    {
        if (args == 1)
        {
            mModel.RequestGiveBanquet();
        }
    }

    void OnClickDesc()
    {
        LabelScrollPopup.Show(XmlModel.GetLanguage("family_banquetDesc"),XmlModel.GetLanguage("family_hint"));
    }

    void OnClickHave()
    {
        AudioManager.PlayButtonSound();
        mModel.RequestGetBanquet();
    }
    #endregion

    #region logic
    
    protected void OnSetData(object data)
    {
        if (data != null)
        {
            mData = data as FamilyBanquetValue;
            
            // Removes any running countdown first, so repeated replies never stack timer handlers.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            time = 0;

            bool had = false;

            // Both lists are cleared and refilled from this reply.
            mListMember.DataProvider.Clear();
            mListMessage.DataProvider.Clear();

            //member
            if (mData.RankInfo != null && mData.RankInfo.Length > 0)
            {
                for (int i = 0; i < mData.RankInfo.Length; i++)
                {
                    mListMember.DataProvider.Add(mData.RankInfo[i]);
                }
            }

            //message
            if (mData.Info.Sign_array != null && mData.Info.Sign_array.Length > 0)
            {
                for (int i = 0; i < mData.Info.Sign_array.Length; i++)
                {
                    mListMessage.DataProvider.Add(mData.Info.Sign_array[i]);

                    // The sign-in whose user id matches Activate_id names the opener.
                    if (mData.Info.Sign_array[i].User_id == mData.Info.Activate_id)
                    {
                        // Sets the label to the base text followed by the opener's name.
                        mLblOpenBy1.text = XmlModel.GetLanguage("family_banquetOpenBy") + "[fdf5b8]" + mData.Info.Sign_array[i].Nickname + "[-]";
                    }

                    // had marks that the current user is already in the sign list, which disables
                    // the take button below.
                    if (mData.Info.Sign_array[i].User_id == GlobalModel.GetUser().id)
                    {
                        had = true;
                    }
                }
            }
            mListMember.InvalidAnimateNow(1);

            // Status 1 gives the open layout with opener, remaining count, take button and timer.
            // Any other status shows only the open button.
            if (mData.Info.Status == 1)//已经开启
            {
                mLblOpenBy1.gameObject.SetActive(true);
                mLblLeft.gameObject.SetActive(true);
                mBtnOpen.gameObject.SetActive(false);
                mBtnHave.gameObject.SetActive(true);
                mSprTimeBack.gameObject.SetActive(true);

                if (had)
                {
                    mLblHave.text = XmlModel.GetLanguage("family_banquetHad");
                    mBtnHave.isEnabled = false;
                }
                else
                {
                    mLblHave.text = XmlModel.GetLanguage("family_banquetHave");
                    mBtnHave.isEnabled = true;
                }

                if (mData.Info.Sign_array != null && mData.Info.Sign_array.Length > 0)
                {
                    // Remaining places are 31 minus the sign-ins; for example, 5 sign-ins leave
                    // 26. The label is not updated when the list is null or empty.
                    mLblLeft.text = string.Format(XmlModel.GetLanguage("family_banquetLeftTimes"), 31 - mData.Info.Sign_array.Length);
                }

                // Counts down 14400 from Ctime. For example, Ctime 1000 and ticks 5000 give 14400
                // - 5000 + 1000 = 10400. A negative result shows the end text on the next tick.
                time = 14400 - (int)TimeHelper.ticks + mData.Info.Ctime;
                mLblTime.text = TimeHelper.GetString(time);
                UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1, -1);
            }
            else
            {
                mLblOpenBy1.gameObject.SetActive(false);
                mLblLeft.gameObject.SetActive(false);
                mBtnOpen.gameObject.SetActive(true);
                mBtnHave.gameObject.SetActive(false);
                mSprTimeBack.gameObject.SetActive(false);
            }

            if (mData.Info.Sign_array != null)
            {
                // The flag shows only when the banquet is open, the user has not signed in, and
                // fewer than 31 have signed.
                if (mData.Info.Status == 1 && !had && mData.Info.Sign_array.Length < 31)
                {
                    CityController.AddFlag(mBtnHave.transform, 65, 25, "flag");
                }
                else
                {
                    CityController.RemoveFlag(mBtnHave.transform);
                }
            }
            else
            {
                CityController.RemoveFlag(mBtnHave.transform);
            }
        }
    }
    
    void UpdateTimer()
    {
        // Counts down by one per call. At 0 it stays at 0 and shows the end text.
        if (time > 0)
        {
            time--;
            mLblTime.text = TimeHelper.GetString(time);
        }
        else
        {
            time = 0;
            mLblTime.text = XmlModel.GetLanguage("family_banquetTimeEnd");
        }
    }

    void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    void OnClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyBanquetView","Family");
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyBanquetController>();
            mInstance.Open(parent);
        }

        mInstance.InvalidNow();
    }


    /// <summary>
    /// Drops the observer and the countdown so neither one calls into a destroyed view.
    /// </summary>
    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("openBanquet", OnSetData);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
    }
    #endregion
}
