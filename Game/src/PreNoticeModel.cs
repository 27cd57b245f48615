/*
 * Fetches pre-login notices over HTTP POST and turns each '*'-separated reply into an ASObject
 * keyed by a fixed list of field names. RequestOMM and RequestFront send the same five Config
 * values to two different endpoints. Their callbacks notify "OpenOMM" and "OpenFront", which
 * PreNoticeController observes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 维护公告
/// </summary>
public class PreNoticeModel : Model
{
    /// <summary>  
    /// 构造函数  
    /// </summary>  
    public PreNoticeModel()
    {
    }

    /// <summary>  
    /// 获取数据  
    /// </summary>  
    public void RequestOMM()
    {
        string url = "http://" + Config.Host + "/api/loginmsg/getLoginMessage.php";

        IDictionary<string, string> param = new Dictionary<string, string>();
        param.Add("appid", Config.AppID);
        param.Add("versionid", Config.Version);
        param.Add("platform_id", Config.Platform);
        param.Add("channel_id", Config.Channel);
        param.Add("lang", Config.Language);

        Logger.Log("检查维护: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel + "," + Config.Language);

        // Passes 10000 as the request timeout; the reply goes to OMMCallback.
        HttpHelper.CreatePostHttpResponse(url, param, OMMCallback, 10000);

        // OMMCallback hides this connecting overlay as its first step.
        ConnectAlert.Show(false, 1f);
    }

    private void OMMCallback(object arg)
    {
        ConnectAlert.Hide();

        string result = arg.ToString();

        // A reply containing "error" or "FAIL" anywhere is dropped without notifying anyone, so no
        // observer hears back.
        if (result.IndexOf("error") > -1 || result.IndexOf("FAIL") > -1)
        {
            return;
        }

        Logger.Log("维护返回:" + result);

        // Values are matched to keys by position. "1*0*" splits into "1", "0" and "", so
        // stop_server is "1", is_update_flag is "0" and every later key is empty. Values after the
        // fourteenth key are ignored.
        string[] values = result.Split('*');

        string[] keys = new string[] { "stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id", "abstract", "area", "time_str", "content", "reward_str", "channel_id", "is_update_sdk", "real_download_url", "is_show_close" };

        int len = keys.Length;

        ASObject data = new ASObject();

        for (int i = 0; i < len; i++)
        {
            // Keys with no matching value get an empty string, so every key is always present.
            if (i < values.Length)
            {
                data[keys[i]] = values[i];
            }
            else
            {
                data[keys[i]] = string.Empty;
            }
        }

        NotifyAnObserver("OpenOMM", data);
    }

    /// <summary>  
    /// 获取数据  
    /// </summary>  
    public void RequestFront()
    {
        string url = "http://" + Config.Host + "/api/loginmsg/getFrontMessage.php";

        IDictionary<string, string> param = new Dictionary<string, string>();
        param.Add("appid", Config.AppID);
        param.Add("versionid", Config.Version);
        param.Add("platform_id", Config.Platform);
        param.Add("channel_id", Config.Channel);
        param.Add("lang", Config.Language);

        Logger.Log("检查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);

        // No connecting overlay is shown for this request, and FrontCallback hides none.
        HttpHelper.CreatePostHttpResponse(url, param, FrontCallback, 10000);

    }

    private void FrontCallback(object arg)
    {

        string result = arg.ToString();
        // Only a reply of exactly "error" is dropped here, unlike the broader check in
        // OMMCallback.
        if (result == "error")
        {
            return;
        }

        Logger.Log("更新返回:" + result);

        // Uses the same positional mapping and key order as OMMCallback.
        string[] values = result.Split('*');

        string[] keys = new string[] { "stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id", "abstract", "area", "time_str", "content", "reward_str", "channel_id", "is_update_sdk", "real_download_url", "is_show_close" };

        ASObject data = new ASObject();

        for (int i = 0; i < keys.Length; i++)
        {

            if (values.Length > i)
            {
                data[keys[i]] = values[i];
            }
            else
            {
                data[keys[i]] = string.Empty;
            }
        }

        NotifyAnObserver("OpenFront", data);
    }

}
