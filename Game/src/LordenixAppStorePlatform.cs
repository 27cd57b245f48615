/*
 * Connects the game to an App Store SDK from a GameObject that survives scene loads. The U3DSDK*
 * methods call the native wrapper, and results come back to the U3D_*CallBack methods as
 * comma-separated strings whose field 0 is a status code, with 1 meaning success. The login event
 * carries the device details saved by the init callback, so init must finish before login. A
 * successful purchase stores the receipt and its ids and posts them to the game server; the
 * server's reply may raise an activity update through the shared handler, and then the receipt is
 * cleared.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Policy;
using System.Security.Cryptography;
using LitJson;

public class LordenixAppStorePlatform : MonoBehaviour,IPlatform
{
	private TypeEventHandler mHandler;
	public TypeEventHandler Handler { set { mHandler = value; } }
	private bool isInit = false;
	
	private string udid = string.Empty;
	private string appid = string.Empty;
	private string versionid = string.Empty; //ReleaseVersion
	private string apptype = string.Empty;
	private string devicetype = string.Empty;
	private string deviceversion = string.Empty;
	private string mac = string.Empty;

	private string channelName = string.Empty;
	private string chanelType = string.Empty;
	private string receipt = string.Empty;

	private int mGameid = 1001;
	private string mRuneId = string.Empty;
	private string mActiveId = string.Empty;
	
	/// <summary>
	/// Ids from a successful purchase callback. They are kept until PayCallback sees the server
	/// confirm the payment, and then reset to "0".
	/// </summary>
	private string mTempActiveId = string.Empty;
	private string mTempRunespagId = string.Empty;

	private static string NAME = "LordenixAppStorePlatform";
	public static LordenixAppStorePlatform Create()
	{
		GameObject manager = new GameObject();
		manager.name = NAME;
		DontDestroyOnLoad (manager);
		return manager.AddComponent<LordenixAppStorePlatform>();
	}
	void Start()
    {
		this.name = NAME ;		
    }
	void U3D_initCallBack(string data)
	{
		// Expects at least nine fields: the status, a message that is logged, then udid, app id,
		// version, app type, device type, device version and MAC in fields 2 to 8. Fewer fields
		// throw when indexed.
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{	
			udid = strArray[2];
			appid = strArray[3];
			versionid = strArray[4];
			apptype = strArray[5];
			devicetype = strArray[6];
			deviceversion = strArray[7];
			mac = strArray[8];
			
			Logger.Log("U3D_initCallBack---" + strArray[1]);
		}
		else
		{
			Logger.Log ("U3D_initCallBack 初始化回调异常！");
		}
	}
	void U3D_loginCallBack(string data)
	{
		// Field 2 is the session id, field 3 is 1 for a tourist account, and field 4 is the
		// account name. For example, "1,msg,S9,1,acc" sends session S9 and sets IsTourist to true.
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

			int isTourist = int.Parse(strArray[3]);

			Config.IsTourist = isTourist == 1 ? true : false;
			Config.UserAccount = strArray[4];
			
			if(mHandler != null)
			{
				mHandler(PlatformEventType.SDK_LOGIN,asObject);
			}
			Logger.Log("U3D_loginCallBack------token" + strArray[4]);
		}
		else
		{
			Alert.Show ("登录异常！");		
		}
		
	}
	void U3D_logoutCallBack(string data)
	{
		string[] strArray = data.Split(',');
		if(int.Parse(strArray[0]) == 1)
		{
			if(mHandler != null)
			{
				mHandler(PlatformEventType.SDK_LOGOUT, "注销成功");
			}
		}
		else
		{
			Logger.Log ("U3D_logoutCallBack 注销回调异常！");
		}	
	}
	void U3D_payCallBack(string data)
	{

		Alert.Show ("U3D_payCallBack---data:" + data);
		string[] strArray = data.Split(',');
		// Status 1 goes on to server verification only when a handler is set. Codes 0, -1 and -2
		// each show their own alert, and any other code is only logged. Fields 2, 3 and 4 hold the
		// receipt, the activity id and the rune page id.
		if(int.Parse(strArray[0]) == 1)
		{
			if(mHandler != null)
			{
				if(mHandler != null)
				{
                    receipt = strArray[2];
                    mTempActiveId = strArray[3];
                    mTempRunespagId = strArray[4];
                    DoAppStorePay();
				}
			}
		}else if(int.Parse(strArray[0]) == 0)
		{
			Alert.Show ("充值失败！");
		}
        else if (int.Parse(strArray[0]) == -1)
        {
            Alert.Show("您已购买过该商品，请联系客服人员！");
        }
        else if (int.Parse(strArray[0]) == -2)
        {
            Alert.Show("您已取消充值！");
        }
		else
		{
			Logger.Log ("充值取消或失败！");
		}
	}

    void U3D_extraCallBack(string data)
    {
        string[] strArray = data.Split(',');
        if(int.Parse(strArray[0]) == 1)
        {
		// Code 3001 in field 2 marks a binding result: fields 3 and 4 update the tourist flag and
		// the account, and SDK_BINGDING is raised before the SDK_EXTRA event that every successful
		// extra callback raises.
		if (int.Parse(strArray[2]) == 3001) {
			int isTourist = int.Parse(strArray [3]);
			Config.IsTourist = isTourist == 1 ? true : false;
			Config.UserAccount = strArray [4];
			if (mHandler != null) {
				mHandler (PlatformEventType.SDK_BINGDING, data);
			}
			
		}
	
            if (mHandler != null)
            {
                mHandler(PlatformEventType.SDK_EXTRA, data);
            }
        }
        else
        {
            Logger.Log("U3D_bindingCallBack 下載完成回调异常！");
        }
    }


    public void DoAppStorePay()
    {
        if (receipt != string.Empty)
        {
            IDictionary<string, string> param = new Dictionary<string, string>();

            param.Add("userid", GlobalModel.GetUser().id.ToString());
            param.Add("receipt", receipt);
            // The ticket is the MD5 of the user id text joined with a fixed suffix.
            param.Add("ticket", MD5.Sum(GlobalModel.GetUser().id + "<APPSTORE_TICKET_SALT>"));

            string url = "http://" + Config.Host + "/api/appstore/pay.php";

            HttpHelper.CreatePostHttpResponse(url, param, new EventHandler(PayCallback), 10000);
        }
        else
        {
            Alert.Show("充值异常，请联系客服人员！");
        }
    }
    void PayCallback(object data)
    {
        string jsonData = data.ToString();

        // The literal "error" means the request failed. The receipt is kept, so a retry from the
        // alert sends the same receipt again.
        if (jsonData == "error")
        {
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
            return;
        }
        else
        {
            // The reply is split on '#': field 1 is the status and field 2 the message shown to
            // the player. For example, "x#1#Done" counts as paid and shows Done. The activity
            // update fires only when either temp id parses above 0, and both ids are then reset to
            // "0" so a later purchase does not reuse them.
            string[] datas = jsonData.Split('#');
            if (int.Parse(datas[1]) == 1)
            {
                if (int.Parse(mTempRunespagId) > 0 || int.Parse(mTempActiveId) > 0)
                {
                    ASObject paramObj = new ASObject();
                    paramObj["activeId"] = mTempActiveId;
                    paramObj["runespagId"] = mTempRunespagId;
                    mHandler(PlatformEventType.UPDATE_ACTIVICE, paramObj);
                }
                mTempRunespagId = "0";
                mTempActiveId = "0";
            }
            ActionResult.ShowMsg(datas[2]);
        }

        receipt = string.Empty;
    }
    private void ReDoPayHandler(int detail)
    {
        if (detail == 1)
        {
            DoAppStorePay();
        }
    }
    IEnumerator screen(float quality, string extra)
    {
        string filename = Application.persistentDataPath + "/Screen.jpg";

        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        Rect mRect = new Rect(0, 0, Screen.width, Screen.height);
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);

        // Waiting for the end of the frame lets ReadPixels copy the finished frame. The encoder is
        // then polled once per frame until it is done, and only after that is the file written and
        // the native extra call made.
        yield return new WaitForEndOfFrame();

        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
    
        JPGEncoder encoder = new JPGEncoder(mTexture.GetPixels(), mTexture.width, mTexture.height, quality);
        encoder.doEncoding();

        while (!encoder.isDone)
        {
            yield return null;
        }

        File.WriteAllBytes(filename, encoder.GetBytes());
		Debug.Log("traceType999990 -> "+extra);
        LordenixAppStoreDll.sdkExtra(extra);
    }

	public void U3DSDKInit()
	{		
		// Runs once; later calls do nothing. The config target and game id 1001 are set before the
		// native SDK is started.
		if(!isInit)
		{
			isInit = true;
			Config.Target = PlatformTarget.LordenixAppStore;
			Config.GameId = mGameid;			
			LordenixAppStoreDll.initSDK();
		}
	}

	public void U3DSDKLogin(string loginType = "")
	{
		LordenixAppStoreDll.showLoginView();
	}
	
	/// <summary>
	/// 注销
	/// </summary>
	public void U3DSDKLogout()
	{
		LordenixAppStoreDll.logout();
	}
	
	public void U3DSDKToolBar(string type = "")
	{
		LordenixAppStoreDll.toolbar(type);
	}

    public void U3DSDKCenter(string type = "")
    {
		LordenixAppStoreDll.center(type);
    }
	
	public void U3DSDKPay(double paramPrice,int paramServerCode,int roleId ,string parameter = "")
	{
		// parameter has the form "pid,runeId,activeId". Empty rune or activity ids become "0", and
		// fewer than three fields throw. The full string, not the parsed parts, goes to the native
		// pay call.
		string[] array = parameter.Split (',');
		string paramPid = array [0];
		mRuneId = (array [1] == string.Empty ? "0" : array [1]);
		mActiveId = (array [2] == string.Empty ? "0" : array [2]);

        LordenixAppStoreDll.sdkPay(parameter);

	}

	public void U3DSDKExtraFuntion(string arg = "")
	{
		string[] array = arg.Split('|');
		// The text before the first '|' must be an integer or Parse throws. Only 3001 is forwarded
		// to the native SDK; 99999 is logged and the other listed codes do nothing.
		int i_type = int.Parse(array[0]);
		string s_type;
		switch (i_type)
		{
			case 1001:
				break;
			case 1002:
				break;
			case 1003:
				break;
			case 2001:
				break;
			case 2002:
				break;
			case 2003:
				break;
			case 3001:
				s_type = i_type.ToString();
                LordenixAppStoreDll.sdkExtra(s_type);
                break;
			case 99999:
				Logger.Log("分享");
				break;
			
		}
		
		
	}
	
	public void U3DSDKExit()
	{
	}

	public void U3DTracking(int type = 0)
	{
	}
	
	void TrackCallback(object data)
	{
		Logger.Log("追踪统计！");
	}
	
	public void U3DAppUpdate(int updateType = 0 ,string versionId = "",string updateUrl = "",int isUpdate = 0,string downloadUrl = "")
	{
	}
}
