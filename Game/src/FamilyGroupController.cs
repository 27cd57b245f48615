/*
 * Shows the paged alliance list for a player without an alliance, with search, create, join and
 * views of other alliances. Start registers four FamilyModel observers and requests the next page.
 * The responses drive the handlers: OnAddFamilyList appends a page behind a trailing "more" row,
 * OnAddFamilyListFind replaces the list with search results, and OnChangeSelecteFamilyState marks
 * an application as sent. Row and popup events arrive as type strings in OnChangeSelected. The
 * model's page, nowFamilySelectedID and nowFamilyValue are shared with the model, and OnDestroy
 * resets page to 0 so the next opening starts again from the first page.
 */
using UnityEngine;

/// <summary>
/// 未加入联盟列表界面
/// </summary>
public class FamilyGroupController : Script {

    private FamilyModel mModel;
    private CityModel mCityModel;
    // 联盟列表
    private UIListContent mList;
    // 创建联盟按钮
    private UIButton mBtnSet;
    // 按钮上文本
    private UILabel mLblSet;
    // 暂无联规提示
    private UILabel mLblTips;
    // 输入框联盟名称地址
    private UIInput mInput1;
    /// <summary>
    /// Second search field; its search is sent with mode 2, while the first field uses mode 1.
    /// </summary>
    private UIInput mInput2;
    // 输入框默认提示
    private UILabel mLblDefault1;
    private UILabel mLblDefault2;
    // 按钮
    private UIButton mBtnFind1;
    private UIButton mBtnFind2;
    private UIScrollView mScrollView;
    private UISprite mSprTop;
    private UISprite mSprBottom;
    /// <summary>
    /// topNum is fixed at 190 in Start; bottomNum is recomputed from the content height in
    /// DragScrollView.
    /// </summary>
    private float topNum;
    private float bottomNum;
    /// <summary>
    /// Set when a row asks for more and cleared by the next list response, so that response is
    /// treated as a "more" page.
    /// </summary>
    private bool isMore;
    // 是否是查看联盟战力排行
    private bool mIsCheckPower = false;

    // 首次加入联盟成功
    private Vector3 mLastPanelPosition;
    private Vector3 mLastPanelOffset;
    private GameObject mGoFirstReward;
    private UILabel mLblFirstReward;

    protected override void Start()
    {
		base.Start();
        // Each observer added here is removed in OnDestroy.
        mModel = ModelManager.GetModel<FamilyModel>();        
        mModel.AddObserver("getFamilyList", OnAddFamilyList);
        mModel.AddObserver("findFamilySucceed", OnAddFamilyListFind);
        mModel.AddObserver("changeSelectedFamilyState", OnChangeSelecteFamilyState);
        mModel.AddObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);
        mCityModel = ModelManager.GetModel<CityModel>();

        mList = UnityHelper.Get<UIListContent>(transform, "FamilyList/List");
        // The list starts empty. Rows are AllPerFamilyData drawn by FamilyItemRenderer, and every
        // row event goes to OnChangeSelected.
        mList.DataProvider = new ListCollection();
        mList.ItemRenderer = AssetManager.LoadAtModule("FamilyItemRenderer", "Family");
		mList.eventHandler = OnChangeSelected;

        //====================================输入框    
        mBtnSet = UnityHelper.GetButton(transform, "Btn_set");      
        mLblSet = UnityHelper.GetLabel(transform, "Btn_set/Label");
		mLblTips = UnityHelper.GetLabel (transform, "Tips");

        mInput1 = UnityHelper.Get<UIInput>(transform, "Input1");
        mInput2 = UnityHelper.Get<UIInput>(transform, "Input2");
        mLblDefault1 = UnityHelper.Get<UILabel>(transform, "Input1/Label");
        mLblDefault2 = UnityHelper.Get<UILabel>(transform, "Input2/Label");
        mLblDefault1.text = XmlModel.GetLanguage("family_shurumingcheng");
        mLblDefault2.text = XmlModel.GetLanguage("family_shuruyuyan");

        mBtnFind1 = UnityHelper.GetButton(transform, "Input1/Btn_find");
        mBtnFind2 = UnityHelper.GetButton(transform, "Input2/Btn_find");

        mLblSet.text = XmlModel.GetLanguage("family_set");
        mLblTips.text = XmlModel.GetLanguage("family_noFamily");
        

        EventDelegate.Add(mBtnSet.onClick, OnClickSet);
        EventDelegate.Add(mBtnFind1.onClick, OnClickFind1);
        EventDelegate.Add(mBtnFind2.onClick, OnClickFind2);

        // Scroll view local y at or below 190 counts as the top of the list. The list starts
        // there, so only the bottom arrow is shown at first.
        topNum = 190f;
        mSprTop = UnityHelper.GetSprite(transform, "ArrowPanel/Top");
        mSprBottom = UnityHelper.GetSprite(transform, "ArrowPanel/Bottom");

        mSprTop.gameObject.SetActive(false);
        mSprBottom.gameObject.SetActive(true);

        mScrollView = UnityHelper.Get<UIListScrollView>(transform, "FamilyList");
		// The arrows are recomputed each time scrolling stops.
		mScrollView.onStoppedMoving = DragScrollView;

        // FirstReward
        mGoFirstReward = UnityHelper.GetObject(transform, "FirstReward");
        UIEventListener.Get(UnityHelper.GetObject(mGoFirstReward, "Sprite")).onClick = OnClickFirstReward;
        mLblFirstReward = UnityHelper.GetLabel(mGoFirstReward, "Label");
        mLblFirstReward.text = XmlModel.GetLanguage("family_shoucijiaru");
        // The hint is hidden again after the delay of 2 given to UIDelayCall. It is shown only
        // when IsShowReward is set, and that flag is consumed here so the hint appears once.
        UIDelayCall.Begin(mGoFirstReward, 2, () => { mGoFirstReward.SetActive(false); });
        if (mModel.IsShowReward)
        {
            mModel.IsShowReward = false;
            mGoFirstReward.SetActive(true);
        }
        // 刚进界面的时候发一个请求
        mModel.RequestGetAllFamily(mModel.page + 1);
    }

    /// <summary>
    /// 点击首次加入联盟的友情提示
    /// </summary>
    /// <param name="data"></param>
    private void OnClickFirstReward(object data)
    {
        mGoFirstReward.SetActive(false);
    }

    /// <summary>
    /// 销毁 UNREGISTER
    /// </summary>
    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("getFamilyList", OnAddFamilyList);
            mModel.RemoveObserver("findFamilySucceed", OnAddFamilyListFind);
            mModel.RemoveObserver("changeSelectedFamilyState", OnChangeSelecteFamilyState);
            mModel.RemoveObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);
            // Without this reset, the next opening would request the page after the last one
            // loaded.
            mModel.page = 0;
        }
    }

    /// <summary>
    /// 拖动列表界面判断箭头上下方向有没有显示
    /// </summary>
    private void DragScrollView()
    {
        // 左下角开始的顶部值
        bottomNum = mScrollView.bounds.size.y - topNum - 22f;
        if (mScrollView.transform.localPosition.y < bottomNum && mScrollView.transform.localPosition.y > topNum)
        {
            mSprTop.gameObject.SetActive(true);
            mSprBottom.gameObject.SetActive(true);
        }
        else if(mScrollView.transform.localPosition.y >= bottomNum)
        {
            mSprTop.gameObject.SetActive(true);
            mSprBottom.gameObject.SetActive(false);
        }
        else if(mScrollView.transform.localPosition.y <= topNum)
        {
            mSprTop.gameObject.SetActive(false);
            mSprBottom.gameObject.SetActive(true);
        }
    }

    //=================================================================== LOGIC ZONE

    /// <summary>
    /// 请求所有联盟数据成果 
    /// 该接口为累加添加 不会一次清除
    /// </summary>
    /// <param name="data"></param>
    private void OnAddFamilyList(object data)
    {
        AllPerFamilyValue[] _values = data as AllPerFamilyValue[];
        // An empty reply only shows the "no alliance" tip and leaves the current rows as they are;
        // an empty answer to a "more" request only ends that request, as the rows stay listed.
        if (_values == null || _values.Length == 0)
        {
            if (isMore)
            {
                isMore = false;
                return;
            }
            mLblTips.gameObject.SetActive(true);
            return;
        }
        else
        {
            mLblTips.gameObject.SetActive(false);//发送过数据就直接制空
        }
        // 这里 list DataProvider 应该是由请求的次数替换插入
        if (mModel.page > 1)
        {
            mLastPanelPosition = mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject.transform.localPosition;
            mList.DataProvider.RemoveAt(mList.DataProvider.Count - 1);
        }
        else
        {
            mList.DataProvider.Clear();
            // On the first page the list is cleared and the first alliance becomes the selection.
            mModel.nowFamilySelectedID = _values[0].Id;
        }
        int i;
        for (i = 0; i < _values.Length; ++i)
        {
            AllPerFamilyData _mData = new AllPerFamilyData();
            _mData.familyValue = _values[i];
            _mData.isMore = false;
            // Numbering runs across pages at 10 rows per page. For example, page 2, i = 0 gives (2
            // - 1) * 10 + 0 + 1 = 11.
            _mData.index = (mModel.page - 1) * 10 + i + 1;
            // The row matching the stored selection id is marked and kept as nowFamilyValue, so a
            // later deselect can update it.
            if (_values[i].Id == mModel.nowFamilySelectedID)
            {
                _mData.isSelected = true;
                mModel.nowFamilyValue = _mData;
            }
            mList.DataProvider.Add(_mData);
        }
        // A "more" row is always appended, numbered after the last real row; a page of 10 on page
        // 1 gives it index 11.
        AllPerFamilyData _moreData = new AllPerFamilyData();
        _moreData.isMore = true;
        _moreData.index = (mModel.page - 1) * 10 + i + 1;
        mList.DataProvider.Add(_moreData);
        if (mModel.page > 1)
        {
            // The saved position is restored, the clip offset is set with y shifted by 50, and the
            // panel springs to y + 1 with strength 5, so appending does not jump the view back to
            // the top.
            mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject.transform.localPosition = mLastPanelPosition;
            mList.transform.parent.GetComponent<UIScrollView>().panel.clipOffset = new Vector2(mLastPanelPosition.x, -mLastPanelPosition.y + 50);
            SpringPanel.Begin(mList.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector2(mLastPanelPosition.x, mLastPanelPosition.y + 1), 5);
        }
        else if (mModel.isAnimate1)
        {
            // 从第二位开始动画
            mList.InvalidAnimateNow(2);
            // The animation plays once per opening, until FamilyController's OnDestroy sets the
            // flag again.
            mModel.isAnimate1 = false;
        }

        // 判断 如果没有建联盟等级限制不可点击
        if (mModel.canCreateFamily == 0)
        {
            // A canCreateFamily value of 0 disables the create button.
            mBtnSet.isEnabled = false;
        }
        else
        {
            mBtnSet.isEnabled = true;
        }
        // 显示箭头
        DragScrollView();

        // 如果是请求更多 强制显示向上箭头
        if (isMore)
        {
            mSprTop.gameObject.SetActive(true);
            isMore = false;
        }

        // A first page with two or fewer alliances hides the bottom arrow.
        if (_values.Length <= 2 && !isMore&& mModel.page == 1)
        {
            mSprBottom.gameObject.SetActive(false);
        }
    }

    private void OnChangeSelected(string type, object data)
    {
        // Row and popup events are dispatched by type string, and data's type depends on the
        // event.
        if (type == "getFamilyMore")
        {
            // isMore must be set before the request so the response is handled as an appended
            // page.
            isMore = true;
            mModel.RequestGetAllFamily(mModel.page + 1);
        }
        else if (type == "changeFamilySelected")
        {
            // The previous row is deselected and redrawn, then the new row is selected and
            // redrawn, and its id is stored. The open-message request's reply opens the public
            // information popup.
            mModel.nowFamilyValue.isSelected = false;
            mList.DataProvider.UpdateItem(mModel.nowFamilyValue);
            AllPerFamilyData _mData = data as AllPerFamilyData;
            _mData.isSelected = true;
            mList.DataProvider.UpdateItem(_mData);
            mModel.nowFamilyValue = _mData;
            mModel.nowFamilySelectedID = _mData.familyValue.Id;
            // 选中 查看该联盟的开放信息
            mModel.DoGetFamilyOpenMessage(mModel.nowFamilySelectedID);
        }
        else if (type == "JoinFamily")
        {
            // data is an alliance id; an id of 0 or below shows the "select an alliance first"
            // alert instead of sending a request.
            int _famId = (int)data;
            if (_famId > 0)
            {
                mModel.RequestJoinFamily(_famId);
            }
            else
            {
                LabelAlert.Show("family_xianxuanzelianmeng", null, 1.5f, 888);
            }

        }
        else if (type == "CheckOtherFamilyMember")
        {
            int _otherFamilyId = (int)data;
            // _sign is 1 only for the user's own family. mIsCheckPower tells
            // GetFamilyPowerOrderSucceed whether to open the member list or the power ranking.
            int _sign = (_otherFamilyId != GlobalModel.GetUser().family_id) ? 0 : 1;
            mIsCheckPower = false;
            mModel.DoGetFamilyPowerOrder(_otherFamilyId, _sign);
        }
        else if (type == "CheckFamilyMemberPower")
        {
            int _otherFamilyId = (int)data;
            int _sign = (_otherFamilyId != GlobalModel.GetUser().family_id) ? 0 : 1;
            mIsCheckPower = true;
            mModel.DoGetFamilyPowerOrder(_otherFamilyId, _sign);
        }
        else if (type == "CheckOtherFamilyPublicMessage")
        {
            int _familyId = (int)data;
            int _isSelf = (_familyId != GlobalModel.GetUser().family_id) ? 0 : 1;
            // Asks for board page 1, with _isSelf marking the user's own alliance.
            mModel.DoGetFamilyBoard(_familyId, 1, _isSelf, 1);
        }
    }


    /// <summary>
    /// 搜索后显示在列表上
    /// </summary>
    /// <param name="data"></param>
    private void OnAddFamilyListFind(object data)
    {
        AllPerFamilyValue[] _values = data as AllPerFamilyValue[];
        // A search replaces the whole list. Rows get index -1, the first result is selected, and
        // no "more" row is added, so search results are not paged.
        mList.DataProvider.Clear();
        if (_values != null && _values.Length > 0)
        {
            mLblTips.gameObject.SetActive(false);
            for (int i = 0; i < _values.Length; ++i)
            {
                AllPerFamilyData _mData = new AllPerFamilyData();
                _mData.familyValue = _values[i];
                _mData.isMore = false;
                _mData.index = -1;
                if (i == 0)
                {
                    mModel.nowFamilySelectedID = _values[i].Id;
                    _mData.isSelected = true;
                    mModel.nowFamilyValue = _mData;
                }


                mList.DataProvider.Add(_mData);
            }
        }
        else
        {
            // An empty result clears the selection to id 0 with an empty data object, which
            // OnClickJoin treats as "nothing selected".
            mModel.nowFamilySelectedID = 0;
            mModel.nowFamilyValue = new AllPerFamilyData();
        }

        // 显示箭头
        mSprTop.gameObject.SetActive(false);

		// More than three results show the bottom arrow; the top arrow is always hidden after a
		// search.
		if (_values != null && _values.Length > 3)
        {

            mSprBottom.gameObject.SetActive(true);
        }
        else
        {
            mSprBottom.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更改联盟申请界面
    /// </summary>
    /// <param name="data"></param>
    private void OnChangeSelecteFamilyState(object data)
    {
        // data is an alliance id. Only the first row with that id is marked as applied ("1") and
        // redrawn; null rows are skipped.
        int nowId = (int)data;
        foreach (AllPerFamilyData _mData in mList.DataProvider)
        {
            if (_mData != null && _mData.familyValue.Id == nowId)
            {
                _mData.familyValue.Have_apply = "1";
                mList.DataProvider.UpdateItem(_mData);
                break;
            }
        }
    }

    private void OnGetFamilyOpenMessageSucceed(object data)
    {
        AllFamilyOpenMessageValue _value = data as AllFamilyOpenMessageValue;
        // The popup gets OnChangeSelected as its handler, so its buttons go through the same
        // type-string dispatch as list rows.
        FamilyPublicInformationPopup.Show(_value, OnChangeSelected, 1);
    }

    private void OnClickCancel() // 还原显示
    {
        AudioManager.PlayButtonSound();
        // Reloads page 1 and empties the field only when the first search field holds text.
        if (mInput1.value != string.Empty)
        {
            mModel.page = 0;
            mModel.RequestGetAllFamily(mModel.page + 1);
            mInput1.value = string.Empty;
        }
       
    }

    /// <summary>
    /// 建立家族按钮点击回调函数
    /// </summary>
    private void OnClickSet()
    {
        AudioManager.PlayButtonSound();
        // The level limit is parsed from the language table, and the same text is placed into the
        // warning message; a non-numeric value would make int.Parse throw.
        if (mCityModel.townLevel < int.Parse(XmlModel.GetLanguage("family_create_level")))
        {
            LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_create_tips"), XmlModel.GetLanguage("family_create_level")), null, 1.5f, 888);
            return;
        }
        // The create popup opens with check on, a join level parsed from "family_join_level" and
        // an empty description, and hands its result to OnCreateFamily.
        FamilySetWinData _data = new FamilySetWinData();
        _data.is_check = 1;
        _data.level = int.Parse(XmlModel.GetLanguage("family_join_level"));
        _data.desc = string.Empty;
        FamilyCreateSetPopup.Show(XmlModel.GetLanguage("family_create_name"), _data, OnCreateFamily);
    }

    private void OnClickJoin()
    {
        AudioManager.PlayButtonSound();
        if (mModel.nowFamilySelectedID != 0)
        {

            // An application already sent ("1") makes this button cancel it instead.
            if (mModel.nowFamilyValue.familyValue.Have_apply == "1")
            {
                mModel.RequestCancelJoin(mModel.nowFamilySelectedID);
            }
            else
            {
                mModel.RequestJoinFamily(mModel.nowFamilySelectedID);
            }
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("family_selected_null"), string.Empty, 1);
        }
    }


    private void OnCreateFamily(string name, object data)
    {
        // The popup's data is passed on as an ASObject to the create request.
        ASObject _data = data as ASObject;
        mModel.RequestCreateFamily(_data);
    }

    private void OnClickFind1()
    {
        AudioManager.PlayButtonSound();
        // An empty field resets page to 0 and reloads the first page instead of searching.
        if (mInput1.value != string.Empty)
        {
            mModel.RequestFindFamily(mInput1.value, 1);
        }
        else
        {
            // 还原显示
            mModel.page = 0;
            mModel.RequestGetAllFamily(mModel.page + 1);
        }
    }

    private void OnClickFind2()
    {
        AudioManager.PlayButtonSound();
        if (mInput2.value != string.Empty)
        {
            // Searches with mode 2, unlike the first field's mode 1.
            mModel.RequestFindFamily(mInput2.value, 2);
        }
        else
        {
            // 还原显示
            mModel.page = 0;
            mModel.RequestGetAllFamily(mModel.page + 1);
        }
    }

    private void OnFindFamily(object data)
    {
        string _str = data.ToString();
        // The text is stored as findName before a mode 1 search is sent.
        mModel.findName = _str;
        mModel.RequestFindFamily(_str, 1);
    }


    private void GetFamilyPowerOrderSucceed(object data)
    {
        PresultFamilyPowerListValue _value = data as PresultFamilyPowerListValue;
        // mIsCheckPower was set by the row event that made the request.
        if (!mIsCheckPower)
        {
            FamilyMemberListPopup.Show(4, null, _value);
        }
        else
        {
            FamilyPowerRankPopup.Show(_value);
        }
    }

    /// <summary>
    /// 提交事件的逻辑
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void Handler(string type, object data)
    {
        // Handles board popup events. "WriteFamilyBoard" posts to the selected alliance,
        // "LoadFamilyBoard" asks for the page after NowMessagePage, and "LeaveFamilyBoard" resets
        // the page to 1 so the next opening starts at the first page.
        if (type == "WriteFamilyBoard")
        {
            string _str = data.ToString();
            mModel.DoWriteFamilyBoard(mModel.nowFamilyValue.familyValue.Id, _str, 1);
        }
        else if(type == "LoadFamilyBoard")
        {
            int _ii = mModel.NowMessagePage + 1;
            int _sign = (mModel.nowFamilyValue.familyValue.Id != GlobalModel.GetUser().family_id) ? 0 : 1;
            mModel.DoGetFamilyBoard(mModel.nowFamilyValue.familyValue.Id, _ii, _sign, 1);
        }
        else if (type == "LeaveFamilyBoard")
        {
            mModel.NowMessagePage = 1;
        }
    }

    private void OnGetOpenFamilyBoardSucceed(object data)
    {
        FamilyDiplomaticMessagePopup.Show(data, Handler);
    }

    private void OnOpenNextPageFamilyBoardSucceed(object data)
    {
        FamilyDiplomaticMessagePopup.AddNextPageMsg(data);
    }

    private void OnGetWriteFamilyBoardSucceed(object data)
    {
        string _str = data.ToString();
        // A local entry is built from the posted text and the current user's family id, nickname
        // and place, with huid, name and pnam left empty, and then added to the open popup.
        AllFamilyBoardValue _value = new AllFamilyBoardValue();
        _value.msg = _str;
        _value.huid = string.Empty;
        _value.family_id = GlobalModel.GetUser().family_id;
        _value.name = string.Empty;
        _value.pnam = string.Empty;
        _value.nickname = GlobalModel.GetUser().nickname;
        _value.family_place = GlobalModel.GetUser().family_place;
        FamilyDiplomaticMessagePopup.AddMsg(_value);
    }
}
