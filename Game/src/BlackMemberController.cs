/*
 * Shows the player's blacklist from GlobalModel as a scrolling list and removes a row once the
 * server confirms the removal. Start hooks the success notification, wires the row renderer to
 * Handler and fills the list through CommitData. A row's remove button reaches Handler, which asks
 * GlobalModel to drop that user (passing 2 with the user id). The notification then deletes the
 * matching row.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackMemberController : Controller {

	private GlobalModel mGlobalModel;

	private UIListContent mListContent;
	
	private ListCollection mListCollection;

	private object mData;

	protected override void Start() {
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("JOIN_OR_REMOVE_BLACK_MEMBER_LIST_SUCCEEED", JoinOrRemoveBlackMemberListSucceed);

		UnityHelper.GetLabel(transform, "Tips").text = XmlModel.GetLanguage("set_heimingdantishi");

		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("BlackMemberItemRender", "Setting");
		mListContent.eventHandler = Handler;
		
		CommitData();
		base.Start();
	}

	private void Handler(string name, object data){
		if (name == "RemoveBlackMember"){
			UserBlackValue value = data as UserBlackValue;
			mGlobalModel.DoJoinOrRemoveBlackMemberList(2, value.user_id);
		}
	}

	private void JoinOrRemoveBlackMemberListSucceed(object data){
		int userId = (int)data;
		// After CommitData the list's DataProvider is the same object as mListCollection, so
		// removing from it updates the display. The break stops enumerating a collection that has
		// just changed. The notification data must be a boxed int for the cast above.
		foreach(UserBlackValue value in mListContent.DataProvider){
			if (value.user_id == userId){
				mListCollection.Remove(value);
				break;
			}
		}
	}
	
	protected override void CommitData() {
		UserBlackValue[] blackMemberList = mGlobalModel.BlackMemberList;

		if (mListCollection == null)
			mListCollection = new ListCollection();

		mListCollection.Clear();

		if (blackMemberList != null) {
			foreach(UserBlackValue item in blackMemberList) {
				mListCollection.Add(item);
			}
		}
		
		mListContent.DataProvider = mListCollection;
	}

	void OnDestroy() {
		if (mGlobalModel != null) {
			mGlobalModel.RemoveObserver("JOIN_OR_REMOVE_BLACK_MEMBER_LIST_SUCCEEED", JoinOrRemoveBlackMemberListSucceed);
		}
	}

	public object Data {
		get { return mData; }
		set { mData = value; }
	}
}
