/*
 * Holds a server reply's status and the player's resource totals, along with the client-side
 * handling of that reply. Check treats a reply as successful only when result equals OK. On
 * failure it opens a dedicated alert for a few recognized underscore-separated codes, or else
 * passes the code to ShowMsg. ShowMsg shows whatever text PrintMsg builds from the code through
 * XmlModel language entries.
 */
using System;
using ProtoBuf;
using System.Text;

[ProtoContract]
public class ActionResult
{
    /** 0=>可能错过奖励数据 1=> 正常增加资源 */

    public const int NO = 0;
    public const int OK = 1;
    
    
    /** status:0=> 不能做该操作,1=> 可以做该操作 */
    
    [ProtoMember(1)]
    public int status;
    /** result:0=>科技升级失败,1=>科技升级成功 */
    [ProtoMember(2)]
    public int result;
    
    [ProtoMember(3)]
    public string msg;
    
    /** 用户剩余宝石数 */
    
    [ProtoMember(4)]
    public int gold;
    /** 用户剩余银币数 */
    [ProtoMember(5)]
    public int silver;
    /** 用户剩余兵符数 */
    [ProtoMember(6)]
    public int orders;
    
    [ProtoMember(7)]
    public int exp;
    
    /** 经验上限 */
    
    [ProtoMember(8)]
    public int max_exp;
    
    /** 用户当前等级 */
    
    [ProtoMember(9)]
    public int level;
        
    [ProtoMember(10)]
    public int cold_time;

    public static bool Check(ASObject response, bool showSuccess = false, bool showError = true)
    {
        ActionResult ar = response["data"] as ActionResult;
        return Check(ar,showSuccess,showError);
    }

    public static bool Check(ActionResult result, bool showSuccess = false, bool showError = true)
    {
        if (result.result == OK)
        {
            if(showSuccess)
            {
					ShowMsg(result.msg);
            }
			return true;
        }
        else
        {
			if(showError)
			{
				// A null code still goes through ShowMsg, where PrintMsg turns it into an empty
				// string.
				if (result.msg == null)
				{
					ShowMsg(result.msg);
					return false;
				}
				string[] parts = result.msg.Split('_');
				// Only codes of three or more '_' parts can reach the special alerts, so a bare
				// "100_8" falls through to ShowMsg.
				if (parts.Length >= 3)
				{
					// For "100_8_…" a two-button alert appears; choosing option 1 closes the
					// resource popup and opens the Pay module.
					if (parts[0] == "100" && parts[1] == "8")
					{
			            Alert.Show(XmlModel.GetLanguage("not_enough_gold"), XmlModel.GetLanguage("com_tips"), 2,null,delegate(int select)
			            {
			                if(select==1)
			                {
			                    BigMapResourceUsePopup.Hide();
			                    ModuleManager.Show("Pay", false);
	                            
			                }
	                	});
					}
					else if (parts[0] == "100" && parts[1] == "12" && parts[2] == "2")
					{
			            Alert.Show(XmlModel.GetLanguage("not_enough_silver"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int select)
			            {
			                if (select == 1)
			                {
			                    BigMapResourceUsePopup.Show(OpenType.Gold,null,55);

			                }
			            });
					}
					else if (parts[0] == "4" && parts[1] == "19")
					{
						// The "4_19" language entry is a format string whose {0} receives the
						// third part. Choosing option 1 shows Home and then opens the Town window
						// after a 0.7 delay.
						string message = XmlModel.GetLanguage(parts[0] + "_" + parts[1]);

						Alert alert = Alert.Show(String.Format(message, parts[2]), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int detail)
						{
							if (detail == 1)
							{
								ModuleManager.Show("Home", false);

								UpdateManager.GetInstance().DelayCall(delegate
								{
									Window.Show("Town");

								}, 0.7f);
							}
						});
						alert.LabelYes = XmlModel.GetLanguage("com_quchengbao");
					
					}
					else
					{
						ShowMsg(result.msg);
					}
				}
				else
				{
					ShowMsg(result.msg);
				}
			}
        }
        // Every non-OK result returns false, whether an alert, a message or nothing was shown.
        return false;
    }

    public static void ShowMsg(string msg)
    {
        LabelAlert.Show(PrintMsg(msg));
    }

    /** 获得服务器返回的消息 */
	
	public static string PrintMsg(string code)
	{
		if (code == null)
		{
			return string.Empty;
		}
		// With three or more parts, the first two form the language key and the rest become format
		// arguments. Shorter codes are used whole as the key, and with no entry the raw code is
		// returned.
		string[] keys = code.Split('_');
	    if (keys.Length >= 3)
	    {
	        string msg = XmlModel.GetLanguage(keys[0] + "_" + keys[1]);
	        if (msg == null)
	        {
	            return code;
	        }
	        if (keys[0] == "100")
	        {
	            // For "100_10_x", "100_11_x" and "100_12_x", x is looked up as an XmlEquip and its
	            // item_name fills the message. If no such entry exists, the generic path below
	            // runs.
	            if (keys[1] == "10" || keys[1] == "11" || keys[1] == "12")
	            {
	                XmlEquip xml = XmlModel.Get<XmlEquip>(keys[2]);
	                if (xml != null)
	                {
	                    return String.Format(msg, xml.item_name);
	                }
	            }
	        }
	        // Parts from the third onward are rejoined with '_' and then split on '#'. So
	        // "5_3_a#b" gives key "5_3" with {0}="a" and {1}="b", while "5_3_a_b" gives the single
	        // argument "a_b".
	        StringBuilder sb = new StringBuilder();
	        for (int i = 2; i < keys.Length; i++)
	        {

	            if (i == 2)
	            {
	                sb.Append(keys[i]);
	            }
	            else
	            {
	                sb.Append('_').Append(keys[i]);
	            }
	        }
	        return String.Format(msg, sb.ToString().Split('#'));

	    }
	    else
	    {
	        string msg = XmlModel.GetLanguage(code);
	        if (msg == null)
	        {
	            return code;
	        }
	        return msg;
	        
	    }
    }
}
