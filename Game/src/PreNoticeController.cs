/*
 * Shows a pre-login notice panel that starts hidden and appears only when a server reply or a
 * pending hot update needs attention. Start picks one of four paths from Config flags: a
 * hot-update prompt, a front-message request, a maintenance-check request, or an immediate close.
 * PreNoticeModel parses each reply into an ASObject and notifies "OpenFront" or "OpenOMM". Those
 * handlers fill the title, text and buttons, or close the panel when stop_server and
 * is_update_flag are both 0. OnConfirm checks the same Config flags in the same order as Start, so
 * its action matches the case on screen.
 */
using UnityEngine;

/// <summary>  
/// 维护公告  
/// </summary>  
public class PreNoticeController : Controller
{
    /// <summary>  
    /// 标题  
    /// </summary>  
    private UILabel mLbTitle;
    /// <summary>  
    /// 说明  
    /// </summary>  
    private UILabel mLbInfo;
    /// <summary>  
    /// 确认按钮文字  
    /// </summary>  
    private UILabel mLbConfirm;
    /// <summary>  
    /// 更新  
    /// </summary>  
    private UIButton mBtnConfirm;
    /// <summary>  
    /// 关闭  
    /// </summary>  
    private UIButton mBtnClose;
    /// <summary>  
    /// 跳转链接  
    /// </summary>  
    private string mUpdateUrl;
    /// <summary>  
    /// 模块  
    /// </summary>  
    private PreNoticeModel mModel;
    /// <summary>  
    /// 数据  
    /// </summary>  
    private ASObject mData;
    /// <summary>  
    /// 说明  
    /// </summary>  
    private string mStrInfo;

    /// <summary>  
    /// 倒计时  
    /// </summary>  
    private GameObject mGoTimer;
    /// <summary>  
    /// 倒计时文字  
    /// </summary>  
    private UILabel mLblTimer;
    /// <summary>
    /// Seconds left on the maintenance countdown, read from time_str; UpdateTimer lowers it by one
    /// on each tick.
    /// </summary>
    private int mTime;


    /// <summary>
    /// Shown beside the confirm button only in the server-stop layout, and hidden in the update
    /// layout.
    /// </summary>
    private UIButton mBtnFacebook;
    /// <summary>  
    /// 模块  
    /// </summary>  
    private LoginModel mLoginModel;

    protected override void Start()
    {

        // Stays hidden until a reply or CheckVersion finds something to show, so a check with
        // nothing to report never shows the panel.
        gameObject.SetActive(false);

        mLbTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLbInfo = UnityHelper.GetLabel(transform, "ScrollView/Label");
        // The info label takes clicks so that links inside the notice text can be opened.
        UIEventListener.Get(mLbInfo.gameObject).onClick = OnClickUrl;

        mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
        mLbConfirm = UnityHelper.GetLabel(mBtnConfirm.transform, "Label");
        mLbConfirm.text = GetLabelText("confirm");
        EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);

        mBtnClose = UnityHelper.GetButton(transform, "background/btnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClose);

        mGoTimer = UnityHelper.GetObject(transform, "Timer");
        mLblTimer = UnityHelper.GetLabel(mGoTimer, "Label");

        mBtnFacebook = UnityHelper.GetButton(transform, "Facebook");
        EventDelegate.Add(mBtnFacebook.onClick, OnClickFacebook);
        UnityHelper.GetLabel(mBtnFacebook, "Label").text = GetLabelText("facebook");

        // The observers are added before any request below is sent, so a reply always has a
        // listener.
        mModel = ModelManager.GetModel<PreNoticeModel>();
        mModel.AddObserver("OpenOMM", OnOpenOMM);
        mModel.AddObserver("OpenFront", OnOpenFront);

        mLoginModel = ModelManager.GetModel<LoginModel>();

        // The order matters: a pending hot-update download comes before everything, then the
        // first-start front message, then the maintenance check; with none of these the panel
        // closes at once.
        if (Config.FileSize > 0)
        {
            CheckVersion();
        }
        else if (Config.IsFirstStart)
        {
            mModel.RequestFront();
        }
        else if (Config.IsCheckPreNotice)
        {
            mModel.RequestOMM();
        }
        else
        {
            OnClose();
        }
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenOMM", OnOpenOMM);
            mModel.RemoveObserver("OpenFront", OnOpenFront);
        }

        base.OnDestroy();
    }

    void OnClickUrl(GameObject go)
    {
        // Asks the label which link, if any, lies under the last touch position; null means the
        // click hit no link.
        string url = mLbInfo.GetUrlAtPosition(UICamera.lastWorldPosition);
        if (url != null && url.IndexOf("http://") > -1)
        {
            Application.OpenURL(url);
        }
    }

    private void UpdateTimer()
    {
        // Runs once per timer tick. With mTime 2, the first tick shows 1 second left; the second
        // reaches 0, asks the server again and stops the timer.
        mTime--;

        if (mTime <= 0)
        {
            mModel.RequestOMM();

            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
        else
        {
            mLblTimer.text = GetLabelText("left_time") + "[00FF00]" + TimeHelper.GetStringAllHour(mTime);
        }

        // Hides the countdown row once it has run out.
        mGoTimer.SetActive(mTime > 0);
    }

    void OnClickFacebook()
    {
        Application.OpenURL("http://community.example/fb/go.php");
    }

    private void OnOpenOMM(object data)
    {
        // Cleared so that a later Start skips the maintenance check and closes at once, unless
        // another flag applies.
        Config.IsCheckPreNotice = false;

        mData = data as ASObject;

        // stop_server and is_update_flag must hold integer text, because int.Parse throws on the
        // empty string the model puts in for missing fields. Both at 0 means there is nothing to
        // announce, so login goes on through LoginModel and the panel closes without being shown.
        if (int.Parse((string)mData["stop_server"]) == 0 && int.Parse((string)mData["is_update_flag"]) == 0)
        {
            mLoginModel.IsCheckNotice = false;
            mLoginModel.NotifyAnObserver("EnterAfterCheckLogin", null);
            OnClose();
            return;
        }

        gameObject.SetActive(true);

        // mStrInfo is rebuilt for every reply. The stop and update branches both append to it, so
        // when both apply the stop text comes first.
        mStrInfo = string.Empty;
        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mLbTitle.text = GetLabelText("stop");
            if ((string)mData["content"] != string.Empty)
            {
                // "[br]" in the server text marks a line break.
                mStrInfo += mData["content"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mStrInfo += "\n" + GetLabelText("updatereward") + "\n" + mData["reward_str"];
            }

            // time_str is read here as a whole number of seconds; an empty or missing value turns
            // the countdown off.
            if (mData["time_str"] != null && !mData["time_str"].Equals(""))
            {
                mTime = int.Parse((string)mData["time_str"]);
            }
            else
            {
                mTime = 0;
            }
            mGoTimer.SetActive(mTime > 0);
            if (mTime > 0)
            {
                mLblTimer.text = GetLabelText("left_time") + "[00FF00]" + TimeHelper.GetStringAllHour(mTime);
                // Removing the handler before adding it keeps a repeated reply from registering
                // UpdateTimer twice, which would count down at double speed.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
                UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1, -1);
            }

            // In the server-stop layout the two buttons sit side by side at x -169 and 169, and
            // confirm becomes a refresh that asks the server again.
            mBtnFacebook.gameObject.SetActive(true);
            mBtnFacebook.transform.localPosition = new Vector3(-169, -222, 0);
            mBtnConfirm.transform.localPosition = new Vector3(169, -222, 0);
            mLbConfirm.text = GetLabelText("refresh");
            // Replaces the "stop" title set above with the server's abstract text.
            mLbTitle.text = mData["abstract"].ToString();
            if (mData["is_show_close"] != null && !mData["is_show_close"].Equals(""))
            {
                // The close button appears only when is_show_close is "1"; any other number hides
                // it, and so does an empty value.
                mBtnClose.gameObject.SetActive(int.Parse((string)mData["is_show_close"]) == 1);
            }
            else
            {
                mBtnClose.gameObject.SetActive(false);
            }
        }

        mUpdateUrl = (string)mData["is_update_url"];

        // The update layout applies only when the URL is non-empty and is_update_flag is 1. It
        // replaces the title, confirm text and button layout that the stop branch set.
        if (mUpdateUrl != string.Empty && int.Parse((string)mData["is_update_flag"]) == 1)
        {
            mLbTitle.text = GetLabelText("version");
            mLbConfirm.text = GetLabelText("update");
            mStrInfo += mData["abstract"].ToString().Replace("[br]", "\n");
            if ((string)mData["area"] != string.Empty)
            {
                mStrInfo += "\n" + mData["area"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mStrInfo += "\n" + mData["time_str"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["content"] != string.Empty)
            {
                mStrInfo += "\n" + mData["content"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mStrInfo += "\n" + mData["reward_str"].ToString().Replace("[br]", "\n");
            }
            mGoTimer.SetActive((string)mData["time_str"] != string.Empty);
            // When is_force_update_flag is 1 the close button is hidden, so updating is the only
            // way on; this field must also parse as an integer.
            mBtnClose.gameObject.SetActive(int.Parse((string)mData["is_force_update_flag"]) != 1);

            mBtnFacebook.gameObject.SetActive(false);
            mBtnConfirm.transform.localPosition = new Vector3(0, -222, 0);
        }

        mLbInfo.text = mStrInfo;
    }

    private void OnOpenFront(object data)
    {

        // Parses and lays out the reply as OnOpenOMM does, with three differences: LoginModel is
        // not notified, the close button is always shown in the stop layout, and confirm keeps its
        // "confirm" text.
        mData = data as ASObject;

        // When both flags are 0 the panel just closes; OnClose also clears Config.IsFirstStart.
        if (int.Parse((string)mData["stop_server"]) == 0 && int.Parse((string)mData["is_update_flag"]) == 0)
        {
            OnClose();
            return;
        }

        gameObject.SetActive(true);

        mStrInfo = string.Empty;
        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mLbTitle.text = GetLabelText("stop");
            if ((string)mData["content"] != string.Empty)
            {
                mStrInfo += mData["content"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mStrInfo += "\n" + GetLabelText("updatereward") + "\n" + mData["reward_str"];
            }

            mTime = 0;
            mGoTimer.SetActive(mTime > 0);
            if (mTime > 0)
            {
                mLblTimer.text = GetLabelText("left_time") + "[00FF00]" + TimeHelper.GetStringAllHour(mTime);
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
                UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1, -1);
            }

            mBtnFacebook.gameObject.SetActive(true);
            mBtnFacebook.transform.localPosition = new Vector3(-169, -222, 0);
            mBtnConfirm.transform.localPosition = new Vector3(169, -222, 0);
            mLbConfirm.text = GetLabelText("confirm");
            mLbTitle.text = mData["abstract"].ToString();
            mBtnClose.gameObject.SetActive(true);
        }

        mUpdateUrl = (string)mData["is_update_url"];
        if (mUpdateUrl != string.Empty && int.Parse((string)mData["is_update_flag"]) == 1)
        {
            mLbTitle.text = GetLabelText("version");
            mLbConfirm.text = GetLabelText("update");
            mStrInfo += mData["abstract"].ToString().Replace("[br]", "\n");
            if ((string)mData["area"] != string.Empty)
            {
                mStrInfo += "\n" + mData["area"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["time_str"] != string.Empty)
            {
                mStrInfo += "\n" + mData["time_str"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["content"] != string.Empty)
            {
                mStrInfo += "\n" + mData["content"].ToString().Replace("[br]", "\n");
            }
            if ((string)mData["reward_str"] != string.Empty)
            {
                mStrInfo += "\n" + mData["reward_str"].ToString().Replace("[br]", "\n");
            }
            mGoTimer.SetActive((string)mData["time_str"] != string.Empty);
            mBtnClose.gameObject.SetActive(int.Parse((string)mData["is_force_update_flag"]) != 1);

            mBtnFacebook.gameObject.SetActive(false);
            mBtnConfirm.transform.localPosition = new Vector3(0, -222, 0);
        }

        mLbInfo.text = mStrInfo;
    }

    private void CheckVersion()
    {
        gameObject.SetActive(true);
        mLbTitle.text = "Version update";
        // FileSize is in bytes and is shown in kilobytes to two decimals: 1536 bytes gives
        // "1.50KB".
        mLbInfo.text = "Updates to " + Config.HotVersion + '\n' + "File size:" + ((float)Config.FileSize / 1024).ToString("0.00") + "KB";
    }

    private void OnConfirm()
    {
        // Checked in the same order as Start. While the front message is shown, IsFirstStart is
        // still true, so confirm only closes it. mData is read only on the maintenance path, where
        // OnOpenOMM has already set it.
        if (Config.FileSize > 0)
        {
            // The panel is removed before "DownLoad" is sent to the model's observers.
            OnClose();
            mModel.NotifyAnObserver("DownLoad", null);
        }
        else if (Config.IsFirstStart)
        {
            OnClose();
        }
        else if (int.Parse((string)mData["stop_server"]) == 1)
        {
            // Stops the countdown before asking again, so the next reply starts a fresh timer.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            mModel.RequestOMM();
        }
        else if (mUpdateUrl != string.Empty)
        {
            // The panel stays open after the link opens.
            Application.OpenURL(mUpdateUrl);
        }
        else
        {
            mModel.RequestOMM();
        }
    }

    protected override void OnClose()
    {
        if (Config.IsFirstStart)
        {
            Config.IsFirstStart = false;
        }

        // Removing the handler here stops UpdateTimer from ticking, and from requesting again,
        // once the panel is gone.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);

        PopupManager.RemovePopup(gameObject, true);

        Config.IsShowPreNotice = false;
    }
    /// <summary>
    /// Looks up localized text by key and falls back to the key itself when the lookup is null or
    /// empty, so a missing "refresh" entry shows "refresh".
    /// </summary>
    private string GetLabelText(string key)
    {
        string label = XmlModel.GetLanguage(key);
        if (label != null && label != string.Empty)
        {
            return label;
        }
        else
        {
            return key;
        }
    }
}
