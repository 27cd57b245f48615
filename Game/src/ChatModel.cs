/*
 * Keeps chat state and exchanges chat traffic with the server through SocketManager. The
 * constructor registers five protocol/callback pairs and requests chat history. RecvCallback
 * handles pushed messages. Horn and notice messages have their text rebuilt from language
 * templates and are shown as a notice. Senders on the blacklist are dropped. Other messages go
 * into a per-channel queue capped at MessageHistory, and observers get "RecvSucceed". GetMessages,
 * called by the view on a tab switch, also sets SelectChannel, which RequestSend uses as its
 * default channel. DefaultChannel, DefaultInput and DefaultPosition are set elsewhere and consumed
 * by the chat window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatModel : Model
{
	/// <summary>
	/// When a queue reaches this count, its oldest message is dropped before the new one is added.
	/// </summary>
	public const int MessageHistory = 30;//消息历史记录长度
	public const int TREASUREMAP_CHANNEL = 5;

	/// <summary>
	/// 默认频道，默认是当前频道
	/// </summary>
	public int DefaultChannel { get; set; }

	//默认填充聊天框文字
	public string DefaultInput {get;set;}

	/// <summary>
	/// 当前所选择的聊天频道
	/// </summary>
	private int mSelectChannel = ChatChannelTag.WORLD;
	public int SelectChannel
	{
		get { return mSelectChannel; }
	}

	private string mTargetName;
	/// <summary>
	/// 私信发送对象
	/// </summary>
	public string TargetName
	{
		get { return mTargetName; }
		set { mTargetName = value; }
	}

	private ChatPositionValue mDefaultPosition;
	/// <summary>
	/// 采集定位信息
	/// </summary>
	public ChatPositionValue DefaultPosition
	{
		get { return mDefaultPosition; }
		set { mDefaultPosition = value; }
	}

    /// <summary>
    /// Item type of the latest RequestShow, which ShowCallback reads to pick its feedback; with
    /// overlapping requests it reflects only the last one.
    /// </summary>
    private int mLastType;
    /// <summary>
    /// The world queue also serves ALL, PRIVATE, HORN and NOTICE in GetMsgQueue.
    /// </summary>
    private Queue<ChatValue> mWorldMsgQueue;
    private Queue<ChatValue> mFamilyMsgQueue;
	private Queue<ChatValue> mDynamicMsgQueue;
    private SocketManager mSocketManager;
    private UserValue mUser;
    public ChatModel()
    {
        mSocketManager = SocketManager.GetInstance();
        //请求聊天记录
        mSocketManager.RegisterProtocol(1, 7, typeof(ActionResult));
        //发消息
        mSocketManager.RegisterProtocol(13, 1, typeof(ActionResult));
        //显示装备/物品
        mSocketManager.RegisterProtocol(13, 2, typeof(ActionResult));
        //接受消息
        mSocketManager.RegisterProtocol(110, 1, typeof(ChatValue));
		//自动翻译
		mSocketManager.RegisterProtocol(13, 4, typeof(ActionResult));
        
		// Pairs (1,7) history, (13,1) send, (13,2) show, (13,4) translate and the (110,1) push,
		// whose payload is typed as ChatValue.
		mSocketManager.RegisterCallback(1, 7, BackupCallback, false);
        mSocketManager.RegisterCallback(13, 1, SendCallback, false);
        mSocketManager.RegisterCallback(13, 2, ShowCallback, false);
        mSocketManager.RegisterCallback(110, 1, RecvCallback, false);
		mSocketManager.RegisterCallback(13, 4, MessageTranslateCallback, false);
        mUser = GlobalModel.GetUser();

        mWorldMsgQueue = new Queue<ChatValue>();
		mFamilyMsgQueue = new Queue<ChatValue>();
		mDynamicMsgQueue = new Queue<ChatValue>();
        // BackupCallback has an empty body, so the history reply changes no state here.
        RequestChatBackup();
    }
	


    public void RequestChatBackup()
    {
        mSocketManager.PushMessage(1, 7, null);
    }

    /// <summary>
    /// 请求聊天记录
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void BackupCallback(ASObject response, ASObject request)
    {
    }

	/// <summary>
	/// 聊天-发送聊天信息
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="specilId"></param>
	/// <param name="ischange">显示在哪个频道</param>
    public void RequestSend(string msg, int channel = -1, string specilId = "", int ischange = 1)
    {
		// -1 means the current SelectChannel. ALL, HORN and NOTICE are sent as WORLD, so a message
		// typed while ALL is selected goes out with channelId WORLD.
		int channelId = channel == -1 ? mSelectChannel : channel;

        switch (channelId)
        {
            case ChatChannelTag.ALL:
            case ChatChannelTag.HORN:
            case ChatChannelTag.NOTICE:
				channelId = ChatChannelTag.WORLD;
                break;
            default:
                break;
        }

        ASObject data = new ASObject();
		data["channelId"] = channelId;
        data["playerName"] = mUser.nickname;
        data["msg"] = msg;
        data["specilId"] = specilId;
		data["ischange"] = ischange;
        mSocketManager.PushMessage(13, 1, data);
    }

    /// <summary>
    /// 发送信息
    /// </summary>
    /// <param name="response"></param>
    /// <param name="request"></param>
    private void SendCallback(ASObject response, ASObject request)
    {
        ActionResult.Check(response, false, true);
    }
	
	/// <summary>
	/// 请求展示消息
	/// </summary>
	public void RequestShow(int type,int tid,int channelId=1,string team_key="",int ischange=1)
	{
		ASObject data=new ASObject();
		data ["channel_id"] = channelId;
		// Recorded before sending, so that ShowCallback can tell a treasure map invite from an
		// item show.
		mLastType=type;
		data ["item_type"] = type;
		data ["tid"] = tid;
		data ["key_str"] = team_key;
		data ["ischange"] = ischange;
		mSocketManager.PushMessage(13, 2, data);
	}
	
	/// <summary>
	/// 请求展示消息回调
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void ShowCallback(ASObject response, ASObject request)
	{
        // On success, an ordinary show gets a toast and a treasure map show notifies "Invide"
        // instead.
        bool succeed = ActionResult.Check(response, false, true);
        if(succeed)
        {
            if (mLastType != (int)ChatItemType.TREASUREMAP)
            {
                LabelAlert.Show(XmlModel.GetLanguage("bag_showsuccess"), null, 1.5f, 888);
            }
            else
            {
                NotifyAnObserver("Invide", null);
            }
        }
    }

    private void RecvCallback(ASObject response, ASObject request)
    {
        if (response == null) return;

        ChatValue chatVaue = response["data"] as ChatValue;
        if (chatVaue != null)
        {
            //广播播放是自定义 格式为--type_xxx_xxx_xxx_xxx  
            if (chatVaue.channelId == ChatChannelTag.HORN || chatVaue.channelId == ChatChannelTag.NOTICE)
            {
                //取出关键信息
                if (chatVaue.msg.IndexOf("100_43") > -1)
                {
					string[] msg_infos = chatVaue.msg.Split('_');
					if (msg_infos.Length>= 3)
					{
						//字符串插值
						string template_broadcast = XmlModel.GetLanguage(msg_infos[0] + "_" + msg_infos[1]);
						if (template_broadcast!=null)
						{
							//英雄广播时需要二级替换
							string[] params_ = msg_infos[2].Split('#');
							if (params_.Length == 2)
							{
								XmlHero xhero = XmlModel.Get<XmlHero>(params_[1]);
								if (xhero != null)
									chatVaue.msg = string.Format(template_broadcast, params_[0], ColorConfig.QulityStr[xhero.star] + xhero.name + "[-]");
							}
						}
					}
                }
				//消息垫子中附加的坐标消息
				if (chatVaue.showinfo != null)
				{
					// showinfo is '*'-separated. When the first field is "10", the second is a
					// language key and the third holds '#'-separated args. "60_32" looks up its
					// first arg, and "60_34" its second, as a building name under
					// "bigmap_dajianzhu_"; other keys pass all args unchanged.
					string[] datas =chatVaue.showinfo.Split('*');
					if (datas[0]=="10")
					{
						if(datas[1].Equals("60_32") == true)
						{
							chatVaue.msg = string.Format(XmlModel.GetLanguage(datas[1]),XmlModel.GetLanguage("bigmap_dajianzhu_"+datas[2].Split('#')[0]) ,datas[2].Split('#')[1]);
						}
						else if(datas[1].Equals("60_34") == true)
						{
							chatVaue.msg = string.Format(XmlModel.GetLanguage(datas[1]),datas[2].Split('#')[0],XmlModel.GetLanguage("bigmap_dajianzhu_"+datas[2].Split('#')[1]));
						}
						else
						{
							chatVaue.msg = string.Format(XmlModel.GetLanguage(datas[1]),datas[2].Split('#'));
						}
					}
				}
				
				// Shown before the blacklist check, so horn and notice messages from blacklisted
				// players still pop up.
				NoticeAlert.Show(chatVaue.msg);
                
            }
            if (IsBlackMember(chatVaue.playerId))
            {//过滤黑名单的消息
                return;
            }
            // Items with a null queue (unmapped channel) are not stored, but observers are still
            // notified of them.
            Queue<ChatValue> queue = GetMsgQueue(chatVaue.channelId, chatVaue.ischange);
            if (queue != null)
            {
                if (queue.Count >= MessageHistory)
                {
                    queue.Dequeue();
                }
                queue.Enqueue(chatVaue);
            }
            NotifyAnObserver("RecvSucceed", chatVaue);
        }
    }

    private bool IsBlackMember(int userid)
    {
        UserBlackValue[] blackMemberArr = GlobalModel.GetInstance().BlackMemberList;
        // A null or empty blacklist means no one is filtered; otherwise a linear match on user_id.
        if (blackMemberArr == null || blackMemberArr.Length == 0) return false;
        for (int i = 0; i < blackMemberArr.Length; i++)
        {
            if (blackMemberArr[i].user_id == userid)
            {
                return true;
            }
        }
        return false;
    }


	public void DoMessageTranslate(string msg)
	{
		ASObject data=new ASObject();
		data ["message"] = msg;
		// Asks for translation into the client's configured language; the reply's msg is passed on
		// as "MessageTranslateSucceed".
		data ["target"] = Config.Language;
		mSocketManager.PushMessage(13, 4, data);
	}

	private void MessageTranslateCallback(ASObject response, ASObject request)
	{
		ActionResult result = response["data"] as ActionResult;
		if (ActionResult.Check(result, false, true))
		{			
			NotifyAnObserver("MessageTranslateSucceed", result.msg);
		}
	}

	/// <summary>
	/// 私聊信息
	/// </summary>
	/// <param name="value"></param>
	public void SetPrivateChat(string value)
	{
		mTargetName=value;
		NotifyAnObserver("ShowPrivate",null);
	}

    public Queue<ChatValue> GetMessages(int channelId,int isChange=1)
    {
        // Side effect: the requested channel becomes SelectChannel, even for the dynamic tab,
        // whose channel is FAMILY.
        mSelectChannel = channelId;
        return GetMsgQueue(channelId,isChange);
    }

	private Queue<ChatValue> GetMsgQueue(int channelId,int isChange=1)
	{
		switch(channelId)
		{
		case ChatChannelTag.ALL:
			return mWorldMsgQueue;
		case ChatChannelTag.WORLD:
			return mWorldMsgQueue;
		case ChatChannelTag.FAMILY:
			//军团战报
			if(isChange == 1) return mFamilyMsgQueue;
			else return mDynamicMsgQueue;
		case ChatChannelTag.PRIVATE:
			return mWorldMsgQueue;
		case ChatChannelTag.HORN:
			return mWorldMsgQueue;
		case ChatChannelTag.NOTICE:
			return mWorldMsgQueue;
		// Unknown channels return null; callers either skip storing or render nothing.
		default:
			return null;
		}
	}
}
