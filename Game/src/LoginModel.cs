/*
 * Logs a player in to a chosen game server and then enters the game. A channel (server) is picked
 * from a downloaded XML list, a login message goes over the socket, and the reply leads either to
 * character creation or to an enter message; each stage is reported to observers by event name.
 * Login can also start from a platform SDK callback, which sends the same login message with
 * SDK-supplied fields. The steps share state through fields: the current channel copy, the last
 * logged-in account, the server-returned parameters in mParameter, and the mIsEnter flag, which
 * makes a successful login go straight on into DoEnter.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginModel : Model
{
	private SocketManager mSocketManager;
	private PlatformManager mPlatformManager;
	
	/// <summary>
	/// Credentials of the last successful login; DoEnter treats an empty username as not logged in.
	/// </summary>
	private AccountValue mLoginAccount;
	private ChannelValue mChannelValue;
	/// <summary>
	/// Set from every login response, failed ones included; DoCreate and DoRawEnter take their ids
	/// and signature from it.
	/// </summary>
	private UdidValue mParameter;
	/// <summary>
	/// Channel name at the time of the last successful login; DoEnter logs in again when it differs
	/// from the current channel.
	/// </summary>
	private string mLoginChannel = null;
	
	/// <summary>
	/// When true, a successful login continues into DoEnter; it is cleared on login failure and on
	/// every enter response.
	/// </summary>
	private bool mIsEnter = false;
	/// <summary>
	/// Blocks a second DoLogin until a login response clears it; the SDK login path neither checks
	/// nor sets it.
	/// </summary>
	private bool mIsRequest = false;
    private bool mIsCheckNotice = true;

    /// <summary>
    /// Recent-channel history filled by callers; DoSaveChannel shifts these into the numbered
    /// PlayerPrefs slots.
    /// </summary>
    private ChannelValue mLastChannel1;
    private ChannelValue mLastChannel2;
    private ChannelValue mLastChannel3;

    private ListCollection mChannelCollection;

	public LoginModel()
	{
        mSocketManager = SocketManager.GetInstance();
        mLoginAccount = new AccountValue();
        mChannelValue = new ChannelValue();

        // Each response type is registered under a number pair, and the callback below with the
        // same pair handles it.
        mSocketManager.RegisterProtocol(99, 1, typeof(LoginValue));
        mSocketManager.RegisterProtocol(1, 1, typeof(ActionResult));
        mSocketManager.RegisterProtocol(1, 2, typeof(EnterValue));

        mSocketManager.RegisterCallback(99, 1, LoginCallback, true);
        mSocketManager.RegisterCallback(1, 1, CreateCallback, true);
        mSocketManager.RegisterCallback(1, 2, EnterCallback, true);

        mPlatformManager = PlatformManager.GetInstance();
        // Destroy clears this callback again, so platform events stop reaching a destroyed model.
        mPlatformManager.Callback = OnPlatformCallback;       
        mPlatformManager.Initialize();
    }

    public bool isEnter
	{
		get { return mIsEnter; }
	}

    public void DoLogin(AccountValue account)
    {
        if (mIsRequest) return;
        mIsRequest = true;

        ASObject obj = new ASObject();
        obj["userName"] = account.username;
        obj["passWord"] = account.password;
        obj["domin_name"] = mChannelValue.host;
        obj["platform_id"] = Config.Platform;
        obj["lang"] = Config.Language;

        // A changed hot value turns IsCheckHot off before the new value is stored. For example,
        // stored 3 and channel 4 gives IsCheckHot false and HotVersion 4; equal values leave the
        // flag as it was.
        if (Config.HotVersion != mChannelValue.hot)
        {
            Config.IsCheckHot = false;
        }
        Config.HotVersion = mChannelValue.hot;
        
        // The socket connects to the selected channel's host and port before the login message is
        // queued.
        mSocketManager.Start(mChannelValue.host, mChannelValue.port);
        mSocketManager.PushMessage(99, 1, obj);
    }

    private void LoginCallback(ASObject response, ASObject request)
    {
        // mParameter is replaced before the result is checked, so a failed login also overwrites
        // it.
        LoginValue value = response["data"] as LoginValue;
        mParameter = value.info;
        mIsRequest = false;
        // Success needs both a result of 1 and an info type of "ok".
        if (value.actionResult.result == 1 && value.info.type == "ok")
        {
            // When the request carried no credentials, as after an SDK login with an empty
            // account, fixed placeholder values fill them in so the stored username is not empty
            // and DoEnter can proceed.
            if (!request.ContainsKey("userName") || (request["userName"].ToString() == String.Empty)) request["userName"] = "username";
            if (!request.ContainsKey("passWord") || (request["passWord"].ToString() == String.Empty)) request["passWord"] = "123456";

            // Tying the login to the channel name lets DoEnter notice a channel switch and log in
            // again.
            mLoginChannel = mChannelValue.name;
            mLoginAccount.username = request["userName"] as string;
            mLoginAccount.password = request["passWord"] as string;

            NotifyAnObserver("LoginSucceed", mLoginAccount);
            // This resumes an enter started by DoEnter or by an SDK login.
            if (mIsEnter) DoEnter();
        }
        else
        {
            //如果是违规账号，则直接退出平台
            if (value.actionResult.msg.Equals("99_15") || value.actionResult.msg.Equals("99_33") ||
                  value.actionResult.msg.Equals("99_34") || value.actionResult.msg.Equals("99_35") || 
                  value.actionResult.msg.Equals("99_38") || value.actionResult.msg.Equals("99_41") || 
                  value.actionResult.msg.Equals("99_48"))
            {
                // For the listed codes, the platform logout happens only on two platform targets;
                // every other target just reports the failure.
                if (Config.Target == PlatformTarget.LordenixAppStore || Config.Target == PlatformTarget.LordenixGoogle)
                {
                    PlatformManager.GetInstance().Logout();
                }       
            }

            // Clearing the flag stops a later successful login from entering on its own.
            mIsEnter = false;
            NotifyAnObserver("LoginFailed", value.actionResult.msg);
        }
    }

    /// <summary>
    /// Falls through the checks in order. With no account it fails; if the channel changed it logs
    /// in first and comes back here from LoginCallback; after that, the server status picks the
    /// guide (1), a direct enter (2) or a failure.
    /// </summary>
    public void DoEnter()
    {
        if (mLoginAccount.username == string.Empty)
        {
            NotifyAnObserver("EnterFailed", XmlModel.GetLanguage("com_qingdenglu"));
        }
        else if (mLoginChannel == null || mLoginChannel != mChannelValue.name)
        {
            // The flag is set before DoLogin so that LoginCallback calls DoEnter again, and the
            // second pass reaches the status checks because mLoginChannel now matches. If a login
            // is already pending, DoLogin returns, but that login's callback still sees the flag.
            mIsEnter = true;
            DoLogin(mLoginAccount);
        }
        else if (mParameter.status == 1)
        {
            // Status 1 sends observers to the guide with IsCreate false; DoCreate is the step that
            // sets it to true.
            Config.IsCreate = false;
            NotifyAnObserver("GotoGuide", null);
            
        }
        else if (mParameter.status == 2)
        {
            DoRawEnter();
        }
        else
        {
            NotifyAnObserver("EnterFailed", XmlModel.GetLanguage("com_dengluyichang"));
        }
    }

    /// <summary>
    /// Builds the creation message from the last login's parameters plus the chosen nickname, sex
    /// and avatar, so a login response must have set mParameter first.
    /// </summary>
    public void DoCreate(string nickname, int sex, int avatarID)
    {
        ASObject obj = new ASObject();
        obj["p_name"] = mParameter.p_name;
        obj["p_uid"] = mParameter.p_uid;
        obj["userName"] = nickname;
        obj["user_id"] = mParameter.user_id;
        obj["server_id"] = mParameter.server_id;
        obj["sex_id"] = sex;
        obj["avatarID"] = avatarID;
        obj["sign"] = mParameter.check_key;
        obj["domin_name"] = mChannelValue.host;
        obj["lang"] = Config.Language;

        mSocketManager.PushMessage(1, 1, obj);
    }

    private void CreateCallback(ASObject response, ASObject request)
    {
        // Only a passing check marks the account as created, and the enter message follows at
        // once.
        if (ActionResult.Check(response, false, true))
        {
            Config.IsCreate = true;
            NotifyAnObserver("CreateSucceed", null);
            DoRawEnter();
        }
    }

    public void DoRawEnter()
    {
        // Returns without sending anything until some login response has set the parameters.
        if (mParameter == null) return;

        ASObject obj = new ASObject();
        obj["p_uid"] = mParameter.p_uid;
        obj["p_name"] = mParameter.p_name;
        obj["user_id"] = mParameter.user_id;
        obj["server_id"] = mParameter.server_id;
        obj["sign"] = mParameter.check_key;
        obj["domin_name"] = mChannelValue.host;
        obj["lang"] = Config.Language;

        mSocketManager.PushMessage(1, 2, obj);
    }

    private void EnterCallback(ASObject response, ASObject request)
    {
        // The flag is cleared on both outcomes, so the next login does not enter automatically.
        EnterValue value = response["data"] as EnterValue;
        if (value.actionResult.result == 1)
        {
            mIsEnter = false;
            // The user is initialised before IsLogined and EnterSucceed, so observers of that
            // event see the player data.
            ModelManager.GetModel<GlobalModel>().InitUser(value.playerVO);
            Config.IsLogined = true;
            NotifyAnObserver("EnterSucceed", null);

            if (Config.Target == PlatformTarget.LordenixGoogle)
            {
                PlatformManager.GetInstance().ExtraFunction("RecordPhoneData");
            }
        }
        else
        {
            mIsEnter = false;
            NotifyAnObserver("EnterFailed", value.actionResult.msg);
        }
    }

    /// <summary>
    /// Dispatches platform events by their type string; unknown types are ignored.
    /// </summary>
    private void OnPlatformCallback(string type, object data)
    {
        if (type == "Sdk_Login")
        {
            ASObject obj = data as ASObject;
            if (obj != null)
            {
                // An SDK login always continues into enter. The SDK object keeps its own fields
                // and gets the account, host and language added or overwritten.
                mIsEnter = true;
                
                obj["userName"] = mLoginAccount.username;
                obj["passWord"] = mLoginAccount.password;
                obj["domin_name"] = mChannelValue.host;
                obj["lang"] = Config.Language;

                // Same hot-version handling as DoLogin.
                if (Config.HotVersion != mChannelValue.hot)
                {
                    Config.IsCheckHot = false;
                }
                Config.HotVersion = mChannelValue.hot;

                mSocketManager.Start(mChannelValue.host, mChannelValue.port);
                mSocketManager.PushMessage(99, 1, obj);
            }
        }
        else if (type == "Sdk_Logout")
        {
            GameManager.GetInstance().RetrunLogin();
        }
        else if (type == "Sdk_Pay")
        {
          
        }
        else if (type == "update_active")
        {
            ASObject obj = data as ASObject;
            string runespag_id = obj["runespagId"] as string;
            string active_id = obj["activeId"] as string;
            
            ShopModel shopModel = ModelManager.GetModel<ShopModel>();

            // A rune-page purchase takes precedence over an activity purchase for the alert; only
            // the activity case notifies ActivityModel.
            if (!string.IsNullOrEmpty(runespag_id) && int.Parse(runespag_id) > 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("shop_pay_goumaifuwenchenggong"), null, 1.5f, 888);
            }
            else if (!string.IsNullOrEmpty(active_id) && int.Parse(active_id) > 0)
            {
                LabelAlert.Show(XmlModel.GetLanguage("shop_pay_goumailibaochenggong"), null, 1.5f, 888);
                ActivityModel actModel = ModelManager.GetModel<ActivityModel>();
                actModel.NotifyAnObserver("BuySpecialActivitySuccess", null);
            }

            // This runs separately from the alert above. It updates the first package whose
            // active_id matches; for example, "12" bumps buyNum on the first entry with active_id
            // 12 and then stops.
            if (shopModel.listPresultPackageListValue != null && !string.IsNullOrEmpty(active_id) && int.Parse(active_id)>0)
            {
                for (int i = 0; i < shopModel.listPresultPackageListValue.Count; i++)
                {
                    if (shopModel.listPresultPackageListValue[i].listvo != null && shopModel.listPresultPackageListValue[i].listvo.active_id == int.Parse(active_id))
                    {
                        shopModel.listPresultPackageListValue[i].listvo.buyNum++;
                        shopModel.NotifyAnObserver("show_package_info", shopModel.listPresultPackageListValue[i]);
                        shopModel = null;
                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Linear search returning the first channel with that name, or null when there is no list or
    /// no match.
    /// </summary>
    private ChannelValue GetChannelByName(string name)
    {
        if (mChannelCollection == null) return null;
        for (int i = 0; i < mChannelCollection.Count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            if (value.name == name) return value;
        }
        return null;
    }

    /// <summary>
    /// Marks every channel with a matching name as selected and all others as unselected.
    /// UpdateItem is called only for entries whose flag actually changes.
    /// </summary>
    private void UpdateSelectChannel(string name)
    {
        if (mChannelCollection == null) return;
        for (int i = 0; i < mChannelCollection.Count; i++)
        {
            ChannelValue value = mChannelCollection[i] as ChannelValue;
            bool flag = value.name == name;
            if (value.isSelected != flag)
            {
                value.isSelected = flag;
                mChannelCollection.UpdateItem(value);
            }
        }
    }

    /// <summary>
    /// Expects either "error" or colon-separated text. For example, "ok:abc" raises RegisterSucceed
    /// with "abc"; any other first part raises RegisterFailed with the third part.
    /// </summary>
    private void RegisterCallback(object arg)
    {
        string text = arg.ToString();
        if (text == "error")
        {
            NotifyAnObserver("RegisterFailed", XmlModel.GetLanguage("login_zhuceshibai"));
            return;
        }
        Logger.Log("注册返回: " + text);

        string[] parts = text.Split(':');
        if (parts[0] == "ok")
        {
            NotifyAnObserver("RegisterSucceed", parts[1]);
        }
        else
        {
            NotifyAnObserver("RegisterFailed", parts[2]);
        }
    }

    public ListCollection channelCollection
    {
        get { return mChannelCollection; }
    }

    public ChannelValue ChannelValue
    {
        get { return mChannelValue; }
    }

    public ChannelValue LastChannel1
    {
        get { return mLastChannel1; }
        set { mLastChannel1 = value; }
    }

    public ChannelValue LastChannel2
    {
        get { return mLastChannel2; }
        set { mLastChannel2 = value; }
    }

    public ChannelValue LastChannel3
    {
        get { return mLastChannel3; }
        set { mLastChannel3 = value; }
    }

    public UdidValue Parameter
    {
        get { return mParameter; }
    }

    /// <summary>
    /// The text is not parsed; only whether it is null matters. PlayerPrefs.GetInt returns 0 for a
    /// missing key, so Tracking(0) runs once, and the stored 1 skips it afterwards.
    /// </summary>
    public void ParseConfigXml(string text)
    {
        if (text == null) return;
        int isTrack = PlayerPrefs.GetInt("isTrack");
        if (isTrack == 0)
        {
            PlayerPrefs.SetInt("isTrack", 1);
            mPlatformManager.Tracking(0);
        }
    }

    /// <summary>
    /// Each call replaces the channel list with a fresh one built from the XML.
    /// </summary>
    public void ParseChannelXml(string text)
    {
        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
        XmlTextReader reader = new XmlTextReader(stream);
        // With no resolver, the reader does not fetch external DTDs or entities.
        reader.XmlResolver = null;
        mChannelCollection = new ListCollection();
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == "dataset")
                {
                    // Flag attributes are true only when they equal "1"; numeric settings change
                    // only when their attribute is present.
                    Config.AssetPath = reader.GetAttribute("datapath");
                    Config.IsShowVip = reader.GetAttribute("vip") == "1";
                    Config.IsLog = reader.GetAttribute("log") == "1";
                    Config.IsPay = reader.GetAttribute("pay") == "1";
                    string timeout = reader.GetAttribute("timeout");
                    string home = reader.GetAttribute("home");
                    string map = reader.GetAttribute("map");
                    if (timeout != null) Config.Timeout = int.Parse(timeout);
                    if (home != null) Config.BackTimeout = int.Parse(home);
                    if (map != null) Config.MapUpdate = int.Parse(map);

                    string renet = reader.GetAttribute("renet");
                    if (renet != null) Config.RenetCount = int.Parse(renet);

                    string loading = reader.GetAttribute("loading");
                    if (loading != null) Config.RenetTips = int.Parse(loading);
                }
                else if (reader.Name == "data")
                {
                    // Every numeric attribute goes through int.Parse, so a missing or non-numeric
                    // value throws out of the whole parse.
                    ChannelValue value = new ChannelValue();
                    value.id = int.Parse(reader.GetAttribute("id"));
                    value.name = reader.GetAttribute("name");
                    value.host = reader.GetAttribute("host");
                    value.port = int.Parse(reader.GetAttribute("port"));
                    value.flag = int.Parse(reader.GetAttribute("flag"));
                    value.state = int.Parse(reader.GetAttribute("state"));
                    value.hour = int.Parse(reader.GetAttribute("hour"));
                    value.hot = int.Parse(reader.GetAttribute("hot"));
                    value.isSelected = false;

                    mChannelCollection.Add(value);
                }
            }
        }

        // The channel already held by name, for example one restored earlier, is kept if it is
        // still listed; otherwise the first entry is used.
        ChannelValue selectedValue = null;
        if (mChannelValue.name != string.Empty)
        {
            selectedValue = GetChannelByName(mChannelValue.name);
        }
        if (selectedValue == null) selectedValue = mChannelCollection[0] as ChannelValue;
        if (selectedValue != null)
        {
            SetChannel(selectedValue, true);
            UpdateSelectChannel(selectedValue.name);
        }
        // Observers get LoadComplete only after a channel has been selected.
        NotifyAnObserver("LoadComplete", null);
    }

    public void SetAccount(AccountValue value)
    {
        mLoginAccount.username = value.username;
        mLoginAccount.password = value.password;
    }

    /// <summary>
    /// Copies every field except id into the existing mChannelValue instead of replacing it, so
    /// references to that object stay current.
    /// </summary>
    public void SetChannel(ChannelValue value, bool notify)
    {
        Config.Host = value.host;

        mChannelValue.name = value.name;
        mChannelValue.host = value.host;
        mChannelValue.port = value.port;
        mChannelValue.flag = value.flag;
        mChannelValue.state = value.state;
        mChannelValue.hour = value.hour;
        mChannelValue.hot = value.hot;

        UpdateSelectChannel(value.name);

        if (notify)
			NotifyAnObserver("SetChannel", value);
    }

    /// <summary>
    /// Shifts the history when the previous channel differs from the current one. With last1 A,
    /// last2 B and current C, slot 3 gets B, slot 2 gets A and slot 1 gets C; if last1 is C, only
    /// slot 1 and the language are written. Names are URL-escaped before storing.
    /// </summary>
    public void DoSaveChannel()
    {
        ChannelValue cur = mChannelValue;
        ChannelValue last1 = mLastChannel1;
        ChannelValue last2 = mLastChannel2;

        if (last1.name != string.Empty && last1.name != cur.name)
        {
            if (last2.name != string.Empty && last2.name != cur.name)
            {
                PlayerPrefs.SetString("channelName3", WWW.EscapeURL(last2.name));
                PlayerPrefs.SetString("channelHost3", last2.host);
                PlayerPrefs.SetInt("channelPort3", last2.port);
                PlayerPrefs.SetInt("channelFlag3", last2.flag);
                PlayerPrefs.SetInt("channelState3", last2.state);
                PlayerPrefs.SetInt("channelHour3", last2.hour);
                PlayerPrefs.SetInt("channelHot3", last2.hot);
            }
            PlayerPrefs.SetString("channelName2", WWW.EscapeURL(last1.name));
            PlayerPrefs.SetString("channelHost2", last1.host);
            PlayerPrefs.SetInt("channelPort2", last1.port);
            PlayerPrefs.SetInt("channelFlag2", last1.flag);
            PlayerPrefs.SetInt("channelState2", last1.state);
            PlayerPrefs.SetInt("channelHour2", last1.hour);
            PlayerPrefs.SetInt("channelHot2", last1.hot);
        }

        PlayerPrefs.SetString("channelName", WWW.EscapeURL(cur.name));
        PlayerPrefs.SetString("channelHost", cur.host);
        PlayerPrefs.SetInt("channelPort", cur.port);
        PlayerPrefs.SetInt("channelFlag", cur.flag);
        PlayerPrefs.SetInt("channelState", cur.state);
        PlayerPrefs.SetInt("channelHour", cur.hour);
        PlayerPrefs.SetInt("channelHot", cur.hot);
        PlayerPrefs.SetString("Language", Config.Language);
        PlayerPrefs.Save();
    }

	/// <summary>
	/// The result arrives later through OnPlatformCallback as an "Sdk_Login" event.
	/// </summary>
	public void DoPlatformLogin(string type = "")
	{
		mPlatformManager.Login(type);
	}

    public void DoChangeName(string nickname)
    {
        ASObject obj = new ASObject();
        obj["nickname"] = nickname;
        mSocketManager.PushMessage(1, 10, obj);
    }
	
	#region http请求服务器
    /// <summary>
    /// Posts to a fixed development endpoint with the password repeated as its confirmation; the
    /// reply goes to RegisterCallback.
    /// </summary>
    public void DoTestRegister(string username, string password)
    {
        IDictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("username", username);
        dic.Add("password", password);
        dic.Add("repassword", password);
        string url = "https://develop.game.example/api/dev/register.php";
        HttpHelper.CreatePostHttpResponse(url, dic, RegisterCallback, 10000);
    }

    public void DoRegister(string username, string password)
    {
        IDictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("username", username);
        dic.Add("password", password);
        // The token is an MD5 sum of the username joined with a fixed suffix.
        dic.Add("token", MD5.Sum(username + "REGISTER_SALT_PLACEHOLDER"));
        // The host comes from the currently selected channel.
        string url = "https://" + mChannelValue.host + "/api/appstore/register.php ";
        HttpHelper.CreatePostHttpResponse(url, dic, RegisterCallback, 10000);
    }
	#endregion

    /// <summary>
    /// Starts true; this model only stores it for callers.
    /// </summary>
    public bool IsCheckNotice
    {
        get { return mIsCheckNotice; }
        set { mIsCheckNotice = value; }
    }
	
	public override void Destroy()
	{
		mPlatformManager.Callback = null;
		
		base.Destroy();
	}
}
