/*
 * Shows a ranking popup from mData: a numbered rank list, a sign button whose label and action
 * follow the data, and a once-a-second countdown. Start looks up the widgets and subscribes to
 * five FamilyModel notifications, each of which opens or refreshes a related popup or clears the
 * join flag, and OnDestroy unsubscribes them. CommitData fills the list and restarts the timer,
 * while Close and OnDestroy both stop it. Show keeps a single shared instance and passes it new
 * data on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyTianxiaPopup : UIAutoCommitBehaviour
{
    public static FamilyTianxiaPopup mInstance;
    private UILabel mLblTitle;
    private UILabel mLblTimeTitle;
    private UILabel mLblTime;
    private UILabel mLblCheckAgainstBtn;
    private UILabel mLblSignBtn;
    private UIButton mBtnCheckAgainst;
    private UIButton mBtnSign;
    private UIButton mBtnClose;
    private UIListContent mListRank;

    public FamilyBattleTeamRankValue mData;
    /// <summary>
    /// Cached in Start; OnDestroy checks it for null before unsubscribing.
    /// </summary>
    FamilyModel mModel;

    protected override void Start()
    {
        // Each observer added here has a matching RemoveObserver in OnDestroy, so a new
        // notification must be added in both places.
        this.mModel = ModelManager.GetModel<FamilyModel>();
        this.mModel.AddObserver("openTianxiaAgainst", new NotificationObserver(this.OpenTianxiaAgainstWin));
        this.mModel.AddObserver("openTianxiaRedy", new NotificationObserver(this.OpenTianxiaRedyWin));
        this.mModel.AddObserver("openTianxiaJoiner", new NotificationObserver(this.OpenTianxiaJoinerWin));
        this.mModel.AddObserver("openTianxiaAward", new NotificationObserver(this.OpenTianxiaAwardWin));
        this.mModel.AddObserver("cancelTianxiaJoin", new NotificationObserver(this.CancelTianxiaJoin));

        this.mLblTitle = UnityHelper.GetLabel(base.transform, "Title");
        this.mLblTimeTitle = UnityHelper.GetLabel(base.transform, "Bottom/TimeTitle");
        this.mLblTime = UnityHelper.GetLabel(base.transform, "Bottom/Time");
        this.mLblCheckAgainstBtn = UnityHelper.GetLabel(base.transform, "Bottom/Btn_checkAgainst/Label");
        this.mLblSignBtn = UnityHelper.GetLabel(base.transform, "Bottom/Btn_sign/Label");

        this.mLblTitle.text = XmlModel.GetLanguage("family_tianxiaTitle");
        this.mLblTimeTitle.text = XmlModel.GetLanguage("family_tianxiaTimeLeft");
        this.mLblCheckAgainstBtn.text = XmlModel.GetLanguage("family_tianxiaCheckAgainst");


        this.mBtnCheckAgainst = UnityHelper.GetButton(base.transform, "Bottom/Btn_checkAgainst");
        this.mBtnSign = UnityHelper.GetButton(base.transform, "Bottom/Btn_sign");
        this.mBtnClose = UnityHelper.GetButton(base.transform, "Btn_close");

        this.mListRank = UnityHelper.Get<UIListContent>(base.transform, "Top/ListRank/List");
        this.mListRank.DataProvider = new ListCollection();
        this.mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaRankItemRenderer", "Family");

        EventDelegate.Add(this.mBtnCheckAgainst.onClick, new EventDelegate.Callback(this.OnClickCheckAgainst));
        EventDelegate.Add(this.mBtnSign.onClick, new EventDelegate.Callback(this.OnClickSign));
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.Close));
        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        //点击名字显示id
        string str = data.ToString();
        string[] str_values = str.Split(',');
        ItemDescPopup.Show(int.Parse(str_values[1]), null, 1);
    }

    private void OpenTianxiaAgainstWin(object data)
    {
        // Parented to the city module's transform rather than to this popup.
        FamilyTianxiaAgainstPopup.Show(data as FamilyTianxiaAgainstData, null, ModuleManager.City.transform);
    }

    /// <summary>
    /// When the change popup is already open it is refreshed with the same member data first; then
    /// the other popup is shown under this popup's transform.
    /// </summary>
    private void OpenTianxiaRedyWin(object data)
    {
        if (FamilyTianxiaChangePopup.mInstance != null)
        {
            FamilyTianxiaChangePopup.Show(data as FamilyBattleTeamMemberValue, null);
        }
        FamilyTianxiaRedyPopup.Show(data as FamilyBattleTeamMemberValue, null, base.gameObject.transform);
    }

    private void OpenTianxiaJoinerWin(object data)
    {
        FamilyTianxiaJoinerPopup.Show(data as FamilyBattleTeamJoinValue, null);
    }

    private void OpenTianxiaAwardWin(object data)
    {
        FamilyTianxiaAwardPopup.Show(data as FamilyBattleTeamAwardValue, true, null, null);
    }

    /// <summary>
    /// Resets the join flag so the next sign click sends a sign request again; the button label is
    /// not refreshed here.
    /// </summary>
    private void CancelTianxiaJoin(object data)
    {
        if (this.mData != null)
        {
            this.mData.Join = 0;
        }
    }

    private void OnClickCheckAgainst()
    {
        AudioManager.PlayButtonSound();
        this.mModel.RequestOpenTianxiaAgainst();
    }

    /// <summary>
    /// Join decides the action: 0 sends the sign request and sets the model's isSendTianxiaMessage
    /// flag, 1 sends RequestTianxiaRedy, and any other value does nothing.
    /// </summary>
    private void OnClickSign()
    {
        AudioManager.PlayButtonSound();
        if (this.mData.Join == 0)//报名
        {
            this.mModel.RequestTianxiaSign();
            mModel.isSendTianxiaMessage = true;
        }
        else if (this.mData.Join == 1)//查看阵容
        {
            this.mModel.RequestTianxiaRedy();
        }
    }

    /// <summary>
    /// When mData is null nothing changes, and the timer is not started.
    /// </summary>
    protected override void CommitData()
    {
        if (this.mData != null)
        {
            // The label key is the prefix plus Registration, so a Registration of 1 reads the key
            // family_tianxiaSign1.
            this.mLblSignBtn.text = XmlModel.GetLanguage("family_tianxiaSign" + this.mData.Registration);

            if (this.mData.listVO != null && this.mData.listVO.Length > 0)
            {
                this.mListRank.DataProvider.Clear();
                for (int i = 0; i < this.mData.listVO.Length; i++)
                {
                    FamilyTianxiaRankData item = new FamilyTianxiaRankData();
                    item.rank = i + 1;
                    item.value = this.mData.listVO[i];
                    this.mListRank.DataProvider.Add(item);
                }
            }
            else
            {
                // With no ranking data the list still shows 16 placeholder rows, ranked 1 to 16,
                // with empty family id and name.
                this.mListRank.DataProvider.Clear();
                for (int i = 0; i < 16; i++)
                {
                    FamilyTianxiaRankData item = new FamilyTianxiaRankData();
                    BattleTeamRankListValue value = new BattleTeamRankListValue();
                    value.Family_huId = string.Empty;
                    value.Family_name = string.Empty;
                    item.rank = i + 1;
                    item.value = value;
                    this.mListRank.DataProvider.Add(item);
                }
            }
            // Removing before adding keeps a repeated CommitData from registering the tick twice.
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateEndTimer));
            UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdateEndTimer), 1f, -1);
        }
    }

    /// <summary>
    /// Each tick decrements Countdown and shows the new value, so the first tick after 3661 shows
    /// 01:01:00. At 0 the handler removes itself and shows the end text; Countdown is changed
    /// inside mData itself.
    /// </summary>
    private void UpdateEndTimer()
    {
        if (this.mData.Countdown > 0)
        {
            this.mData.Countdown--;
            this.mLblTime.text = this.GetString(this.mData.Countdown);
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateEndTimer));
            this.mLblTime.text = XmlModel.GetLanguage("family_tianxiaTimeEnd");
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(this.gameObject, true, true, parent);
    }

    private void Close()
    {
        AudioManager.PlayCloseSound();
        // Stops the countdown before the popup is removed; mInstance is then cleared so a later
        // Show builds a new popup.
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateEndTimer));
        FamilyTianxiaPopup.mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Creates and opens the popup only once; later calls just replace mData, which CommitData
    /// reads, before calling InvalidNow.
    /// </summary>
    public static void Show(FamilyBattleTeamRankValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (FamilyTianxiaPopup.mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyTianxiaPopup", "Family");
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(go);
            FamilyTianxiaPopup.mInstance = obj.GetComponent<FamilyTianxiaPopup>();
            FamilyTianxiaPopup.mInstance.Open(parent);
        }
        FamilyTianxiaPopup.mInstance.mData = val;
        FamilyTianxiaPopup.mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (FamilyTianxiaPopup.mInstance != null)
        {
            FamilyTianxiaPopup.mInstance.Close();
        }
    }

    /// <summary>
    /// Removes the timer again as Close does, then the five observers from Start; mModel stays null
    /// if Start never ran, and the check then skips the removals.
    /// </summary>
    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateEndTimer));
        if (this.mModel != null)
        {
            this.mModel.RemoveObserver("openTianxiaAgainst", new NotificationObserver(this.OpenTianxiaAgainstWin));
            this.mModel.RemoveObserver("openTianxiaRedy", new NotificationObserver(this.OpenTianxiaRedyWin));
            this.mModel.RemoveObserver("openTianxiaJoiner", new NotificationObserver(this.OpenTianxiaJoinerWin));
            this.mModel.RemoveObserver("openTianxiaAward", new NotificationObserver(this.OpenTianxiaAwardWin));
            this.mModel.RemoveObserver("cancelTianxiaJoin", new NotificationObserver(this.CancelTianxiaJoin));
        }
    }

    /// <summary>
    /// Formats seconds as hours:minutes:seconds with at least two digits each: 3725 gives 1 hour,
    /// 125 seconds left, 2 minutes and 5 seconds, i.e. 01:02:05. Hours are not capped, so 360000
    /// gives 100:00:00.
    /// </summary>
    public string GetString(int second)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, (second % 3600) / 60, (second % 3600) % 60);
    }

}
