/*
 * Chat list for one channel of the treasure-map screen. Each "RecvSucceed" message from ChatModel
 * on the matching channel becomes a row stacked downward, and the panel springs upward to keep new
 * rows in view once the rows pass the view height. At most 30 row objects are created; after that
 * the oldest row is taken from the queue, refreshed and reused at the bottom.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UITreaChatViewRenderer : Script {
	/// <summary>
	/// 聊天频道
	/// </summary>
	[HideInInspector]
	public int channel;
		
	/// <summary>
	/// 聊天消息队列
	/// </summary>
	private Queue<UIChatItemRenderer> mMsgList;
	
	/// <summary>
	/// 聊天消息预设
	/// </summary>
	private static GameObject mMsgPrefab;
	
	/// <summary>
	/// 聊天面板
	/// </summary>
	private Transform mParent;
	
	/// <summary>
	/// 判断该消息是否是新消息
	/// </summary>
	private int mIndex = 0;
	
	private int MAX_HEIGHT;
	
	private int mHeight;
	
	private float mStartY;
	
	private ChatModel mModel;
	
	protected override void Start() {
		base.Start();
		mModel = ModelManager.GetModel<ChatModel>();
		mModel.AddObserver("RecvSucceed", OnReceive);
		// The prefab is static, so it is loaded once and shared by every instance.
		if (null == mMsgPrefab) {
			mMsgPrefab = AssetManager.LoadAtModule("TreaChatItemRenderer", "TreasureMap/Item");
		}
		if (null == mParent) {
			mParent = UnityHelper.GetObject(transform, "List").transform;
		}
		MAX_HEIGHT = (int)GetComponent<UIPanel>().GetViewSize().y;
		mStartY = transform.localPosition.y;
		mMsgList = new Queue<UIChatItemRenderer>();
	}
	
	private void OnReceive(object obj) {
		ChatValue chatValue = obj as ChatValue;
		bool show = true;
		if (null != chatValue.showinfo) {
			string[] parts = chatValue.showinfo.Split(':');
			// Messages whose showinfo begins with the field "5" are not shown.
			if (5.ToString().Equals(parts[0])) {
				show = false;
			}
		}
		if (chatValue.channelId == channel) {
			if (show) {
				CreateRender(chatValue);
			}
		}
	}
	
	/// <summary>
	/// 创建聊天的预设
	/// </summary>
	/// <param name="data">数据List</param>
	private void CreateRender(ChatValue data) {
		UIChatItemRenderer data_scrip;
		
		if(mMsgList.Count >= 30){
			//自动移除第一条
			data_scrip = mMsgList.Dequeue();
			data_scrip.gameObject.SetActive(true);
		} else {
			GameObject go = Instantiate(mMsgPrefab) as GameObject;
			go.transform.parent = mParent;
			go.transform.localScale = Vector3.one;
			data_scrip = go.GetComponent<UIChatItemRenderer>();
		}
		// Each shown message gets a running index in arrival order.
		data.index = mIndex++;
		data_scrip.Refresh (data);
		//add new message 
		data_scrip.transform.localPosition = new Vector3(0, -mHeight);
		mMsgList.Enqueue(data_scrip);
		//修改当前高度值
		mHeight += data_scrip.lbMsg.height + data_scrip.background.height - data_scrip.lbMsg.fontSize;
		//添加自动滚动
		if (mHeight > MAX_HEIGHT) {
			// Scroll target is the total overflow past the view height, measured from the panel's
			// starting position.
			int Heigh = mHeight - MAX_HEIGHT;
			SpringPanel.Begin(gameObject, new Vector3(transform.localPosition.x
				, mStartY + Heigh), 10f);
		}
	}
	
	/// <summary>
	/// Unsubscribes so a destroyed renderer no longer receives messages.
	/// </summary>
	protected void OnDestroy() {
		if (null != mModel) {
			mModel.RemoveObserver("RecvSucceed", OnReceive);
		}
	}
}
