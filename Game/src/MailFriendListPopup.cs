/*
 * Lists the player's friends by name so one can be picked, loading them page by page from
 * FriendModel. Start subscribes to "Check_online_user_succ" and requests page 1. Each notification
 * passes a friend list to GetAllFriendsName, which merges it into friendData and calls CommitData
 * to rebuild the list view. An empty trailing name is kept while friends remain unloaded. A
 * "Get_more_mail" event from the list requests the next page, and "ChooseFriendName" hands the
 * data to eventHandler and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailFriendListPopup : UIAutoCommitBehaviour {

	private FriendModel mFriendModel;

	public EventHandler eventHandler;

	private UIButton mBtnClose;
	private UILabel mLblNum;
	private UIListContent mListContent;

	private UIListScrollView mScrollView;

    protected GameObject mUpArrow;

    protected GameObject mDownArrow;
	

	private Vector3 mStartPosition;

	private float mListHeight;

	private float mPanelHeight;

	private UILabel mLblTitle;

	private List<string> friendData;

	protected override void Start(){
		mFriendModel = ModelManager.GetModel<FriendModel>();
        mFriendModel.AddObserver("Check_online_user_succ", new NotificationObserver(FriendDataCallBack));
		mBtnClose = UnityHelper.GetButton(transform,"btnClose");
		EventDelegate.Add(mBtnClose.onClick, Close);
		mLblNum = UnityHelper.GetLabel(transform,"num");
        mUpArrow = UnityHelper.GetObject(transform, "up");
        mDownArrow = UnityHelper.GetObject(transform, "down");
        mScrollView = UnityHelper.Get <UIListScrollView>(transform, "ScrollView");
        mScrollView.onStoppedMoving = OnStopScroll;

        mPanelHeight = mScrollView.GetComponent<UIPanel>().GetViewSize().y;
        // The scroll view's resting y is fixed at 264, and OnStopScroll compares the current y
        // against it.
        mStartPosition = new Vector3(mScrollView.transform.localPosition.x, 264, 0);

        mListContent = UnityHelper.Get<UIListContent>(mScrollView,"ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("MailLabelItemRenderer","Mail");
		mListContent.eventHandler = ChooseFriend;
        mLblTitle = UnityHelper.GetLabel(transform,"title");
        mLblTitle.text = XmlModel.GetLanguage("mail_list");
		SetFriendListData();
		base.Start ();
	}

	public static void Show(EventHandler eventhandler=null){
	    GameObject prefab = AssetManager.LoadAtModule("MailFriendListPopup","Mail");
	    GameObject mPanel = GameObject.Instantiate(prefab) as GameObject;
	    MailFriendListPopup mMailListPopup= mPanel.GetComponent<MailFriendListPopup>();
	    mMailListPopup.eventHandler = eventhandler;
		PopupManager.AddPopup(mPanel, true,true, null);
	}

	protected override void CommitData(){
		if(friendData != null){
			var list = new ListCollection();
			for (int i = 0; i < friendData.Count; i++) {
				var data = new EmailFriendData();
				data.friendName = friendData[i];
				data.index = i;
				list.Add(data);
				}
			mListContent.DataProvider = list;
			if(mFriendModel.curPage >1){
			    // On later pages the list springs to the start of the new page, at 10 rows per
			    // page and 50 units per row. For page 3, num is 20 and the target y is (20 - 1) *
			    // 50 = 950.
			    int num = (mFriendModel.curPage - 1) * 10;
			    SpringPanel.Begin(mListContent.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0,(num-1)*50), 5.0f);
            }
            else{
			    mListContent.InvalidAnimateNow(1);
			}

			// Shows the friend total against a fixed 100.
			mLblNum.text = mFriendModel.mFriendCache.total_friend+"/100";
			
			// With more than 10 rows, only the down arrow is shown at first.
			if(list.Count > 10){
			    mUpArrow.SetActive(false);
			    mDownArrow.SetActive(true);
			}
		}

	}

	void Close(){
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(this.gameObject, true);
		if(mFriendModel != null){
            mFriendModel.RemoveObserver("Check_online_user_succ", new NotificationObserver(FriendDataCallBack));
		}
	}

	private void RefreshScrollList(){
		mScrollView.ResetPosition();
		mListHeight = mScrollView.bounds.size.y;

        if(mListHeight > mPanelHeight){
            mDownArrow.SetActive(true);
        }
        else{
            mDownArrow.SetActive(false);
        }

	    mUpArrow.SetActive(false);
	}

	private void OnStopScroll(){
		mListHeight = mScrollView.bounds.size.y;

		Vector3 tempPosition = mScrollView.transform.localPosition;
		// At or below the start y, only the down arrow shows. At list height minus panel height
		// above the start, only the up arrow shows. In between, both show. Example: a list of 1000
		// and a panel of 500 give an upper limit of 264 + 500 = 764.
		if(tempPosition.y <= mStartPosition.y)
		{
            mUpArrow.SetActive(false);
            mDownArrow.SetActive(true);
		}
		else if(mScrollView.transform.localPosition.y >= mListHeight - mPanelHeight + mStartPosition.y){
		    mUpArrow.SetActive(true);
            mDownArrow.SetActive(false);
        }
		else{
            mUpArrow.SetActive(true);
            mDownArrow.SetActive(true);
		}
	}

	/// <summary>
	/// 选定好友
	/// </summary>
	/// <param name="type"></param>
	/// <param name="data"></param>
	private void ChooseFriend(string type,object data){
		// "ChooseFriendName" passes the chosen item's data to the caller and closes.
		// "Get_more_mail" loads the next page. Other types are ignored.
		if(type == "ChooseFriendName"){
            if(eventHandler != null){
                eventHandler(data);
			}
			Close();
		}else if(type == "Get_more_mail") {
            ClickMoreBack();
        }
	}

	private void SetFriendListData(){
		friendData = new List<string>();
        mFriendModel.RequestOpenView(1);
	}
    private void FriendDataCallBack(object data){
        List<FriendValue> emailData = data as List<FriendValue>;
        GetAllFriendsName(emailData);
    }

    /// <summary>
    /// 数据list
    /// </summary>
    /// <param name="value"></param>
    public void GetAllFriendsName(List<FriendValue> value){
        // From page 2 on, the last entry is removed before the new names are appended; it is the
        // empty placeholder when the previous page left friends unloaded. Page 1 starts from an
        // empty list.
        if(mFriendModel.curPage > 1){
            friendData.RemoveAt(friendData.Count - 1);
        }else{
            friendData.Clear();
        }
		for (int i = 0; i < value.Count; i++) {
		    friendData.Add(value[i].nickname);
		}
        // While fewer names than the model's total are loaded, an empty entry is appended as the
        // row for loading more.
        if(friendData.Count < mFriendModel.mFriendCache.total_friend){
            friendData.Add(string.Empty);
        }
		CommitData();
	}
    private void ClickMoreBack() {
        mFriendModel.RequestOpenView(mFriendModel.curPage+1);
	}
}
