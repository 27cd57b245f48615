/*
 * Connects the game to an Android SDK through the current Unity activity, which Start fetches and
 * asks to initialise, so the Java calls made later need Start to have run. Results return to the
 * U3D_*CallBack methods as comma-separated strings with the status first. A purchase takes two
 * server steps. U3DSDKPay stores its arguments, and GetPayKey asks the channel host for an order
 * key; that reply starts the Java payment. The Java pay result is then posted back to the host,
 * and the host's '#'-separated reply can raise an activity update through the shared handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Security.Policy;
using System.Security.Cryptography;
using LitJson;

public class LordenixGooglePlatform : MonoBehaviour,IPlatform
{
	private TypeEventHandler mHandler;
	public TypeEventHandler Handler { set { mHandler = value; } }
	private AndroidJavaObject activity;
	private bool isInit = false;
	
	private string udid = string.Empty;
	private string appid = string.Empty;
	private string versionid = string.Empty; //ReleaseVersion
	private string apptype = string.Empty;
	private string devicetype = string.Empty;
	private string deviceversion = string.Empty;
	private string mac = string.Empty;

	private string mParamPrice = string.Empty;
	private string mParamServerCode = string.Empty;
	private string mParamRoleId = string.Empty;
	private string mParamPid = string.Empty;
	
	/// <summary>
	/// Push token taken from the part after '|' in field 1 of the init or login callback.
	/// DoRecordPhoneData sends it to the server.
	/// </summary>
	private string getuiToken = string.Empty;

	private string mRuneId = string.Empty;
	private string mActiveId = string.Empty;

    /// <summary>
    /// These start at "0" so they parse as numbers. The pay callback fills them, and PayCallback
    /// resets them.
    /// </summary>
    private string mTempActiveId = "0";
    private string mTempRunespagId = "0";

	private static string NAME = "LordenixGooglePlatform";
	public static LordenixGooglePlatform Create()
	{
		GameObject manager = new GameObject();
		manager.name = NAME;
		DontDestroyOnLoad (manager);
		return manager.AddComponent<LordenixGooglePlatform>();
	}
	void Start()
    {
		Logger.Log("启动LordenixGooglePlatform！！！");
		this.name = NAME ;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity =  jc.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("U3DSDKInit");		
    }

	void Update()
	{
		if(Application.platform == RuntimePlatform.Android )
		{
			// On Android the Escape key is the back button; pressing it asks the Java side to
			// exit.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				activity.Call("U3DSDKExit");
			}
		}
	}
	void U3D_initCallBack(string data)
	{
		string[] strArray = data.Split(',');
		Logger.Log("U3D_initCallBack---" + data);
		if(int.Parse(strArray[0]) == 1)
		{	
			udid = strArray[2];
			appid = strArray[3];
			versionid = strArray[4];
			apptype = strArray[5];
			devicetype = strArray[6];
			deviceversion = strArray[7];
			mac = strArray[8];

			// Field 1 may have the form "message|token". Without a '|', the stored token is left
			// unchanged.
			string[] strArray2 = strArray[1].Split('|');
			
			if(strArray2.Length > 1)
			{
				getuiToken = strArray2[1];
			}

			Logger.Log("U3D_initCallBack---" + strArray[1]);
		}
		else
		{
			Logger.Log ("U3D_initCallBack 初始化回调异常！");
		}
	}
	void U3D_loginCallBack(string data)
	{
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{
			ASObject asObject = new ASObject();
			asObject["sessionId"] = strArray[2];
			asObject["platform_id"] = Config.Platform;
			asObject["udid"] = udid;
			asObject["appid"] = appid;
			asObject["versionid"] = versionid;
			asObject["apptype"] = apptype;		
			asObject["devicetype"] = devicetype;		
			asObject["deviceversion"] = deviceversion;		
			asObject["mac"] = mac;	
			asObject["channel_id"] = Config.Channel;

			Debug.Log("platform_id:" + Config.Platform);

			// Unlike the App Store flow, the tourist flag here must be the text "true" or "false";
			// bool.Parse throws on "1".
			Config.IsTourist = bool.Parse(strArray[3]);
			Config.UserAccount = strArray[4];

			string[] strArray2 = strArray[1].Split('|');
			
			if(strArray2.Length > 1)
			{
				getuiToken = strArray2[1];
			}

			if(mHandler != null)
			{
				mHandler(PlatformEventType.SDK_LOGIN,asObject);
			}
			Debug.Log("U3D_loginCallBack---" + strArray[1]);
		}
		else
		{
			Debug.Log ("U3D_loginCallBack 登录回调异常！");
		}
		
	}
	void U3D_payCallBack(string data)
	{
		string[] strArray = data.Split(',');
		LoginModel loginModel = ModelManager.GetModel<LoginModel>();
		if(int.Parse(strArray[0]) == 1)
		{
			Logger.Log("U3D_payCallBack---" + strArray[1]);
			IDictionary<string, string> param = new Dictionary<string, string>();
			
			param.Add("userid", GlobalModel.GetUser().id.ToString());
			// Field 2 is the receipt, field 3 the Google key, field 4 the rune page id and field 5
			// the activity id. The activity id is sent both as active_id and as
			// special_activity_id.
			param.Add("receipt", strArray[2]);
			param.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "<GOOGLE_TICKET_SALT>"));
			param.Add("googlekey", strArray[3]);
			param.Add("runespagid", strArray[4]);
			param.Add("active_id", strArray[5]);
            param.Add("special_activity_id", strArray[5]);

            mTempRunespagId = strArray[4];
            mTempActiveId = strArray[5];

			string url = "http://" + loginModel.ChannelValue.host + "/api/google/androidPayApp.php";
			HttpHelper.CreatePostHttpResponse(url, param, new EventHandler(PayCallback), 10000);
			ConnectAlert.Show(true,1.0f);
		}else
		{
            Logger.Log("U3D_payCallBack 充值回调异常！");
		}
	}
	void PayCallback(object data)
	{
		ConnectAlert.Hide();

		string jsonData = data.ToString();

		{

			// As in the App Store flow, field 1 of the '#'-split reply is the status and field 2
			// the message. For example, "r#1#OK" with rune page "5" raises UPDATE_ACTIVICE with
			// activeId and specialActivityId both set to the stored activity id.
			string[] datas = jsonData.Split('#');
			
			if(int.Parse(datas[1]) == 1)
			{
                if (int.Parse(mTempRunespagId) > 0 || int.Parse(mTempActiveId) > 0)
                {
                    ASObject paramObj = new ASObject();
                    paramObj["activeId"] = mTempActiveId;
                    paramObj["runespagId"] = mTempRunespagId;
                    paramObj["specialActivityId"] = mTempActiveId;
                    mHandler(PlatformEventType.UPDATE_ACTIVICE, paramObj);
                }
                mTempRunespagId = "0";
                mTempActiveId = "0";
			}

			ActionResult.ShowMsg(datas[2]);
		}
		
	}
	void U3D_logoutCallBack(string data)
	{
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{
			if(mHandler != null)
			{
				mHandler(PlatformEventType.SDK_LOGOUT,data);
			}
			Logger.Log("U3D_logoutCallBack---" + strArray[1]);
		}
		else
		{
			Logger.Log ("U3D_logoutCallBack 注销回调异常！");
		}
		
	}

    void U3D_downLoadCompleteCallBack(string data)
    {
        string[] strArray = data.Split(',');
        if (int.Parse(strArray[0]) == 1)
        {
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_DOWNLOADCOMPLETE, data);
            }
            Debug.Log("U3D_downLoadCompleteCallBack---" + strArray[1]);
        }
        else
        {
            Logger.Log("U3D_downLoadCompleteCallBack 下載完成回调异常！");
        }
    }
	void U3D_bindingCallBack(string data)
	{
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{		
			// A successful bind does not carry the new state. Instead this asks the Java side for
			// it, and the answer arrives in U3D_getBindingStateCallBack.
			U3DSDKExtraFuntion("BindingState");
		}
		else
		{
			Logger.Log("U3D_bindingCallBack 下載完成回调异常！");
		}		
	}

	void U3D_getBindingStateCallBack(string data)
	{
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{
			// Field 2 is the tourist flag as "true" or "false", and field 3 is the account name.
			Config.IsTourist = bool.Parse(strArray[2]);
			Config.UserAccount = strArray[3];

			if(mHandler != null)
			{
				mHandler(PlatformEventType.SDK_BINGDING,data);			
			}	
		}
		else
		{
			Logger.Log("U3D_bindingCallBack 下載完成回调异常！");
		}		

	}		
	public void U3DSDKInit()
	{		
		// Only records the target, and only once; the Java SDK was already asked to initialise in
		// Start.
		if(!isInit)
		{
			isInit = true;
			Config.Target = PlatformTarget.LordenixGoogle;
		}
	}

	public void U3DSDKLogin(string loginType = "")
	{
		activity.Call("U3DSDKLogin");
	}
	
	public void U3DSDKPay(double paramPrice,int paramServerCode,int roleId ,string parameter = "")
	{

		// parameter has the form "pid,runeId,activeId". Empty ids become "0", and fewer than three
		// fields throw. Price, server code and role id are kept as text for the Java pay call,
		// which is made once the order key arrives.
		string[] array = parameter.Split (',');
		mParamPrice = paramPrice.ToString();
		mParamServerCode = paramServerCode.ToString ();
		mParamRoleId = roleId.ToString ();
		mParamPid = array [0];

		mRuneId = (array [1] == string.Empty ? "0" : array [1]);
		mActiveId = (array [2] == string.Empty ? "0" : array [2]);

		Logger.Log ("Param:" + mRuneId + "_" + mActiveId);
		GetPayKey();
	}
	
	public void U3DSDKToolBar(string type = "")
	{

	}

    public void U3DSDKCenter(string type = "")
    {

    }
	/// <summary>
	/// 注销
	/// </summary>
	public void U3DSDKLogout()
	{
		activity.Call("U3DSDKLogout");
	}

	public void U3DSDKExit()
	{
		activity.Call("U3DSDKExit");
	}

	public void U3DSDKExtraFuntion(string arg = "")
	{
		string[] value = new string[1]; 
		if(arg == "service")
		{
			UserValue userValue = GlobalModel.GetUser();
			ChannelValue channelValue = ModelManager.GetModel<LoginModel>().ChannelValue;

			// The arg itself is put directly in front of the user id with no separator. For
			// example, user 42 gives "service42,nick,7,3,channelname".
			value[0] = arg + userValue.id + "," + userValue.nickname + "," + userValue.level + "," + channelValue.id + "," + channelValue.name;
			// A string[] converts to object[], so Call takes this array as its argument list and
			// the Java method receives one string.
			activity.Call("U3DSDKExtraFuntion",value);
		}
		else if(arg == "downloadObb")
		{
			value[0] = arg;
			activity.Call("U3DSDKExtraFuntion",value);
		}
		else if(arg == "RecordPhoneData")
		{
			DoRecordPhoneData();
		}
		else if(arg == "center")
		{
			activity.Call("U3DSDKExtraFuntion",arg);
		}
		else if(arg == "BindingState")
		{
			activity.Call("U3DSDKExtraFuntion",arg);
		}
		else if(arg == "Binding")
		{
			activity.Call("U3DSDKExtraFuntion",arg);
		}
		else
		{
			activity.Call("U3DSDKExtraFuntion",arg);
		}
	
	}

	private void DoRecordPhoneData()
    {
		Debug.Log("GeTui:" + getuiToken);

        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        UserValue userValue = GlobalModel.GetUser();

        IDictionary<string, string> param = new Dictionary<string, string>();

        param.Add("key", getuiToken);
        param.Add("serverid", loginModel.Parameter.server_id.ToString());
        param.Add("type", "2");
        param.Add("user_id", loginModel.Parameter.user_id.ToString());
        param.Add("accountid", loginModel.Parameter.p_uid);
        param.Add("order", userValue.orders.ToString());
        // The sign is the MD5 of the push token, then the server id, then a fixed suffix, joined
        // in that order.
        param.Add("sign", MD5.GetMd5String(getuiToken + loginModel.Parameter.server_id + "<PUSH_SIGN_SALT>"));
        param.Add("log_time", TimeHelper.ConvertDateTimeInt(DateTime.Now).ToString());
        param.Add("appid", Config.AppID);
        param.Add("platformid", Config.Platform);

        string url = "http://" + Config.Host + "/api/messagepush/receivePush.php";
        HttpHelper.CreatePostHttpResponse(url, param, new EventHandler(DoRecordPhoneDataCallback), 10000);     
    }

    private void DoRecordPhoneDataCallback(object data)
    {
    }

	public void U3DTracking(int type = 0)
	{
	}
		
	public void U3DAppUpdate(int updateType = 0 , string versionId = "",string updateUrl = "" , int isUpdate = 0 , string downloadUrl = "")
	{
		string[] value = new string[5]; 
		value[0] = updateType.ToString();
		value[1] = versionId;
		value[2] = updateUrl;
		value[3] = isUpdate.ToString();
		value[4] = downloadUrl;
		// Because string[] converts to object[], the five strings reach the Java method as five
		// separate arguments, in the order filled above.
		activity.Call("U3DAppUpdate",value);
	}

	private void GetPayKey()
	{
		LoginModel loginModel = ModelManager.GetModel<LoginModel>();
		
		IDictionary<string, string> param = new Dictionary<string, string>();	
		
		param.Add("userid", GlobalModel.GetUser().id.ToString());
		param.Add("packageName", Config.AppID);
		param.Add("ticket", MD5.GetMd5String(GlobalModel.GetUser().id + "<GOOGLE_TICKET_SALT>"));
		param.Add("pid", this.mParamPid);

		// Asks the channel host for an order key for product mParamPid; GetPayKeyCallback handles
		// the reply.
		string url = "http://" + loginModel.ChannelValue.host + "/api/google/androidPayMd5.php";
		HttpHelper.CreatePostHttpResponse(url, param, new EventHandler(GetPayKeyCallback), 10000);
		ConnectAlert.Show(true,1.0f);
	}
	private void GetPayKeyCallback(object data)
	{
		string jsonData = data.ToString();
		
		string webSiteOrderNo = string.Empty;
		string status = string.Empty;
		
		if (jsonData == "error")
		{
			// A failed request returns here before any JSON is read.
			return;
		}
		
		JsonReader jr = new JsonReader(data as String);
		// Walks the JSON tokens and acts when it reads the "status" property, so "key" must come
		// before "status" to be included. For example, {"key":"K7","status":"1"} with pid P, rune
		// 0 and active 0 calls U3DSDKPay with "P|K7|0|0". Any status other than 1 shows the key
		// value as alert text, and an empty status does nothing.
		while (jr.Read())
		{
			if(jr.Token.ToString() == "PropertyName")
			{
				if (jr.Value.ToString() == "key")
				{
					jr.Read();
					webSiteOrderNo = jr.Value.ToString();
				}else if (jr.Value.ToString() == "status")
				{
					jr.Read();
					status = jr.Value.ToString();
					
					if(!status.Equals(string.Empty))
					{
						if(int.Parse(status) == 1)
						{
							
							activity.Call("U3DSDKPay",mParamPrice,mParamServerCode,mParamRoleId,mParamPid + "|" + webSiteOrderNo + "|" + mRuneId + "|" + mActiveId);

						}else
						{
							LabelAlert.Show(webSiteOrderNo);
						}
					}
				}
			}
		}
		ConnectAlert.Hide();
		
	}

}
