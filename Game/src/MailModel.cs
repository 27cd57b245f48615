using UnityEngine;
using System.Collections.Generic;

public class MailModel : Model {
	
	private SocketManager mSocketManager;
	/// <summary>
	/// Holds the id sent by the latest ResquetTagRead. GetTagCallBack reports this stored value
	/// rather than anything read from the reply, so it always reflects the most recent call.
	/// </summary>
	private int tagReadId;
	
	public bool isOtherOpen;//是否邮箱之外打开
	public string strName;
	public static int isMap = 0;
	public static int openType;
	
	/// <summary>
	/// Each message needs a result type, used to decode the reply's "data" field, and a callback.
	/// The pairs are registered here so that a reply to any request sent later finds its handler.
	/// </summary>
	public MailModel()
	{
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_GET_VIEW, typeof(ResultEmailVaule));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_GET_VIEW, GetViewInfoCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_TAG, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_TAG, GetTagCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_WRITE_MAIL, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_WRITE_MAIL, GetWriteMailCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_EMAIL, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_EMAIL, GetDeleteCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_ALL_HASREAD, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_ALL_HASREAD, GetDeleteHasReadCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_REVIEW_EMAIL, typeof(ResultEmailVaule));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_REVIEW_EMAIL, GetReviewCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_HAS_REWARD, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_HAS_REWARD, GetHasCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_FAMAIL, typeof(ActionResult));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_FAMAIL, GetFamilyEmailCallBack);
		
		mSocketManager.RegisterProtocol((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_EMAIL_SHOW_DETAILED_BATTLE, typeof(ResultEmailShowContentValue));
		mSocketManager.RegisterCallback((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_EMAIL_SHOW_DETAILED_BATTLE, GetEmailShowBattleContentCallback);
	}
	
	/// <summary>
	/// Mail grouped by type, one EmailTypeData per group in the order of the view reply. It stays
	/// null until the first view reply, and ResquetGetMailList and ResquetTagRead treat null as not
	/// loaded. ResquetTagRead indexes it as 0, 1 and 2 by mail type.
	/// </summary>
	public List<EmailTypeData> AllEmailCache;
	
	//Battle	战报(战报UI共用)
	public string battleKey;
	public EmailData curValue;
	public bool isFirstOpenBattle = true;
	public bool isFirstOpenFriend = true;
	
	public static string userID = string.Empty;
    
    /// <summary>
    /// Rebuilds AllEmailCache from scratch on each view reply. For each group it copies type and
    /// num, then keeps only mail whose sender is not in GlobalModel's BlackMemberList.
    /// </summary>
    void GetViewInfoCallBack(ASObject response, ASObject request)
    {
		ResultEmailVaule value = response["data"] as ResultEmailVaule;
		if (ActionResult.Check (value.actionResult)) {
			GlobalModel mGlobal = ModelManager.GetModel<GlobalModel>();
			AllEmailCache = new List<EmailTypeData>();
			for(int i=0;i<value.allEmailData.Length;i++)
			{
				EmailTypeData data = new EmailTypeData();
				List<EmailValue> values = new List<EmailValue>();
				data.type = value.allEmailData[i].type;
				data.num = value.allEmailData[i].num;
				
				// A group with a null or empty emailValue array still gets an entry, with an empty
				// list.
				if(value.allEmailData[i].emailValue!=null&&value.allEmailData[i].emailValue.Length>0)
				{
				for(int j=0;j< value.allEmailData[i].emailValue.Length;j++)
				{
					bool isBlack = false;
					if(mGlobal.BlackMemberList!=null)
					{
						foreach(UserBlackValue vuleBlack in mGlobal.BlackMemberList)
						{
							if(value.allEmailData[i].emailValue[j].from_id == vuleBlack.user_id)
							{
								isBlack = true;
								
								// num is lowered for a blocked mail only when its unread field is
								// 0, the state the head renderer draws with the "unread" sprite.
								// Example: num 3 with two blocked mails, one having unread 0,
								// becomes 2.
								if(value.allEmailData[i].emailValue[j].unread==0)
								{
									data.num--;
								}
								
								// One match is enough, so the scan of the black list stops for
								// this mail.
								break;
							}
						}
					}
					if(!isBlack)
					{
					values.Add( value.allEmailData[i].emailValue[j]);
					}
				}
				}
				
				data.emailValue = values;
				AllEmailCache.Add(data);
			}
			NotifyAnObserver("Update_mail",AllEmailCache);
		}
    }
	
	void GetTagCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			// Observers get the stored tagReadId, not data from the reply.
			NotifyAnObserver("TagHasRead",tagReadId);
		}
    }
	
	void GetWriteMailCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			// Fires for every successful send, invites included, before the invite check below.
			NotifyAnObserver("Send_new_mail",null);
			// The request's own content is inspected after success. A six-field '|' string
			// starting with 36000075 is the shape DoSendFamilyInvite builds, and only that case
			// shows the short label alert.
			string strCon = request["content"].ToString();
			string[] strConArr = strCon.Split('|');
			if(strConArr.Length==6&&strConArr[0]=="36000075")
			{
				LabelAlert.Show(XmlModel.GetLanguage("mail_yaoqingchenggong"),null,1.5f,888);
			}
		}
    }
	
	void GetDeleteCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			NotifyAnObserver("DeleteEmail",null);
		}
    }
	
	void GetDeleteHasReadCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			// The original request is passed on so observers can read which type and is_all value
			// were deleted.
			NotifyAnObserver("DeleteAllEmail",request);
		}
    }
	
	void GetReviewCallBack(ASObject response, ASObject request)
    {
		ResultEmailVaule value = response["data"] as ResultEmailVaule;
		if (ActionResult.Check (value.actionResult)) {
			// Only the first group's emailValue is forwarded, and the reply is not merged into
			// AllEmailCache.
			NotifyAnObserver("ReviewEmail",value.allEmailData[0].emailValue);
		}
    }
	
	void GetHasCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			// Passes the request (type, id, is_all) on, because the reply carries only a result
			// code.
			NotifyAnObserver("GetFuJian",request);
		}
    }
	
	void GetFamilyEmailCallBack(ASObject response, ASObject request)
    {
		ActionResult value = response["data"] as ActionResult;
		if (ActionResult.Check (value)) {
			// Success only shows an alert; no observer is notified.
			Alert.Show(XmlModel.GetLanguage("family_mailSuccess"));
		}
    }
	
	/// <summary>
	/// Requests the view only while AllEmailCache is null. Once it is filled, the cached groups go
	/// to observers at once under the same "Update_mail" event the reply uses, so listeners handle
	/// both paths alike.
	/// </summary>
	public void ResquetGetMailList()
	{
		if(AllEmailCache==null)
		{
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL,(byte)ModuleEmailProtocal.MSG_SEND_GET_VIEW,null);
		}
		else
		{
			NotifyAnObserver("Update_mail",AllEmailCache);
		}
	}
	
	//设置打开方式
	public void OpenView(bool otherOpen = false,string name="")
	{
		// isOtherOpen is stored before ModuleManager.Show so the mail module can read it. When it
		// is false, nothing here shows the module.
		isOtherOpen = otherOpen;
		if(isOtherOpen)
		{
			ModuleManager.Show("Mail");
		}
		
		strName = name;
	}
	
	/// <summary>
	/// Marks one mail read and lowers the cached count of its group at once, before the server
	/// replies. The count is not restored if the reply fails.
	/// </summary>
	public void ResquetTagRead(int type,int id)
	{
		ASObject request = new ASObject();
		request["type"] = type;
		request["id"] = id;
		
		tagReadId = id;
		
		// Types 0–2 map straight to cache indices 0–2, which relies on the view reply listing the
		// groups in that order. Any other type only sends the request.
		switch(type)//type 0 系统邮件 1 玩家邮件 2 通知邮件
		{
			case 0:
				if(AllEmailCache!=null)
				AllEmailCache[0].num--;
			break;
			case 1:
				if(AllEmailCache!=null)
				AllEmailCache[1].num--;
			break;
			case 2:
				if(AllEmailCache!=null)
				AllEmailCache[2].num--;
			break;
		}
				
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_TAG, request);
	}
	
	/// <summary>
	/// Used for player mail and by DoSendFamilyInvite. The content is kept in the request so
	/// GetWriteMailCallBack can inspect it after the reply.
	/// </summary>
	public void ResquetWrite(string to_user,string title,string content,int is_map)
	{
		ASObject request = new ASObject();
		request["to_user"] = to_user;
		request["title"] = title;
		request["content"] = content;
		request["is_map"] = is_map;
		
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_WRITE_MAIL, request);
	}
	
	public void ResquetDelete(int id,int type)
	{
		ASObject request = new ASObject();
		request["id"] = id;
		request["type"] = type;
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_EMAIL, request);
	}
	
	public void ResquetDeleteHasRead(int type,int isAll = 0)
	{
		ASObject request = new ASObject();
		request["type"] = type;
		request["is_all"] = isAll;//1 删除全部邮件  0 删除已读邮件
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_DELETE_ALL_HASREAD, request);
	}
	
	public void ResquetReviewView()
	{
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_REVIEW_EMAIL, null);
	}
	
	/// <summary>
	/// is_all defaults to 0. GetHasCallBack passes this request, flag included, through to
	/// "GetFuJian" observers.
	/// </summary>
	public void ResquetHasReward(int id,int type,int isAll = 0)
	{
		ASObject request = new ASObject();
		request["type"] = type;
		request["id"] = id;
		request["is_all"] = isAll;
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_HAS_REWARD, request);
	}
	
	public void ResquestGetFamilyEmail(string title,string content)
	{
		ASObject request = new ASObject();
		request["title"] = title;
		request["content"] = content;
		
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_FAMAIL, request);
	}
	
	public void DoEmailShowBattleContent(int tid)// 战斗战报内容 tid模板id
	{
		ASObject request = new ASObject();
		request["tid"] = tid;
		
		mSocketManager.PushMessage((byte)ServerProtocal.MJ_ACTION_EMAIL, (byte)ModuleEmailProtocal.MSG_SEND_EMAIL_SHOW_DETAILED_BATTLE, request);
	}
	
	
	//战斗战报内容返回
	void GetEmailShowBattleContentCallback(ASObject response, ASObject request)
    {
		// The whole reply object, not just a list from it, goes to observers.
		ResultEmailShowContentValue value = response["data"] as ResultEmailShowContentValue;
		if (ActionResult.Check (value.actionResult)) {
			NotifyAnObserver("EMAIL_SHOW_BATTLE_CONTENT_SUCCEED",value);
		}
    }
	
	/// <summary>
	/// 家族邀请
	/// </summary>
	public void DoSendFamilyInvite(string userid)
	{
		// Builds the six-field invite content: template id, nickname, pname, family name, family
		// id and the template's content, joined by '|'. GetWriteMailCallBack and the head
		// renderer's setDesc both recognise this exact shape. The template's title becomes the
		// mail title, and is_map is sent as 1.
		XmlLetter xmlLetter = XmlModel.Get<XmlLetter>(36000075);
		string _content = 36000075 + "|" + GlobalModel.GetUser().nickname
			+ "|" + GlobalModel.GetUser().pname
			+ "|" + GlobalModel.GetUser().family_name
			+ "|" + GlobalModel.GetUser().family_id
			+ "|" + xmlLetter.content;
		
		ResquetWrite(userid, xmlLetter.title, _content, 1);
	}
	
}
