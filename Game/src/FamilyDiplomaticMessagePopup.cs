/*
 * Shows the family's diplomatic message board as a scrolling list and relays user actions to a
 * handler supplied by the caller, using event names. Show creates or reuses one instance and
 * stores the handler and an array of board entries. CommitData then drops entries from blacklisted
 * users, numbers the rest and fills the list. Later pages arrive through AddNextPageMsg, after a
 * scroll position below 100 sends "LoadFamilyBoard"; single new entries arrive through AddMsg.
 * Both keep the index numbering that FamilyBoardComparer and the alternating backgrounds depend
 * on, and OnFinishSetData, set as the list's onValidate callback, repositions the panel.
 */
using UnityEngine;
using System;

public class FamilyDiplomaticMessagePopup : Popup 
{
    /// <summary>
    /// Single open window used by the static Show, AddMsg, AddNextPageMsg, Hide and IsActive;
    /// OnClickClose resets it to null.
    /// </summary>
    private static FamilyDiplomaticMessagePopup mInstance;

    private GlobalModel mGlobalModel;

    // 发送按钮
    private UIButton mBtnSend;

    // 输入框
    private UILabel mLblInput;
    private UIInput mInput;

    // 添加表情
    private UIButton mBtnFace;

    // 底部
    private GameObject mGoBottom;

    // 留言列表
    private UIListContent mListContent;
    private UIPanel mUIPanel;
    private UIListScrollView mUIScrollView;
    /// <summary>
    /// Items currently shown, ordered highest index first. It becomes the list's data provider in
    /// CommitData when data is present, in AddNextPageMsg, and in the first AddMsg into an empty
    /// list.
    /// </summary>
    private ListCollection mListCollection;
    private UILabel mLblTips;
    private UIButton mBtnRefresh;
    private UILabel mLblNull;

    private TypeEventHandler mHandler;
    private object mData;
    private AllFamilyBoardValue[] mListBoard;
    /// <summary>
    /// Set by AddNextPageMsg and cleared by AddMsg; OnFinishSetData uses it to choose between the
    /// page-load offset and the full-list offset.
    /// </summary>
    private bool mIsAfterMore;
    private CityModel mCityModel;
    private ChatModel mChatModel;
    /// <summary>
    /// Number of entries the last page actually added after blacklist filtering; it sets the
    /// page-load offset.
    /// </summary>
    private int mMoreNumber;


    /// <summary>
    /// Index of the entry sent for translation; MessageTranslateSucceed writes the result into the
    /// item with this index.
    /// </summary>
    private int mMessageId; //单条留言:翻译用
    /// <summary>
    /// Blocks repeated "LoadFamilyBoard" requests from scrolling: it is cleared when one is sent
    /// and set again only when AddNextPageMsg runs.
    /// </summary>
    private bool mIsNeedMoreMsg = true;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mChatModel = ModelManager.GetModel<ChatModel>();
        // Removed again in OnClickClose.
        mChatModel.AddObserver("MessageTranslateSucceed", MessageTranslateSucceed);
        mCityModel = ModelManager.GetModel<CityModel>();
        mLblTips = UnityHelper.GetLabel(transform, "Tips");
        mGoBottom = UnityHelper.GetObject(transform, "Bottom");
        mUIPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        // Clip movement and the end of a drag both run the same load-more check.
        mUIPanel.onClipMove = OnMoving;
        mUIScrollView = UnityHelper.Get<UIListScrollView>(transform, "ScrollView");
        mUIScrollView.onDragFinished = DragScrollView;
        mListContent = UnityHelper.Get<UIListContent>(mUIScrollView, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyDiplomaticMessageItemRenderer", "Family");
        mListContent.eventHandler = OnEventHandler;
        mListContent.onValidate = OnFinishSetData;

        mBtnSend = UnityHelper.GetButton(transform, "Bottom/Send"); // 发送按钮
        UnityHelper.GetLabel(mBtnSend, "Label").text = XmlModel.GetLanguage("family_send");
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("family_waijiaoliuyan");

        mInput = UnityHelper.Get<UIInput>(transform, "Bottom/Input");

        mBtnRefresh = UnityHelper.GetButton(transform, "ScrollView/Refresh");

        mLblNull = UnityHelper.GetLabel(transform, "Null");
        mLblNull.text = XmlModel.GetLanguage("family_zanwuxinxi");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClickClose);
        EventDelegate.Add(mBtnSend.onClick, OnClickSend);
        EventDelegate.Add(mBtnRefresh.onClick, OnClickRefresh);
        mListCollection = new ListCollection();
        base.Start();
    }

    protected override void CommitData()
    {
        // Rebuilds from scratch; with no data, the collection stays empty and the data provider is
        // not reassigned.
        mListCollection.Clear();

        if (mData != null)
        {
            mListBoard = mData as AllFamilyBoardValue[];
            int index = 0;
            // Kept entries get 0, 1, 2... in arrival order, and blacklisted ones use no number.
            // Even indices get the background, so four entries get 0, 1, 2, 3 with the background
            // on, off, on, off. The reverse below then puts index 3 first.
            foreach (AllFamilyBoardValue element in mListBoard)
            {
                bool isBlack = false;
                if (mGlobalModel.BlackMemberList != null)
                {
                    foreach (UserBlackValue item in mGlobalModel.BlackMemberList)
                    {
                        if (item.user_id == element.user_id)
                        {
                            isBlack = true;
                            break;
                        }
                    }
                }

                if (!isBlack)
                {
                    element.index = index;
                    element.isShowBg = Math.Abs(Convert.ToDouble(element.index)) % 2 == 0;
                    mListCollection.Add(element);
                    index++;
                }
            }
            mListCollection.Reverse();
            mListContent.DataProvider = mListCollection;
        }

        // The count is taken after blacklist filtering: ten or more kept entries show one tip, and
        // fewer show the other.
        if (mListCollection.Count >= 10)
        {
            mLblTips.text = XmlModel.GetLanguage("family_songshoujiazai");
        }
        else
        {
            mLblTips.text = XmlModel.GetLanguage("family_meiyougengduoliuyan");
        }

        // The empty-board label shows when there is no provider or the provider has no items.
        mLblNull.gameObject.SetActive(mListContent.DataProvider == null || !(mListContent.DataProvider.Count > 0));
    }

    void MessageTranslateSucceed(object data)
    {
        // Matches by index, not by reference, and turns the '^' markers from the outgoing text
        // back into line breaks.
        foreach (AllFamilyBoardValue item in mListContent.DataProvider)
        {
            if (item.index == mMessageId)
            {
                item.newMsg = data.ToString().Replace("^","\n");
                item.isNeedShowNewMsg = true;
                mListContent.DataProvider.UpdateItem(item);
            }
        }
    }

    private void OnEventHandler(string name, object data)
    {
        if (name == "RefreshMessageList")
        {
            OnClickRefresh();
        }
        else if (name == "MessageTranslate")
        {
            AllFamilyBoardValue message = data as AllFamilyBoardValue;
            mMessageId = message.index;
            // Line breaks are sent as '^' and restored in MessageTranslateSucceed. Only one
            // request is tracked at a time, so a second one overwrites mMessageId.
            mChatModel.DoMessageTranslate(message.msg.Replace("\n", "^"));
        }
        else if (name == "CloseDiplomaticMessage")
        {
            OnClickClose();
        }
    }

    private void DragScrollView()
    {
        // A request fires only when the view's y position is below 100 and no earlier request is
        // pending; AddNextPageMsg re-arms it.
        if (mUIScrollView.transform.localPosition.y < 100 && mIsNeedMoreMsg)
        {
            mIsNeedMoreMsg = false;
            if (mHandler != null)
            {
                mHandler("LoadFamilyBoard", null);
            }
        }
    }

    private void OnMoving(UIPanel panel)
    {
        if (mUIScrollView.transform.localPosition.y < 100 && mIsNeedMoreMsg)
        {
            mIsNeedMoreMsg = false;
            if (mHandler != null)
            {
                mHandler("LoadFamilyBoard", null);
            }
        }
    }

    // ScrollView开始初始化数据
    private void OnFinishSetData()
    {
        // Skipped for an empty list.
        if (mListContent.DataProvider != null && mListContent.DataProvider.Count > 0)
        {
            if (mIsAfterMore)
            {
                // After a page load the offset grows 124 per added row: with mMoreNumber 3, the
                // panel y is 124*2+238 = 486 and its clip offset is 238-486 = -248. The panel then
                // springs one unit further with strength 5.
                mUIScrollView.panel.cachedGameObject.transform.localPosition = new Vector3(0, (124 * (mMoreNumber - 1)) + 238, 0);
                mUIScrollView.panel.clipOffset = new Vector2(0, 238 - ((124 * (mMoreNumber - 1)) + 238));
                SpringPanel.Begin(mUIScrollView.panel.cachedGameObject, new Vector3(0, (124 * (mMoreNumber - 1)) + 238 + 1, 0), 5);
            }
            else
            {
                // Otherwise the target grows 126 per item past 466: 5 items give 630-466 = 164, so
                // the view springs to y 402. With 3 items the result is negative and nothing
                // moves.
                int bottom = 126 * mListCollection.Count - 466;
                if (bottom > 0)
                {
                    SpringPanel.Begin(mUIScrollView.panel.cachedGameObject, new Vector3(0, bottom + 238, 0), 10);
                }
            }
        }
    }

    // 发送留言
    private void OnClickSend()
    {
        // Building 22000001 must be at or above the level read from language key
        // "family_chengbaojiesuo_level"; below that, an alert naming the level is shown.
        int chengbao_level = int.Parse(XmlModel.GetLanguage("family_chengbaojiesuo_level"));
        if (mCityModel.GetBuildDataById(22000001).clv < chengbao_level)
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_chengbaojiesuo"), chengbao_level));
            return;
        }

        if (mInput.value == string.Empty)
        {
            LabelAlert.Show(XmlModel.GetLanguage("family_shuodianshenme"));
            return;
        }

        // The text goes out only through the handler, and the list is not changed here. The input
        // is cleared whether or not a handler exists.
        if (mHandler != null)
        {
            mHandler("WriteFamilyBoard", mInput.value);
        }
        mInput.value = string.Empty;
    }

    // 关闭窗口
    private void OnClickClose()
    {
        // Tells the caller the board was left; then the observer, instance and handler are dropped
        // and the popup is removed.
        if (mHandler != null)
        {
            mHandler("LeaveFamilyBoard", null);
        }
        if (mChatModel != null)
        {
            mChatModel.RemoveObserver("MessageTranslateSucceed", MessageTranslateSucceed);
        }
        mInstance = null;
        mHandler = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    // 点击刷新
    private void OnClickRefresh()
    {
        if (mHandler != null)
        {
            mHandler("LoadFamilyBoard", null);
        }
    }

    // 显示窗体
    public static void Show(object data, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only when no window exists is the prefab created, placed at zero offset with unit scale,
        // and registered; later calls reuse it with the new data and handler.
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyDiplomaticMessagePopup", "Family");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(obj, true, true, parent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            mInstance = obj.GetComponent<FamilyDiplomaticMessagePopup>();
        }
        mInstance.mHandler = handler;
        mInstance.mData = data;
        mInstance.InvalidNow();
    }

    // 添加一个新消息
    public static void AddMsg(AllFamilyBoardValue msg)
    {
        if (mInstance != null)
        {
            // Entries from blacklisted senders are dropped with no change to the list.
            bool isBlack = false;
            if (mInstance.mGlobalModel.BlackMemberList != null)
            {
                foreach (UserBlackValue item in mInstance.mGlobalModel.BlackMemberList)
                {
                    if (item.user_id == msg.user_id)
                    {
                        isBlack = true;
                        break;
                    }
                }
            }

            if (isBlack)
            {
                return;
            }

            #region 新添加一条留言，使用本地计算的长度来计数，避免与服务器最大留言数冲突
            // The new message takes an index below every shown one (never -1), so it sorts last, and
            // flips the background of the last item, keeping the colors alternating.
            if (mInstance.mListCollection.Count > 0)
            {
                int lowest = 0;
                foreach (AllFamilyBoardValue item in mInstance.mListCollection)
                {
                    // lowest starts at 0, so it never rises above 0. Indices 3, 2, 1, 0 give 0,
                    // then -1, which becomes -2; the next message then gets -3.
                    lowest = Math.Min(lowest, item.index);
                }
                msg.index = lowest - 1 == -1 ? -2 : lowest - 1;
                msg.isShowBg = !(mInstance.mListCollection[mInstance.mListCollection.Count - 1] as AllFamilyBoardValue).isShowBg;
                mInstance.mIsAfterMore = false;
                mInstance.mListCollection.Add(msg);

                // The view is repositioned with the full-list offset unless the first item holds
                // index -1.
                if ((mInstance.mListCollection[0] as AllFamilyBoardValue).index != -1)
                {
                    mInstance.OnFinishSetData();
                }
            }
            else
            {
                // The first item on an empty board gets index 0 and the background, and the
                // collection becomes the data provider.
                msg.index = 0;
                mInstance.mIsAfterMore = false;
                msg.isShowBg = Math.Abs(Convert.ToDouble(msg.index)) % 2 == 0;
                mInstance.mListCollection.Add(msg);
                mInstance.mListContent.DataProvider = mInstance.mListCollection;
            }
            #endregion

            mInstance.mLblNull.gameObject.SetActive(mInstance.mListContent.DataProvider == null || !(mInstance.mListContent.DataProvider.Count > 0));
        }
    }

    // 添加下一页留言
    public static void AddNextPageMsg(object data)
    {
        if (mInstance != null)
        {
            if (data != null)
            {
                // Marks the next repositioning as a page load.
                mInstance.mIsAfterMore = true;
                AllFamilyBoardValue[] tempData = data as AllFamilyBoardValue[];
                // Works on a copy, then swaps it in as both the provider and the stored
                // collection.
                ListCollection tempListCollection = new ListCollection(mInstance.mListCollection);

                // Continues numbering from the first item's index, which is the highest after
                // sorting; an empty list starts from 0.
                AllFamilyBoardValue first = mInstance.mListCollection.Count > 0 ? mInstance.mListCollection[0] as AllFamilyBoardValue : null;
                int index = first != null ? first.index : -1;
                int more = 0;
                for (int i = 0, count = tempData.Length; i < count; i++)
                {
                    AllFamilyBoardValue element = tempData[i];

                    bool isBlack = false;
                    if (mInstance.mGlobalModel.BlackMemberList != null)
                    {
                        foreach (UserBlackValue item in mInstance.mGlobalModel.BlackMemberList)
                        {
                            if (item.user_id == element.user_id)
                            {
                                isBlack = true;
                                break;
                            }
                        }
                    }

                    if (isBlack)
                    {
                        continue;
                    }

                    more++;
                    // Example: a first-item index of 3 and a page of four entries with one
                    // blacklisted gives 4, 5, 6 and mMoreNumber 3. After sorting, these come
                    // before the old items.
                    index += 1;
                    element.index = index;
                    element.isShowBg = Math.Abs(Convert.ToDouble(element.index)) % 2 == 0;
                    tempListCollection.Add(element);
                }
                mInstance.mMoreNumber = more;
                tempListCollection.Sort(FamilyBoardComparer);
                mInstance.mListContent.DataProvider = tempListCollection;
                mInstance.mListCollection = tempListCollection;

                // The tip follows the raw page size, which counts blacklisted entries: ten or more
                // shows the same tip as a full first load.
                if (tempData.Length >= 10)
                {
                    mInstance.mLblTips.text = XmlModel.GetLanguage("family_songshoujiazai");
                }
                else
                {
                    mInstance.mLblTips.text = XmlModel.GetLanguage("family_meiyougengduoliuyan");
                }
            }
            else
            {
                // A null page shows the no-more text both as the tip and as a short alert.
                mInstance.mLblTips.text = XmlModel.GetLanguage("family_meiyougengduoliuyan");
                LabelAlert.Show(XmlModel.GetLanguage("family_meiyougengduoliuyan"));
            }

            // Re-arms paging for both outcomes.
            mInstance.mIsNeedMoreMsg = true;
        }
    }

    /// <summary>
    /// Index -1 sorts ahead of everything, and all other items go highest index first. For indices
    /// 2, -1, 5, -2 the order is -1, 5, 2, -2.
    /// </summary>
    private static int FamilyBoardComparer(object objA, object objB)
    {
        int result = 0;
        AllFamilyBoardValue miA = objA as AllFamilyBoardValue;
        AllFamilyBoardValue miB = objB as AllFamilyBoardValue;
        if (miA.index == -1 && miB.index != -1)
        {
            result = -1;
        }
        else if (miA.index != -1 && miB.index == -1)
        {
            result = 1;
        }

        if (result == 0)
        {
            result = miB.index.CompareTo(miA.index);
        }
        return result;
    }

    /// <summary>
    /// True from Show until the window is closed.
    /// </summary>
    public static bool IsActive
    {
        get
        {
            if (mInstance == null)
            {
                return false;
            }
            return true;
        }
    }

    // 隐藏窗体
    public static void Hide()
    {
        // Goes through OnClickClose, so the handler still receives "LeaveFamilyBoard".
        if (mInstance != null)
        {
            mInstance.OnClickClose();
        }
    }
}
