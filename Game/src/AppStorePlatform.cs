/*
 * Implements IPlatform as a GameObject component that survives scene loads and whose private
 * callback methods take comma-separated result strings. U3DSDKInit sets the target and starts the
 * native SDK once. The init callback fills the device fields that login and tracking later send.
 * The pay callback stores the receipt, and DoAppStorePay posts it with the user id and a hashed
 * ticket to the game server. A network error offers a retry of the same receipt, which is cleared
 * only after any other reply.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppStorePlatform : MonoBehaviour, IPlatform
{
    private static string NAME = "AppStorePlatform";

	private TypeEventHandler mHandler;
	public TypeEventHandler Handler { set { mHandler = value; } }
    /// <summary>
    /// Guards U3DSDKInit so repeated calls run setup once.
    /// </summary>
    private bool isInit = false;
    
    /// <summary>
    /// Filled by U3D_initCallBack; they stay empty until a successful init result arrives, and
    /// login and tracking send whatever they hold.
    /// </summary>
    private string udid = string.Empty;
    private string appid = string.Empty;
    private string versionid = string.Empty;
    private string apptype = string.Empty;
    private string devicetype = string.Empty;
    private string deviceversion = string.Empty;
    private string mac = string.Empty;
    /// <summary>
    /// Empty means no purchase is waiting for the server.
    /// </summary>
    private string receipt = string.Empty;

    public static AppStorePlatform Create()
    {
        GameObject go = new GameObject();
        go.name = NAME;
        GameObject.DontDestroyOnLoad(go);
        return go.AddComponent<AppStorePlatform>();
    }
    private void Start()
    {
        // Renames the object again, so a component added elsewhere still carries NAME.
        this.name = NAME;
    }

    private void U3D_initCallBack(string data)
    {
        // Needs nine fields: status, message, then udid, appid, version, app type, device type,
        // device version and mac. Fewer fields throw IndexOutOfRangeException, and a non-numeric
        // status throws FormatException.
        string[] param=data.Split(',');
        if (int.Parse(param[0])==1)
        {
            udid = param[2];
            appid = param[3];
            versionid = param[4];
            apptype = param[5];
            devicetype = param[6];
            deviceversion = param[7];
            mac = param[8];
            Logger.Log("U3D_initCallBack---" + param[1]);
        }
        else
        {
            Logger.Log("U3D_initCallBack 初始化回调异常！");
        }
    }
    private void U3D_payCallBack(string data)
    {
        Alert.Show("U3D_payCallBack---data:" + data);
        // Status 1 is success with the receipt in field 2, 0 failure, -1 already bought, -2
        // cancelled; any other status is only logged.
        string[] param = data.Split(',');
        if (int.Parse(param[0]) == 1)
        {//充值成功
            // A successful purchase is stored and posted only while a handler is set.
            if(mHandler!=null&&mHandler!=null)
            {
              receipt = param[2];
              DoAppStorePay();
            }
        }
        else if (int.Parse(param[0]) == 0)
        {//充值失败
            Alert.Show("充值失败！");
        }
        else if (int.Parse(param[0]) == -1)
        {//已充值过该商品
            Alert.Show("您已购买过该商品，请联系客服人员！");
        }
        else if (int.Parse(param[0]) == -2)
        {//充值取消
            Alert.Show("您已取消充值！");
        }
        else
        {
            Logger.Log("充值取消或失败！");
        }
    }

    public void DoAppStorePay()
    {
        if(receipt!=string.Empty)
        {
            IDictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("userid", GlobalModel.GetUser().id.ToString());
            dic.Add("receipt", receipt);
            dic.Add("ticket", MD5.Sum(GlobalModel.GetUser().id + "YOUR_APPSTORE_SECRET_KEY"));

            string url = "http://" + Config.Host + "/api/appstore/pay.php";
            // Posts with timeout 10000 and passes the reply to PayCallback.
            HttpHelper.CreatePostHttpResponse(url, dic, PayCallback, 10000);
        }
        else
        {
            Alert.Show("充值异常，请联系客服人员！");
        }
    }
    
    private void PayCallback(object data)
    {
        string message = data.ToString();
        // The reply "error" keeps the receipt, and the alert's ReDoPayHandler can post it again.
        if (message == "error")
        {
            Alert.Show("充值时网络异常，请确保您的网络通畅再重试一次！", "AppStore", 1, null, ReDoPayHandler);
        }
        else
        {
            string[] result = message.Split('#');
            if (result[0] == "ok")
            {
                Alert.Show(message);
            }
            else
            {
                Alert.Show(message);
            }
            // Cleared whatever the first '#' field says, so a later DoAppStorePay shows the error
            // alert.
            receipt = string.Empty;
        }
    }
    private void ReDoPayHandler(int detail)
    {
        // Only alert result 1 re-posts.
        if (detail == 1)
        {
            DoAppStorePay();
        }
    }



	public void U3DSDKInit()
    {
        if (!isInit)
        {
            isInit = true;
            Config.Target = PlatformTarget.AppStore;
            AppStoreDll.initSDK();
        }
    }

    public void U3DSDKLogin(string loginType = "")
    {
        // If init has not succeeded, these fields go out as empty strings.
        ASObject obj = new ASObject();
        obj["platform_id"] = Config.Platform;

        obj["udid"] = udid;
        obj["appid"] = appid;
        obj["versionid"] = versionid;
        obj["apptype"] = apptype;
        obj["devicetype"] = devicetype;
        obj["deviceversion"] = deviceversion;
        obj["mac"] = mac;
        obj["channel_id"] = Config.Channel;

        if (mHandler != null)
        {
            mHandler.Invoke("Sdk_Login", obj);
        }
    }

    public void U3DSDKPay(double paramPrice, int paramServerCode, int roleId, string parameter = "")
    {
    }

    public void U3DSDKToolBar(string type = "")
    {
    }

    public void U3DSDKCenter(string type = "")
    {
    }

    public void U3DSDKLogout()
    {
    }

    public void U3DSDKExit()
    {
    }

	public void U3DSDKExtraFuntion(string arg = "") 
	{
	}

    public void U3DTracking(int type = 0) 
    {
        // Only type 0 sends; sign hashes the app id, udid and a fixed key.
        if (type == 0)
        {
            IDictionary<string, string> dic;
            dic = new Dictionary<string, string>();
            dic.Add("appid", Config.AppID);
            dic.Add("udid", udid);
            dic.Add("sign", MD5.Sum(Config.AppID + udid + "YOUR_TRACKING_SIGN_KEY"));
            dic.Add("channel_id", Config.Channel);
            dic.Add("deviceType", devicetype);
            dic.Add("server_id", "0");

            string url = "http://act.tracking.example/ios_http.php";
            HttpHelper.CreatePostHttpResponse(url, dic, TrackCallback, 2000);
        }
    }

    private void TrackCallback(object data)
    {
        Logger.Log("追踪统计！");
    }

	public void U3DAppUpdate(int updateType = 0, string versionId = "", string updateUrl = "", int isUpdate = 0, string downloadUrl = "")
	{
	}
}
