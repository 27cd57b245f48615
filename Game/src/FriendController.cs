/*
 * Runs the friend window with two tabs, friends and pending applications, both shown through one
 * ListCollection bound to the scroll view. Switching tabs asks FriendModel for data, and its
 * notifications come back to OpenViewCallBack, which rebuilds or extends the list. The add, refuse
 * and delete callbacks then edit the model's lists and the shown list locally, using the item
 * remembered when the request was sent. A "friend" resource push switches to or refreshes the
 * application tab, and the count label always shows a number over a fixed 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendController : Controller
{
    private FriendModel mModel;
    private MailModel mMailModel;
    private GlobalModel mGlobalModel;
    private UIListContent mScrollView;
    /// <summary>
    /// Holds FriendData items: tag 0 is a friend row, 1 an application row, and 2 the trailing
    /// "more" row on the friend tab.
    /// </summary>
    private ListCollection mAllList;

    private UILabel mLblPage;
    /// <summary>
    /// The clicked item at request time; DeleteFriendCallBack uses it to know which row to drop.
    /// </summary>
    private FriendData mCurDeletet;
    private UILabel mLblCur;
    private UILabel mNullTip;
    private UILabel mLblTitle;

    private UIToggle mTabAllFriend;
    private UIToggle mTabAllApply;

    private UIButton mBtnAgree;
    private UIButton mBtnRefuse;

    /// <summary>
    /// The clicked application being accepted or refused, read by the matching callback.
    /// </summary>
    private FriendData mCurAdd;
    private FriendData mCurRefuse;

    private UIInput mInput;
    private UIButton mBtnLook;
    private UIButton mBtnClose;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "View/Title/Label");
        mLblTitle.text = XmlModel.GetLanguage("friend_title");

        mModel = ModelManager.GetModel<FriendModel>();
        // Both this notification and "Open_friend_view" go to OpenViewCallBack.
        mModel.AddObserver("Check_online_user_succ", OpenViewCallBack);
        mModel.AddObserver("Add_friends", AddFriendCallBack);
        mModel.AddObserver("Refuse_friends", RefuseFriendCallBack);
        mModel.AddObserver("Open_friend_view", OpenViewCallBack);
        mModel.AddObserver("Delete_friends", DeleteFriendCallBack);

        mMailModel = ModelManager.GetModel<MailModel>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateResource", HasNewMailBack);

        mScrollView = UnityHelper.Get<UIListContent>(transform, "View/ScrollView/ListContent");
        mScrollView.ItemRenderer = AssetManager.LoadAtModule("FriendItemRenderer", "Friend");
        mAllList = new ListCollection();
        // Item buttons report a string type to OnClickItem.
        mScrollView.eventHandler = OnClickItem;

        mLblPage = UnityHelper.GetLabel(transform, "View/num/Label");
        mLblCur = UnityHelper.GetLabel(transform, "View/friendLabel");
        mLblCur.text = XmlModel.GetLanguage("friend_cur");

        mBtnAgree = UnityHelper.GetButton(transform, "View/agree");
        EventDelegate.Add(mBtnAgree.onClick, AgreeAllFriend);
        UnityHelper.GetLabel(mBtnAgree, "Label").text = XmlModel.GetLanguage("friend_allAgree");

        mBtnRefuse = UnityHelper.GetButton(transform, "View/refuse");
        EventDelegate.Add(mBtnRefuse.onClick, refuseAllFriend);
        UnityHelper.GetLabel(mBtnRefuse, "Label").text = XmlModel.GetLanguage("friend_sllRefuse");

        mInput = UnityHelper.Get<UIInput>(transform, "View/Input");
        mInput.defaultText = XmlModel.GetLanguage("friend_default");

        mBtnLook = UnityHelper.GetButton(transform, "View/Input/add");
        UnityHelper.GetLabel(mBtnLook, "Label").text = XmlModel.GetLanguage("friend_add");
        EventDelegate.Add(mBtnLook.onClick, OnLook);

        mBtnClose = UnityHelper.GetButton(transform, "View/close");
        EventDelegate.Add(mBtnClose.onClick, OnClose);

        // Must run before the flag check below, since it assigns mTabAllApply.
        SetToggleData();

        // A flag is shown on the application tab while friendFlagNum is above zero and
        // isFirshFriend is false.
        if (mGlobalModel.friendFlagNum > 0&&!mGlobalModel.isFirshFriend)
        {
            CityController.AddFlag(mTabAllApply.transform, -120, 20, "flag");
        }

        mNullTip = UnityHelper.GetLabel(transform, "View/background/Label");
        mNullTip.text = XmlModel.GetLanguage("friend_nullTip");

        CityController.RemoveFlag("Friend");
        ModelManager.GetModel<GlobalModel>().CheckMoreFlag();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Check_online_user_succ", OpenViewCallBack);
            mModel.RemoveObserver("Add_friends", AddFriendCallBack);
            mModel.RemoveObserver("Refuse_friends", RefuseFriendCallBack);
            mModel.RemoveObserver("Open_friend_view", OpenViewCallBack);
            mModel.RemoveObserver("Delete_friends", DeleteFriendCallBack);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateResource", HasNewMailBack);
        }
    }

    private void SetToggleData()
    {
        mTabAllFriend = UnityHelper.Get<UIToggle>(transform, "View/tabMenu/TabAll");
        EventDelegate.Add(mTabAllFriend.onChange, SelectTabFriend);
        UnityHelper.GetLabel(mTabAllFriend.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("friend_all");
        UnityHelper.GetLabel(mTabAllFriend.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("friend_all");

        mTabAllApply = UnityHelper.Get<UIToggle>(transform, "View/tabMenu/TabApply");
        EventDelegate.Add(mTabAllApply.onChange, SelectTabApply);
        UnityHelper.GetLabel(mTabAllApply.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("friend_apply");
        UnityHelper.GetLabel(mTabAllApply.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("friend_apply");
    }

    /// <summary>
    /// onChange fires both when a tab turns on and off, so only the tab turning on requests page 1.
    /// </summary>
    private void SelectTabFriend()
    {
        if (mTabAllFriend.value)
        {
            AudioManager.PlaySound("switch_interface");
            mModel.RequestOpenView(1);
        }
    }

    /// <summary>
    /// Clears the application flag the first time the tab opens and sets isFirshFriend so it is not
    /// shown again.
    /// </summary>
    private void SelectTabApply()
    {
        if (mTabAllApply.value)
        {
            AudioManager.PlaySound("switch_interface");
            mModel.RequestOpenFriendView();
            if (mGlobalModel.friendFlagNum > 0&&!mGlobalModel.isFirshFriend)
            {
                mGlobalModel.friendFlagNum = 0;
                CityController.RemoveFlag(mTabAllApply.transform);
                mGlobalModel.isFirshFriend = true;
            }
        }
    }

    /// <summary>
    /// The application tab always starts from an empty list. On the friend tab page 1 replaces the
    /// list, while later pages drop the trailing "more" row and append, then a new "more" row is
    /// added while fewer rows than total_friend are loaded.
    /// </summary>
    private void OpenViewCallBack(System.Object data)
    {
        List<FriendValue> value = data as List<FriendValue>;
        if (mTabAllApply.value)
        {
            mAllList.Clear();
        }

        if (value != null && value.Count != 0)
        {
            if (mAllList.Count > 0)
            {
                if (mModel.curPage == 1)
                {
                    mAllList.Clear();
                }
                else
                {
                    mAllList.RemoveAt(mAllList.Count - 1);
                }
            }
            for (int i = 0; i < value.Count; i++)
            {
                FriendData data1 = new FriendData();
                data1.mValue = value[i];
                data1.tag = mTabAllFriend.value ? 0 : 1;
                mAllList.Add(data1);
            }
            // E.g. total_friend 25 with 10 rows loaded adds the "more" row, giving 11 items.
            if (mTabAllFriend.value && mAllList.Count < mModel.mFriendCache.total_friend)
            {
                FriendData moreTag = new FriendData();
                moreTag.tag = 2;
                mAllList.Add(moreTag);
            }
            mScrollView.DataProvider = mAllList;

            // Scrolls to the first new row: pageNum is (curPage-1)*10 and y is (pageNum-1)*150,
            // e.g. page 3 gives 20 and y 2850.
            if (mModel.curPage > 1 && mTabAllFriend.value)
            {
                int pageNum = (mModel.curPage - 1) * 10;
                SpringPanel.Begin(mScrollView.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, (pageNum - 1) * 150), 5);
            }
            else
            {
                mScrollView.InvalidAnimateNow();
            }
            // The "more" row is not counted, e.g. 11 items with total 25 show "10/100".
            mLblPage.text = (mTabAllFriend.value && mAllList.Count < mModel.mFriendCache.total_friend ? mAllList.Count - 1 : mAllList.Count) + "/" + 100;
            mNullTip.gameObject.SetActive(false);
            mBtnAgree.isEnabled = true;
            mBtnRefuse.isEnabled = true;
        }
        else
        {
            // An empty or null reply shows the empty tip and disables both bulk buttons; only the
            // friend tab also clears its rows.
            mLblPage.text = "0/100";
            mNullTip.gameObject.SetActive(true);
            mBtnAgree.isEnabled = false;
            mBtnRefuse.isEnabled = false;
            if (mTabAllFriend.value)
            {
                mAllList.Clear();
            }
        }

        // Bulk agree and refuse show only on the application tab, and the search input only on the
        // friend tab.
        mBtnAgree.gameObject.SetActive(mTabAllApply.value);
        mBtnRefuse.gameObject.SetActive(mTabAllApply.value);
        mInput.gameObject.SetActive(mTabAllFriend.value);
    }

    /// <summary>
    /// Removes the first model friend with the deleted user_id, then the shown row, and decreases
    /// total_friend.
    /// </summary>
    private void DeleteFriendCallBack(System.Object data)
    {
        for (int i = 0; i < mModel.allFriends.Count; ++i)
        {
            if (mModel.allFriends[i].user_id == mCurDeletet.mValue.user_id)
            {
                mModel.allFriends.Remove(mModel.allFriends[i]);
                break;
            }
        }
        mAllList.Remove(mCurDeletet);
        mModel.mFriendCache.total_friend--;
        mLblPage.text = (mTabAllApply.value ? mModel.applyFriends.Count : mModel.mFriendCache.total_friend) + "/" + 100;
    }

    /// <summary>
    /// For each pushed resource of type "friend", sets the toggles so their onChange handlers open
    /// the application tab, or refreshes it directly when it is already shown.
    /// </summary>
    private void HasNewMailBack(System.Object data)
    {
        PushResourceValue[] pr = data as PushResourceValue[];
        for (int i = 0; i < pr.Length; ++i)
        {
            if (pr[i].type == "friend")
            {
                if (!mTabAllApply.value)
                {
                    mTabAllFriend.value = false;
                    mTabAllApply.value = true;
                }
                else
                {
                    SelectTabApply();
                }
            }
        }
    }

    /// <summary>
    /// The same event type means different actions per tab: "Send_email" writes mail to a friend or
    /// accepts an application, and "Delete_te_friends" deletes a friend or refuses an application,
    /// each as a single request (type 0) for that user id.
    /// </summary>
    private void OnClickItem(string type, System.Object data)
    {
        switch (type)
        {
            case "Send_email":
                if (mTabAllFriend.value)
                {
                    FriendData value = data as FriendData;
                    mMailModel.OpenView(true, value.mValue.nickname);
                }
                else if (mTabAllApply.value)
                {
                    FriendData value = data as FriendData;
                    mCurAdd = value;
                    mModel.RequestAddFriend(0, value.mValue.user_id);
                }
                break;
            case "Delete_te_friends":
                if (mTabAllFriend.value)
                {
                    FriendData value = data as FriendData;
                    mCurDeletet = value;
                    mModel.RequestDeleteFriend(value.mValue.user_id);
                }
                else if (mTabAllApply.value)
                {
                    FriendData value = data as FriendData;
                    mCurRefuse = value;
                    mModel.RequestRefuseFriend(0, value.mValue.user_id);
                }
                break;
            case "More_friend":
                // The next page is appended by OpenViewCallBack.
                mModel.RequestOpenView(mModel.curPage + 1);
                break;
        }
    }

    private void AgreeAllFriend()
    {
        AudioManager.PlayButtonSound();
        // Type 1 with id 0 accepts every application; AddFriendCallBack then moves the data
        // locally.
        mModel.RequestAddFriend(1, 0);
    }

    private void refuseAllFriend()
    {
        AudioManager.PlayButtonSound();
        // Type 1 with id 0 refuses all; RefuseFriendCallBack clears the lists when the reply
        // comes.
        mModel.RequestRefuseFriend(1, 0);
        for (int i = 0; i < mAllList.Count; ++i)
        {
            mAllList.Remove(mAllList[i]);
        }
        mGlobalModel.friendFlagNum = 0;
    }

    private void OnLook()
    {
        AudioManager.PlayButtonSound();
        // An empty search shows message "17_1" instead of sending a request.
        if (mInput.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("17_1"));
        }
        else
        {
            mModel.RequestApplyFriend(mInput.value);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayCloseSound();
        ModuleManager.Hide();
    }

    /// <summary>
    /// Applies an accepted request locally, either accept-all or the single item in mCurAdd, then
    /// refreshes the buttons and the count label.
    /// </summary>
    private void AddFriendCallBack(System.Object data)
    {
        if (mModel.isAllAdd)
        {
            // 点击全部同意
            if (mModel.applyFriends.Count + mModel.mFriendCache.total_friend <= 100)
            {
                for (int i = 0; i < mModel.applyFriends.Count; i++)
                {
                    mModel.allFriends.Add(mModel.applyFriends[i]);
                    mModel.mFriendCache.total_friend += 1;
                }
                mAllList.Clear();
                mModel.applyFriends.Clear();
            }
            else
            {
                // Otherwise only 100 minus allFriends.Count move, taken from the front, e.g. 95
                // friends and 8 applications move 5 and lower the flag count by 5.
                int count = 100 - mModel.allFriends.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        mModel.allFriends.Add(mModel.applyFriends[i]);
                        mModel.mFriendCache.total_friend += 1;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        mModel.applyFriends.Remove(mModel.applyFriends[0]);
                        mAllList.Remove(mAllList[0]);
                        mGlobalModel.friendFlagNum -= 1;
                    }
                }
            }
        }
        else
        {
            // The single application is removed and the flag count lowered only when its user_id
            // is found, but it is always added to allFriends and counted.
            for (int i = 0; i < mModel.applyFriends.Count; i++)
            {
                if (mModel.applyFriends[i].user_id == mCurAdd.mValue.user_id)
                {
                    mModel.applyFriends.Remove(mCurAdd.mValue);
                    mGlobalModel.friendFlagNum -= 1;
                    break;
                }
            }
            mModel.allFriends.Add(mCurAdd.mValue);
            mModel.mFriendCache.total_friend++;
            mAllList.Remove(mCurAdd);
        }

        // An empty list leaves nothing for the bulk buttons to act on.
        if (mAllList.Count == 0)
        {
            mBtnAgree.isEnabled = false;
            mBtnRefuse.isEnabled = false;
        }
        // The label shows pending applications on that tab, otherwise total_friend.
        mLblPage.text = (mTabAllApply.value ? mModel.applyFriends.Count : mModel.mFriendCache.total_friend) + "/" + 100;
    }

    private void RefuseFriendCallBack(System.Object data)
    {
        // Refuse-all empties both lists; a single refusal removes the first matching application,
        // lowers the flag count, and drops the row.
        if (mModel.isAllRefuse)
        {
            mAllList.Clear();
            mModel.applyFriends.Clear();
        }
        else
        {
            for (int i = 0; i < mModel.applyFriends.Count; i++)
            {
                if (mModel.applyFriends[i].user_id == mCurRefuse.mValue.user_id)
                {
                    mModel.applyFriends.Remove(mModel.applyFriends[i]);
                    mGlobalModel.friendFlagNum -= 1;
                    break;
                }
            }
            mAllList.Remove(mCurRefuse);
        }
        if (mAllList.Count == 0)
        {
            mBtnAgree.isEnabled = false;
            mBtnRefuse.isEnabled = false;
        }
        mLblPage.text = (mTabAllApply.value ? mModel.applyFriends.Count : mModel.mFriendCache.total_friend) + "/" + 100;
    }
    
	
}
