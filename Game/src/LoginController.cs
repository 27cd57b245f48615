/*
 * Drives the login screen. Start fetches the shared LoginModel, plays login music, builds the
 * labels, registers model observers and button handlers, restores the account and recent channels
 * from PlayerPrefs, and starts downloading the channel XML. After that the flow is event-driven:
 * model notifications update labels or switch modules, and OnDestroy removes the same observers.
 * The enter button stays disabled until the channel XML parses. OnEnterGame only opens the
 * PreNotice module, and the real login choice is made in OnEnterGameAfterCheckNotice when the
 * model posts "EnterAfterCheckLogin".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 登陆
/// </summary>
public class LoginController : Controller
{
    private UILabel mAccountLabel;
    private UILabel mChannelLabel;
    private UILabel mLbVersion;
    private UISprite mChannelFlag;
    private UIButton mEnterButton;
    /// <summary>
    /// Counts LoadChannel attempts and sets each attempt's timeout to min(count, 2) × 5 seconds.
    /// </summary>
    private int mRecount = 0;
    /// <summary>
    /// Holds the request currently in flight. LoadTimeout sets it to null, and each new attempt
    /// replaces it, which is how a finishing coroutine tells that its own request is stale.
    /// </summary>
    private WWW mLoader;
    private LoginModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();
        AudioManager.GetInstance().PlayMusic("login", true, true);
        // The order matters. InitView must find mAccountLabel before SetDefault writes it.
        // InitEvent registers observers and finds mEnterButton before SetDefault and LoadChannel
        // run, so notifications raised during them can reach this controller.
        InitView();
        InitEvent(); 
        SetDefault();
        StartCoroutine(LoadChannel());

        if (Config.Target == PlatformTarget.LordenixGoogle)
        {
            PlatformManager.GetInstance().ExtraFunction("InitLogin");
        }

        base.Start();
    }  

	protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // Each line here pairs with an AddObserver in InitEvent, so the two lists must be kept
            // in step.
            mModel.RemoveObserver("LoginSucceed",new NotificationObserver (OnLoginSucceed));
            mModel.RemoveObserver("LoginFailed", new NotificationObserver(OnLoginFailed));
            mModel.RemoveObserver("EnterSucceed", new NotificationObserver(OnEnterSucceed));
            mModel.RemoveObserver("EnterFailed", new NotificationObserver(OnEnterFailed));
            mModel.RemoveObserver("CreateCharacter", new NotificationObserver(OnCreateCharacter));
            mModel.RemoveObserver("SetChannel", new NotificationObserver(OnSetChannel));
            mModel.RemoveObserver("GotoGuide", new NotificationObserver(OnGotoGuide));
            mModel.RemoveObserver("EnterAfterCheckLogin", new NotificationObserver(this.OnEnterGameAfterCheckNotice));
        }

        base.OnDestroy();
    }

    private void InitView()
    {
        mAccountLabel = UnityHelper.GetLabel(transform, "Bottom/AccountButton/Label");
        mAccountLabel.text = XmlModel.GetLanguage("login_logintips");
        UnityHelper.GetLabel(transform, "Bottom/AccountButton/Tips").text = XmlModel.GetLanguage("login_change");
        mChannelLabel = UnityHelper.GetLabel(transform, "Bottom/ChannelButton/Label");
        UnityHelper.GetLabel(transform, "Bottom/ChannelButton/Tips").text = XmlModel.GetLanguage("login_select");
        mChannelFlag = UnityHelper.GetSprite(transform, "Bottom/ChannelButton/Sprite");
        mLbVersion = UnityHelper.GetLabel(transform, "lbVersion");
        // For example, Config.Version "1.2" with a stored hotversion of 7 shows "1.2.0007". A
        // missing key reads as 0 and gives "0000". Debug builds append "@" plus the Unity version.
        mLbVersion.text = Config.Version + "." + PlayerPrefs.GetInt("hotversion").ToString("0000") + (Config.IsDebug ? ("@" + Application.unityVersion) : string.Empty);

        UILabel lbLanguage = UnityHelper.GetLabel(transform, "TopRightAnchor/btnLanguage/Label");
        XmlLangue con = XmlModel.Get<XmlLangue>(Config.Language);
        // If no XmlLangue entry exists for the current language, the label keeps its prefab text.
        if (con != null)
        {
            lbLanguage.text = con.name;
        }
        if (Config.IsDebug)
        {
            UIButton btnLog = UnityHelper.GetButton(transform, "TopRightAnchor/btnLog");
            btnLog.gameObject.SetActive(true);
            UILabel lbLog = UnityHelper.GetLabel(transform, "TopRightAnchor/btnLog/Label");
            lbLog.text = Config.IsLog ? "Hide Log" : "Show Log";

            EventDelegate.Add(btnLog.onClick, () => {
                // Before logging is switched off, 22 blank lines are written. Then the flag flips
                // and the button text follows it.
                if (Config.IsLog == true)
                {
                    for (int i = 0; i < 22; i++)
                    {
                        Logger.Log("\n");
                    }
                }
                Config.IsLog = !Config.IsLog;
                lbLog.text = Config.IsLog ? "Hide Log" : "Show Log";
            });
        }
    }

    private void InitEvent()
    {
        mModel.AddObserver("LoginSucceed", new NotificationObserver(OnLoginSucceed));
        mModel.AddObserver("LoginFailed", new NotificationObserver(OnLoginFailed));
        mModel.AddObserver("EnterSucceed", new NotificationObserver(OnEnterSucceed));
        mModel.AddObserver("EnterFailed", new NotificationObserver(OnEnterFailed));
        mModel.AddObserver("CreateCharacter", new NotificationObserver(OnCreateCharacter));
        mModel.AddObserver("SetChannel", new NotificationObserver(OnSetChannel));
        mModel.AddObserver("GotoGuide", new NotificationObserver(OnGotoGuide));
        mModel.AddObserver("EnterAfterCheckLogin", new NotificationObserver(this.OnEnterGameAfterCheckNotice));

        UIButton accountButton = UnityHelper.GetButton(transform, "Bottom/AccountButton");
        UIButton channelButton = UnityHelper.GetButton(transform, "Bottom/ChannelButton");
        mEnterButton = UnityHelper.GetButton(transform, "Bottom/EnterButton");
        UIButton btnDeleteAll = UnityHelper.GetButton(transform, "TopRightAnchor/btnDeleteAll");
        UIButton btnNotice = UnityHelper.GetButton(transform, "TopRightAnchor/btnNotice");
        UIButton btnLanguage = UnityHelper.GetButton(transform, "TopRightAnchor/btnLanguage");
        UIButton btnBack = UnityHelper.GetButton(transform, "btnBack");

        EventDelegate.Add(accountButton.onClick, new EventDelegate.Callback(OnShowAccount));
        EventDelegate.Add(channelButton.onClick, new EventDelegate.Callback(OnShowChannel));
        EventDelegate.Add(mEnterButton.onClick, new EventDelegate.Callback(OnEnterGame));
        EventDelegate.Add(btnDeleteAll.onClick, new EventDelegate.Callback(OnDeleteAll));
        EventDelegate.Add(btnNotice.onClick, new EventDelegate.Callback(OnNotice));
        EventDelegate.Add(btnLanguage.onClick, new EventDelegate.Callback(OnLanguage));
        EventDelegate.Add(btnBack.onClick, new EventDelegate.Callback(OnShowFastLogin));

        // The account button appears only for Native and AppStore, the enter button is hidden for
        // Tencent, and delete-all appears only in debug builds.
        bool isPlatformNative = Config.Target == PlatformTarget.Native || Config.Target == PlatformTarget.AppStore;
        accountButton.gameObject.SetActive(isPlatformNative);
        bool isShowEnterButton = Config.Target != PlatformTarget.Tencent;
        mEnterButton.gameObject.SetActive(isShowEnterButton);
        btnDeleteAll.gameObject.SetActive(Config.IsDebug);

        // LoadChannel enables this only after the channel XML parses successfully. On a load error
        // it stays disabled.
        mEnterButton.isEnabled = false;

    }

    private void SetDefault()
    {
        // Missing keys come back as an empty string or 0. Channel names are stored URL-escaped and
        // unescaped here. Only channel1 is marked selected and made current, with SetChannel(...,
        // false).
        AccountValue account = new AccountValue();
        account.username = PlayerPrefs.GetString("username");
        account.password = PlayerPrefs.GetString("password");

        ChannelValue channel1 = new ChannelValue();
        channel1.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName"));
        channel1.host = PlayerPrefs.GetString("channelHost");
        channel1.port = PlayerPrefs.GetInt("channelPort");
        channel1.flag = PlayerPrefs.GetInt("channelFlag");
        channel1.state = PlayerPrefs.GetInt("channelState");
        channel1.hour = PlayerPrefs.GetInt("channelHour");
        channel1.hot = PlayerPrefs.GetInt("channelHot");
        channel1.isSelected = true;

        ChannelValue channel2 = new ChannelValue();
        channel2.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName2"));
        channel2.host = PlayerPrefs.GetString("channelHost2");
        channel2.port = PlayerPrefs.GetInt("channelPort2");
        channel2.flag = PlayerPrefs.GetInt("channelFlag2");
        channel2.state = PlayerPrefs.GetInt("channelState2");
        channel2.hour = PlayerPrefs.GetInt("channelHour2");
        channel2.hot = PlayerPrefs.GetInt("channelHot2"); 

        ChannelValue channel3 = new ChannelValue();
        channel3.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName3"));
        channel3.host = PlayerPrefs.GetString("channelHost3");
        channel3.port = PlayerPrefs.GetInt("channelPort3");
        channel3.flag = PlayerPrefs.GetInt("channelFlag3");
        channel3.state = PlayerPrefs.GetInt("channelState3");
        channel3.hour = PlayerPrefs.GetInt("channelHour3");
        channel3.hot = PlayerPrefs.GetInt("channelHot3");
        mModel.LastChannel1 = channel1;
        mModel.LastChannel2 = channel2;
        mModel.LastChannel3 = channel3;
        mModel.SetAccount(account);
        mModel.SetChannel(channel1, false);

        // When no username is saved, the label shows the login-tips text.
        // OnEnterGameAfterCheckNotice compares against that exact text to decide whether the user
        // still has to log in.
        mAccountLabel.text = PlayerPrefs.GetString("username", XmlModel.GetLanguage("login_logintips"));

        // The fast-login prompt opens automatically when no username is saved. The two Lordenix
        // targets are excluded here, and OnShowFastLogin would route them to their platform centre
        // anyway.
        if (!PlayerPrefs.HasKey("username") && Config.Target != PlatformTarget.LordenixGoogle && Config.Target != PlatformTarget.LordenixAppStore)
        {
            this.OnShowFastLogin();
        }
    }

    /// <summary>
    /// Shows the connecting indicator, fetches and parses the config XML, disposes the request,
    /// then chains into LoadChannel.
    /// </summary>
    IEnumerator LoadAppConfig()
    {
        ConnectAlert.Show(false, 1f);
        string path = AssetURI.configXmlPath;
        WWW www = new WWW(path);
        yield return www;
        mModel.ParseConfigXml(www.text);
        www.Dispose();
        StartCoroutine(LoadChannel());
    }

    IEnumerator LoadChannel()
    {
        this.mRecount++;
        string path = AssetURI.channelXmlPath;
        Logger.Log("Load Channel XML:" + path);
        // The first attempt gets a 5-second timeout. The second and any later attempts get 10
        // seconds, because the count is capped at 2.
        float delayTime = Mathf.Min(mRecount, 2) * 5f;
        // Calls LoadTimeout after delayTime unless the timer is destroyed first. Every exit path
        // below destroys it.
        UIDelayCall delayCall = UIDelayCall.Begin(gameObject,delayTime,new EventDelegate.Callback(LoadTimeout));
        WWW loader = new WWW(path);
        mLoader = loader;
        yield return loader;
        // If LoadTimeout cleared mLoader or a reload replaced it, this coroutine's result is
        // stale. It only cancels its timer and leaves the newer attempt in charge.
        if (mLoader != loader)
        {
            Destroy(delayCall);
            yield break;
        }
        if (mLoader.error == null)
        {
            this.mModel.ParseChannelXml(mLoader.text);
            mEnterButton.isEnabled = true;
        }
        else
        {
            Logger.Log("Error:" + mLoader.error);
            // On error with no restored host, the player is asked to reconnect. Otherwise the
            // channel restored by SetDefault is re-applied with SetChannel(..., true).
            if (mModel.ChannelValue.host == string.Empty)
            {
                Alert.Show(XmlModel.GetLanguage("login_chonglian"), string.Empty, 1, null, null, null, null, false);
            }
            else
            {
                mModel.SetChannel(mModel.ChannelValue, true);
            }
        }
        // This cleanup runs after both success and error. Stale attempts exit earlier, above.
        Destroy(delayCall);
        mLoader.Dispose();
        ConnectAlert.Hide();
    }

    private void LoadTimeout()
    {
        // Acts only while a request is in flight. Nulling mLoader makes the pending coroutine take
        // its stale branch. Closing the alert calls ReloadChannel, which starts a new attempt with
        // the longer timeout.
        if (mLoader != null)
        {
            ConnectAlert.Hide();
            mLoader.Dispose();
            mLoader = null;
            Alert window = Alert.Show(XmlModel.GetLanguage("login_chaoshi"), string.Empty, 1, null, new CloseEventHandler(ReloadChannel), null, null, false);
            window.LabelYes = XmlModel.GetLanguage("login_jiazai");
        }
    }

    /// <summary>
    /// The detail argument is ignored. The connecting indicator is shown again because LoadTimeout
    /// hid it.
    /// </summary>
    private void ReloadChannel(int detail)
    {
        ConnectAlert.Show(false, 1f);
        StartCoroutine(LoadChannel());
    }

    private void QuitApplication(int detail)
    {
        Application.Quit();
    }    

    private void ShowProtocol()
    {
        ProtocolController.Show(transform);
        // The one-shot "ContinueGame" observer leads to OnContinueGame, which records acceptance
        // for this account and logs in.
        mModel.AddOnceObserver("ContinueGame", new NotificationObserver(OnContinueGame));
    }

    /// <summary>
    /// 显示快速登录面板
    /// </summary>
    private void OnShowFastLogin()
    {
        // The Lordenix targets open their platform's own centre instead of the FastLogin popup.
        if (Config.Target == PlatformTarget.LordenixGoogle)
        {
            PlatformManager.GetInstance().ExtraFunction("center");
        }
        else if (Config.Target == PlatformTarget.LordenixAppStore)
        {
            PlatformManager.GetInstance().Center();
        }
        else
        {
            FastLoginController.Show(transform);
        }
    }   

    /// <summary> 显示账号 </summary>
    private void OnShowAccount()
    {
        AccountController.Show(transform);
    }

    /// <summary> 显示渠道 </summary>
    private void OnShowChannel()
    {
        ChannelController.Show(transform);
    }

    /// <summary> 进入游戏 </summary>
    private void OnEnterGame()
    {
        AudioManager.PlayButtonSound();
        // On first start the click plays only the button sound.
        if (Config.IsFirstStart)
        {
            return;
        }
        Config.IsCheckPreNotice = true;
        ModuleManager.Show("PreNotice", null, false, true);
    }

    /// <summary> 检查公告进入游戏 </summary>
    private void OnEnterGameAfterCheckNotice(object data = null)
    {
        // The model's isEnter flag blocks starting a second entry while one is under way.
        if(mModel.isEnter)
            return;
        if ((Config.Target == PlatformTarget.Native || Config.Target == PlatformTarget.AppStore))
        {
            // The label still shows the tips text, so no account is logged in. Open the account
            // popup instead of entering.
            if (mAccountLabel.text == XmlModel.GetLanguage("login_logintips") ){
                OnShowAccount();
                return;
            }
        }
        if (Config.Target == PlatformTarget.Native)
        {
            mModel.DoEnter();
        }
        else if (Config.Target == PlatformTarget.AppStore)
        {
            // A per-account flag keyed by the label text, which is the username. 0, including a
            // missing key, means the protocol has not been accepted yet. OnContinueGame stores 1.
            int check = PlayerPrefs.GetInt(mAccountLabel.text);
            if (check == 0)
            {
                ShowProtocol();
            }
            else
            {
                mModel.DoPlatformLogin(string.Empty);
            }
        }
        else
        {
            mModel.DoPlatformLogin(string.Empty);
        }
    }

    /// <summary> 前面提示警告确认游戏 </summary>
    private void OnContinueGame(object data)
    {        
        string key = mAccountLabel.text;
        PlayerPrefs.SetInt(key, 1);
        mModel.DoPlatformLogin(string.Empty);
    }

    /// <summary> Android转Unity的QQ登录 </summary>
    private void OnQQEnter()
    {
        // Passes a fixed platform identifier string to the model's platform login.
        mModel.DoPlatformLogin("android_qq");
    }

    /// <summary> Android转Unity的微信登录 </summary>
    private void OnWXEnter()
    {
        mModel.DoPlatformLogin("android_weixin");
    }

    /// <summary> 登录账号成功 </summary>
    private void OnLoginSucceed(object data)
    {
        AccountValue account = data as AccountValue;
        mAccountLabel.text = account.username;
    }

    /// <summary> 登录账号失败 </summary>
    private void OnLoginFailed(object data)
    {
        Alert.Show(ActionResult.PrintMsg(data.ToString()), string.Empty, 1, null, null, null, null, false);        
    }

    /// <summary> 进入游戏成功 </summary>
    private void OnEnterSucceed(object data)
    {
        // The returned ChatModel is discarded, so this call is made only for what GetModel itself
        // does. The channel is saved before the Load module is shown.
        ModelManager.GetModel<ChatModel>();
        this.mModel.DoSaveChannel();
        ModuleManager.Show("Load", false);
    }

    /// <summary> 进入游戏失败 </summary>
    private void OnEnterFailed(object data)
    {
        Alert.Show(ActionResult.PrintMsg(data.ToString()), string.Empty, 1, null, null, null, null, false);
    }

    /// <summary> 创建角色 </summary>
    private void OnCreateCharacter(object data)
    {
        ModuleManager.Show("Create", false);
    }   

    /// <summary> 前往新手引导 </summary>
    private void OnGotoGuide(object data)
    {
        // Goes to character creation unless Config.IsCreate is set, in which case it goes straight
        // to Load.
        if (!Config.IsCreate)
            ModuleManager.Show("Create", false);
        else
            ModuleManager.Show("Load", false);
    }

    /// <summary> 选择的渠道 </summary>
    private void OnSetChannel(object data)
    {
        ChannelValue cha = data as ChannelValue;
        mChannelLabel.text = cha.name;
        // The flag sprite comes from the channel state, so state 2 gives "c_2". MakePixelPerfect
        // sizes it to that sprite, and it is enabled here so that it shows. PreNotice then opens
        // on every channel change.
        mChannelFlag.spriteName = "c_" + cha.state;
        mChannelFlag.MakePixelPerfect();
        mChannelFlag.enabled = true;
        ModuleManager.Show("PreNotice", null, false, true);
    }

    /// <summary> 删除全部缓存 </summary>
    private void OnDeleteAll()
    {
        // Wipes every saved preference, including account, channels, hotversion and protocol
        // flags. It then unloads assets, clears the init and hot-check flags, and shows the Load
        // module.
        PlayerPrefs.DeleteAll();
        AssetManager.UnloadAll(false);
        Config.IsInitGame = false;
        Config.IsCheckHot = false;
        ModuleManager.Show("Load", false);
    }

    /// <summary> 公告 </summary>
    private void OnNotice()
    {
        ModuleManager.Show("PreNotice", null, false, true);
    }

    /// <summary> 语言 </summary>
    private void OnLanguage()
    {
        LanguagePopup.Show();
    }
}
