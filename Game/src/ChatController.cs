/*
 * Shows chat messages from ChatModel under three tabs (world, family and dynamic) and sends what
 * the player types back through the model. InitView finds the widgets, subscribes to model
 * notifications and picks the starting tab. OnDestroy removes those subscriptions. A tab change
 * rebuilds the list from the model's queue for that channel, and that call also makes it the
 * model's selected channel. Incoming messages are appended by CreateRender, which keeps at most 30
 * item renderers in a queue and reuses the oldest. Translation replaces a message's msg and
 * translate fields in place; mTranslateData holds the message that is waiting for the server's
 * reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatController : Window
{
    /// <summary>
    /// The first item's local y, and the scroll threshold: items stack downward from 444 by
    /// accumulated height, and once the total passes 444 the panel scrolls up by the excess.
    /// </summary>
    private const int OFFSET = 444;

    private UIToggle mTabWorld;             //世界
    private UIToggle mTabFamily;			//军团
    private UIToggle mTabDynamic;			//战报
    private GameObject mFacePanel;			//表情栏
	private UIButton mBtnFace;				//表情按钮
	private UIGrid mFaces;					//表情
    private Transform mScrollPanel;
    private Vector3 mScrollPosition;
    private Transform mParent;
    private UIInput mInput;
    private UIButton mBtSend;
	private UISprite mSprBg2;

    /// <summary>
    /// Renderers in the order they were created or reused; CreateRender caps the queue at 30 and
    /// recycles from its head.
    /// </summary>
    private Queue<UIChatItemRenderer> mMsgList;
    /// <summary>
    /// Running index stamped onto each rendered message and total height of the items rendered
    /// since the last ClearMsg; both reset there.
    /// </summary>
    private int mIndex;
    private int mHeight;
    private ChatModel mModel;
	private TreasureMapModel mTreaMapModel;
    private GameObject mMsgPrefab;

    /// <summary>
    /// Map position taken from the model when the window opens; OnSend checks whether its text is
    /// still in the input.
    /// </summary>
    private ChatPositionValue mPosition;
    /// <summary>
    /// Only one translation can be pending; a second request before the reply overwrites this.
    /// </summary>
    private ChatValue mTranslateData;
	/// <summary>
	/// Localized labels in a fixed order; the tabs use indices 1, 2 and 7. Every InitView rebuilds
	/// this static array.
	/// </summary>
	public static string[] FM;
    protected override void InitView()
    {
		FM=new string[]{XmlModel.GetLanguage("city_all"), XmlModel.GetLanguage("city_world"), XmlModel.GetLanguage("city_lianmeng"), XmlModel.GetLanguage("city_private"),XmlModel.GetLanguage("city_notice"),XmlModel.GetLanguage("city_system"),XmlModel.GetLanguage("city_self"),XmlModel.GetLanguage("city_dynamic")};	
        mModel = ModelManager.GetModel<ChatModel>();
		// These three subscriptions must be matched by the removals in OnDestroy.
		mModel.AddObserver ("RecvSucceed",OnRecvSucceed);
		mModel.AddObserver ("MessageTranslateSucceed",OnTranslateSucceed);
		mTreaMapModel=ModelManager.GetModel<TreasureMapModel>();
		mTreaMapModel.AddObserver("JoinChatMap",OnJoinTreasureMap);
        mMsgList = new Queue<UIChatItemRenderer>();
		mMsgPrefab = AssetManager.LoadAtModule("ChatItemRenderer","Chat");

        Transform view = UnityHelper.GetObject(transform,"View").transform;
        mScrollPanel = UnityHelper.GetObject(view, "ScrollView").transform;
        // Saved base position that both ClearMsg and CreateRender use as scroll targets.
        mScrollPosition = mScrollPanel.localPosition;
        mParent = UnityHelper.GetObject(mScrollPanel, "List").transform;
        mInput = UnityHelper.Get<UIInput>(view, "ChatInput");
        mBtSend = UnityHelper.Get<UIButton>(view, "btnSend");
        EventDelegate.Add(mBtSend.onClick, OnSend);
        UnityHelper.GetLabel(mBtSend.transform, "Label").text = XmlModel.GetLanguage("city_send");
		//军团
		mTabFamily = UnityHelper.Get<UIToggle>(view, "TabMenu/TabFamily");
		EventDelegate.Add(mTabFamily.onChange, OnChangeFamily);
		UnityHelper.GetLabel(mTabFamily.transform, "SpriteNormal/Label").text = FM[2];
		UnityHelper.GetLabel(mTabFamily.transform, "SpriteSelect/Label").text = FM[2];
		//世界
        mTabWorld = UnityHelper.Get<UIToggle>(view, "TabMenu/TabWorld");
        EventDelegate.Add(mTabWorld.onChange, OnChangeWorld);
		UnityHelper.GetLabel(mTabWorld.transform, "SpriteNormal/Label").text = FM[1];
		UnityHelper.GetLabel(mTabWorld.transform, "SpriteSelect/Label").text = FM[1];
		//战报
		mTabDynamic=UnityHelper.Get<UIToggle>(view, "TabMenu/TabDynamic");
		EventDelegate.Add(mTabDynamic.onChange, OnChangeDynamic);
		UnityHelper.GetLabel(mTabDynamic.transform, "SpriteNormal/Label").text = FM[7];
		UnityHelper.GetLabel(mTabDynamic.transform, "SpriteSelect/Label").text = FM[7];
		
		
		mFacePanel=UnityHelper.GetObject(view, "FacePanel");
		mBtnFace=UnityHelper.GetButton(view, "btnFace");
		mFaces=UnityHelper.Get<UIGrid>(mFacePanel.transform, "Grid");
		// Passing true also returns inactive children, so every face button gets a handler even
		// though the panel is hidden below.
		UIButton[] facesbtn=mFaces.GetComponentsInChildren<UIButton>(true);
		foreach(UIButton child in facesbtn)
		{
			UIEventListener.Get(child.gameObject).onClick=OnFace;
		}
		mFacePanel.SetActive(false);
		UIEventListener.Get(UnityHelper.GetObject(mFacePanel,"background")).onClick=OnCloseFace;
		EventDelegate.Add(mBtnFace.onClick, delegate() {
			mFacePanel.SetActive(!mFacePanel.activeSelf);
		});
        mSprBg2 = UnityHelper.GetSprite(transform,"View/background/Sprite2");
		// The model's default values are used once. A position takes precedence over plain text,
		// and it fills the input as "name [X:x Y:y]". Each value is cleared after use so it does
		// not reappear the next time the window opens.
		if (mModel.DefaultPosition != null) {
			mPosition = mModel.DefaultPosition;
			mInput.value = mPosition.name + " [X:" + mPosition.x + " Y:" + mPosition.y + "]";
			mModel.DefaultPosition = null;
		} else if (!string.IsNullOrEmpty(mModel.DefaultInput)) {			
			mInput.value = mModel.DefaultInput;
			mModel.DefaultInput = string.Empty;
		}

		// DefaultChannel chooses the tab that starts active: FAMILY selects the family tab and 3
		// selects the dynamic tab. After use it is reset to 1. Any other value leaves the toggles'
		// startsActive flags as they are.
		if (mModel.DefaultChannel == ChatChannelTag.FAMILY)
		{	mModel.DefaultChannel = 1;
			mTabDynamic.startsActive = false;
			mTabWorld.startsActive = false;
			mTabFamily.startsActive = true;
		}
		else if (mModel.DefaultChannel == 3)
		{
			mModel.DefaultChannel = 1;
			mTabDynamic.startsActive = true;
			mTabWorld.startsActive = false;
			mTabFamily.startsActive = false;
		}

    }

    protected override void OnDestroy()
    {
        if (mModel != null)
		{
			mModel.RemoveObserver("RecvSucceed", OnRecvSucceed);
			mModel.RemoveObserver("MessageTranslateSucceed",OnTranslateSucceed);
        }
		if (mTreaMapModel != null)
		{
			mTreaMapModel.RemoveObserver("JoinChatMap", OnJoinTreasureMap);	
		}
		base.OnDestroy();
    }

    /// <summary>
    /// onChange fires on both select and deselect, so work is done only when the toggle turns on.
    /// GetMessages also records WORLD as the model's SelectChannel, which OnSend and OnRecvSucceed
    /// then follow.
    /// </summary>
    private void OnChangeWorld()
    {
        if (mTabWorld.value)
        {
			SetInputStatus(1);
			mBtSend.isEnabled = true;
			mBtnFace.isEnabled = true;
            RebuildMessage(mModel.GetMessages((int)ChatChannelTag.WORLD));
			mModel.NotifyAnObserver("ChangeChannel",(object)ChatChannelTag.WORLD);
        }
    }

	private void OnChangeFamily()
	{
		if (mTabFamily.value)
		{
			SetInputStatus(2);
			mBtSend.isEnabled = true;
			mBtnFace.isEnabled = true;
			RebuildMessage(mModel.GetMessages((int)ChatChannelTag.FAMILY));
			mModel.NotifyAnObserver("ChangeChannel",(object)ChatChannelTag.FAMILY);
		}
	}

	/// <summary>
	/// Asks for the FAMILY channel with isChange 0, which the model maps to its separate dynamic
	/// queue, so SelectChannel becomes FAMILY here too. SetInputStatus(3) hides the input bar.
	/// Observers receive 8 as the channel.
	/// </summary>
	private void OnChangeDynamic()
	{
		if (mTabDynamic.value)
		{
			SetInputStatus(3);
			mBtSend.isEnabled = true;
			mBtnFace.isEnabled = true;
			RebuildMessage(mModel.GetMessages((int)ChatChannelTag.FAMILY, 0));
			mModel.NotifyAnObserver("ChangeChannel",8);
		}
	}

    /// <summary>
    /// Rejects empty input, and rejects family sends when the user's family_id is 0 or below, each
    /// with a short alert.
    /// </summary>
    private void OnSend()
    {
        AudioManager.PlayButtonSound();
		if (mInput.value==string.Empty)
		{
			LabelAlert.Show(XmlModel.GetLanguage("com_pleasesay"), null, 1.5f, 888);
			return;
		}
		//军团消息添加
		if (mModel.SelectChannel == ChatChannelTag.FAMILY && GlobalModel.GetUser().family_id <= 0)
		{
			LabelAlert.Show(XmlModel.GetLanguage("com_jiarulianmeng"), null, 1.5f, 888);
			return;
		}

		// When the exact position text is still in the input, it is cut out. The text before and
		// after it is joined around name, x and y with '_' and sent as a POSITION show request.
		// Example: "meet Fort [X:10 Y:20] now" is sent as "meet _Fort_10_20_ now". Otherwise the
		// input is sent as plain chat. Either way the position is forgotten afterwards.
		if (mPosition != null) {		
			string m=mPosition.name+" [X:"+mPosition.x+" Y:"+mPosition.y+"]";
			if(mInput.value.IndexOf(m) != -1)
			{
				string newMsg=mInput.value.Replace(m,"*");
				string[] infos=newMsg.Split('*');
				string position=infos[0]+"_"+mPosition.name+"_"+mPosition.x+"_"+mPosition.y+"_"+infos[1];
				mModel.RequestShow((int)ChatItemType.POSITION, 1, mModel.SelectChannel, position, 1);
			}
			else
			{
				mModel.RequestSend(mInput.value);
			}
			mPosition = null;
		} else {
			mModel.RequestSend(mInput.value);
		}
        mInput.value = string.Empty;
		mInput.isSelected=false;
    }

	/// <summary>
	/// Appends "#spriteName#" only while the input is shorter than characterLimit-4. With a limit
	/// of 100, a length of 95 adds nothing.
	/// </summary>
	private void OnFace(GameObject go)
	{
		UISprite sp=go.GetComponent<UISprite>();
		//表情发送长度限制-为了不让玩家越界！
		if(sp!=null && mInput.value.Length<(mInput.characterLimit-4))
			mInput.value+="#" + sp.spriteName+ "#";
	}

	private void OnCloseFace(GameObject go)
	{
		mFacePanel.SetActive(false);
	}



    /// <summary>
    /// Handles events raised by item renderers. ClickName opens player info for a non-zero
    /// playerId. ClickTranslate with a stored translation swaps msg and translate locally and flips
    /// status, with no server call. Without one, it sends a request whose reply arrives in
    /// OnTranslateSucceed.
    /// </summary>
    private void RenderHandler(string type,object data)
    {
        if (type == "ClickName")
        {
            ChatDataValue ud = data as ChatDataValue;
			if (ud.playerId != 0)
			{
            	PlayerInfoPopup.Show(ud.playerId);
			}
		}
		else if (type == "ClickTranslate")
		{
			ChatValue dt = data as ChatValue;
			if (dt.translate != null)
			{
				string temp=dt.msg;
				dt.msg=dt.translate;
				dt.translate=temp;
				
				dt.status=dt.status==ChatValue.SHOW_SRC?ChatValue.SHOW_TARGET:ChatValue.SHOW_SRC;
				RefreshRender(dt);
			}
			else
			{
				mTranslateData = data as ChatValue;
				mModel.DoMessageTranslate(mTranslateData.msg);
				
			}
		}
    }

    /// <summary>
    /// Matches by reference on the bound data, and refreshes only the first renderer found. The
    /// TranslateMessage notification goes out even when no renderer matches.
    /// </summary>
    private void RefreshRender(ChatValue data)
    {
        foreach (UIChatItemRenderer r in mMsgList)
        {
			if (r.Data == data)
            {
                r.Refresh(data);
                break;
            }
        }
		mModel.NotifyAnObserver("TranslateMessage", data);
    }

    /// <summary>
    /// Channel 7 is never displayed. Any other message is shown when the model's selected channel
    /// is ALL or equals its channelId.
    /// </summary>
    private void OnRecvSucceed(object data)
    {
        ChatValue msg = data as ChatValue;
        if (msg.channelId != 7)
        {
			if (mModel.SelectChannel == ChatChannelTag.ALL || msg.channelId == mModel.SelectChannel)
            {
                CreateRender(msg);
            }
        }
    }

	/// <summary>
	/// Moves the original text into translate and the server's text into msg, so later clicks
	/// toggle between them locally through RenderHandler.
	/// </summary>
	private void OnTranslateSucceed(object data)
	{
		if (mTranslateData != null) {
			mTranslateData.translate=mTranslateData.msg;
			mTranslateData.msg=data.ToString();
			mTranslateData.status=mTranslateData.status==ChatValue.SHOW_SRC?ChatValue.SHOW_TARGET:ChatValue.SHOW_SRC;
			RefreshRender(mTranslateData);
            mTranslateData = null;
		}
	}
	private void OnJoinTreasureMap(object data)
	{
		TreasureMapController.Show(TreaMapOpenType.Join);
	}

    /// <summary>
    /// With 30 renderers queued, the oldest is taken and reactivated, because ClearMsg may have
    /// hidden it. Otherwise a new one is instantiated under the list and wired to RenderHandler.
    /// </summary>
    private void CreateRender(ChatValue data)
    {
        UIChatItemRenderer render=null;
        if (mMsgList.Count >= 30)
        {
            render = mMsgList.Dequeue();
            render.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = GameObject.Instantiate(mMsgPrefab) as GameObject;
            go.transform.parent = mParent;
            go.transform.localScale = Vector3.one;
            render = go.GetComponent<UIChatItemRenderer>();
            render.eventHandler = RenderHandler;
        }

        // Writes the running index onto the shared ChatValue object itself.
        data.index=mIndex++;
        render.Refresh(data);
        // Placed below everything rendered so far. With 40-high items, the items sit at 444, 404,
        // 364 and so on. After 12 items mHeight is 480, so the panel springs to the base y plus
        // 36.
        render.transform.localPosition = new Vector3(0, OFFSET - mHeight);
        mMsgList.Enqueue(render);

        mHeight += render.height;
        if (mHeight > OFFSET)
        {
            SpringPanel.Begin(mScrollPanel.gameObject, new Vector3(mScrollPosition.x,mScrollPosition.y + mHeight - OFFSET), 10f);
        }
    }

    /// <summary>
    /// A null queue (a channel the model does not map) leaves the list empty after the clear.
    /// </summary>
    private void RebuildMessage(Queue<ChatValue> msgQueue)
    {
		AudioManager.PlaySound("switch_interface");
        ClearMsg();
        if (msgQueue == null)
        {
            return;
        }

        foreach (ChatValue mv in msgQueue)
        {
            CreateRender(mv);
        }

    }

    /// <summary>
    /// Renderers are hidden and moved to zero but stay in mMsgList. CreateRender starts taking them
    /// back, oldest first, only once the queue holds 30. The panel springs back to its saved
    /// position.
    /// </summary>
    private void ClearMsg()
    {
        mHeight = 0;
        mIndex = 0;
        SpringPanel.Begin(mScrollPanel.gameObject, mScrollPosition,50f);
        foreach (UIChatItemRenderer r in mMsgList)
        {
            r.gameObject.SetActive(false);
            r.transform.localPosition=Vector3.zero;
        }
    }

	/// <summary>
	/// Type 3 hides the background sprite, the face button, the send button and the input; any
	/// other type shows them.
	/// </summary>
	private void SetInputStatus(int type)
	{
		mSprBg2.gameObject.SetActive(type!=3);
		mBtnFace.gameObject.SetActive(type!=3);
		mBtSend.gameObject.SetActive(type!=3);
		mInput.gameObject.SetActive(type!=3);
	}
}
