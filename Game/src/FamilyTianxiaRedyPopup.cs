/*
 * Singleton popup: Show instantiates the prefab once, keeps it in mInstance, then assigns a
 * FamilyBattleTeamMemberValue and calls InvalidNow so CommitData redraws. CommitData fills the
 * registered-member list, places troupe members into 16 fixed head slots by their Pos, and runs a
 * countdown timer that asks FamilyModel to open the war once it reaches zero. Start subscribes to
 * ChatModel "RecvSucceed" to append family-channel messages to a chat log of at most 30 recycled
 * renderers, and to RankingModel "Player_info" to open a player popup after a head slot is
 * clicked. Close and OnDestroy remove the timer, and OnDestroy also unregisters both observers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 家族弹出
/// </summary>
public class FamilyTianxiaRedyPopup : UIAutoCommitBehaviour
{
    //------------------------------------------static---------------------------------
    public static FamilyTianxiaRedyPopup mInstance;
    //--------------------------------------------------------------------------

    //--------------------------------变量---------------------------------

    public FamilyBattleTeamMemberValue mData;

    /// <summary>
    /// Models are fetched in Start; OnDestroy checks the chat and ranking ones for null before
    /// unregistering.
    /// </summary>
    FamilyModel mModel;
    ChatModel mChatModel;
    RankingModel mRankingModel;

    //顶部标题
    UILabel mLblTopTitle;
    //成员标题
    UILabel mLblMemberTitle;
    //更换按钮
    UILabel mLblChangeBtn;
    //下次战斗时间
    UILabel mLblTimeTitle;
    //下次战斗时间LABEL
    UILabel mLblTime;
    //发送按钮
    UILabel mLblSendBtn;

    //更换按钮
    UIButton mBtnChange;
    //发送按钮
    UIButton mBtnSend;
    //关闭界面
    UIButton mBtnClose;
    //详细说明按钮
    UIButton mBtnDesc;

    UIScrollView mScrollView;
    UILayoutBox mLayout;

    /// <summary>
    /// Chat renderers in display order, oldest first; once 30 exist, OnRecvSucceed reuses the first
    /// one instead of creating more.
    /// </summary>
    List<UIFamilyTianxiaChatMessageRenderer> mRenders;
    UIInput mInput;
    GameObject mRenderPrefab;

    UIListContent mListMember;

    /// <summary>
    /// Sixteen fixed head slots found by name suffix 0 to 15; CommitData indexes them by each
    /// troupe member's Pos.
    /// </summary>
    List<UIFamilyTianxiaHeadItemRenderer> mListRender;

    //是否群聊
    public bool isSendMessage = false;

    /// <summary>
    /// Set by Open so that the first CommitData with a positive Countdown adds 10 seconds to it,
    /// after which it is cleared; a Countdown of 50 becomes 60.
    /// </summary>
    public bool isNeedAddTime = false;

    /// <summary>
    /// Hidden grid of face buttons; a click appends the button's sprite name between # marks to the
    /// input and sends it at once.
    /// </summary>
    GameObject mFacePanel;
    UIButton mBtnFace;
    UIGrid mFaces;

    /// <summary>
    /// Shown when there are five or fewer registered members, hidden when there are more than five.
    /// </summary>
    GameObject mGoHead;

    UIButton mBtnOut;
    UILabel mLblOut;

    //-----------------------------------------------------------------------

    //-------------------------------------初始化-----------------------------------
    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mChatModel = ModelManager.GetModel<ChatModel>();
        // Both observers added here are removed again in OnDestroy.
        mChatModel.AddObserver("RecvSucceed", OnRecvSucceed);

        mRankingModel = ModelManager.GetModel<RankingModel>();
        mRankingModel.AddObserver("Player_info", OnShowPlayer);

        mLblTopTitle = UnityHelper.GetLabel(transform, "Top/Title/Label");
        mLblMemberTitle = UnityHelper.GetLabel(transform, "Top/Label");
        mLblChangeBtn = UnityHelper.GetLabel(transform, "Left/ListMiddle/Btn_change/Label");
        mLblTimeTitle = UnityHelper.GetLabel(transform, "Right/TimeTitle");
        mLblTime = UnityHelper.GetLabel(transform, "Right/Time");
        mLblSendBtn = UnityHelper.GetLabel(transform, "Right/Btn_send/Label");

        mLblTopTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");
        mLblMemberTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");
        mLblChangeBtn.text = XmlModel.GetLanguage("family_tianxiaMemberChange");
        mLblTimeTitle.text = XmlModel.GetLanguage("family_tianxiaNextTime");
        mLblSendBtn.text = XmlModel.GetLanguage("family_tianxiaSend");

        mBtnChange = UnityHelper.GetButton(transform, "Left/ListMiddle/Btn_change");
        mBtnSend = UnityHelper.GetButton(transform, "Right/Btn_send");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnDesc = UnityHelper.GetButton(transform, "Left/ListMiddle/Btn_desc");

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "Right/ListTalk");
        mLayout = UnityHelper.Get<UILayoutBox>(transform, "Right/ListTalk/LayOut");

        mRenders = new List<UIFamilyTianxiaChatMessageRenderer>();

        mRenderPrefab = AssetManager.LoadAtModule("FamilyTianxiaChatMessageRenderer", "Family");

        mInput = UnityHelper.Get<UIInput>(transform, "Right/TalkInput");

        mListMember = UnityHelper.Get<UIListContent>(transform, "Top/ListMember/List");
        mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaRedyHeadItemRenderer", "Family");

        // The provider must exist before CommitData, which clears and refills it on every commit.
        mListMember.DataProvider = new ListCollection();

        mListRender = new List<UIFamilyTianxiaHeadItemRenderer>();
        // Slots are looked up by the names FamilyTianxiaRedyHeadItemRenderer0 through
        // FamilyTianxiaRedyHeadItemRenderer15, and each forwards clicks to OnClickPlayer.
        for (int i = 0; i < 16; i++)
        {
            mListRender.Add(UnityHelper.Get<UIFamilyTianxiaHeadItemRenderer>(transform, "Left/ListMiddle/List/FamilyTianxiaRedyHeadItemRenderer" + i));
            mListRender[i].eventHandler = OnClickPlayer;
        }

        EventDelegate.Add(mBtnChange.onClick, OnClickChange);
        EventDelegate.Add(mBtnSend.onClick, OnClickSend);
        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnDesc.onClick, OnClickDesc);

        mFacePanel = UnityHelper.GetObject(transform, "FacePanel");
        mBtnFace = UnityHelper.GetButton(transform, "Btn_face");
        mFaces = UnityHelper.Get<UIGrid>(mFacePanel.transform, "Grid");
        // Passing true includes inactive children, so every face button gets its handler whatever
        // the panel's active state.
        foreach (UIButton btn in mFaces.GetComponentsInChildren<UIButton>(true))
        {
            UIEventListener.Get(btn.gameObject).onClick = OnFace;
        }
        mFacePanel.SetActive(false);
        // The face button only toggles the panel; OnFace closes it after a face is sent.
        EventDelegate.Add(mBtnFace.onClick, (() =>
        {
            mFacePanel.SetActive(!mFacePanel.activeSelf);
        }));



        mGoHead = UnityHelper.GetObject(transform, "Top/HeadGroup");

        mBtnOut = UnityHelper.GetButton(transform, "Left/ListMiddle/Btn_out");
        EventDelegate.Add(mBtnOut.onClick, OnClickOut);

        mLblOut = UnityHelper.GetLabel(transform, "Left/ListMiddle/Btn_out/Label");
        mLblOut.text = XmlModel.GetLanguage("family_cityRedyOutBattle");

        base.Start();
    }

    private void OnClickOut()
    {
        mModel.RequestCancelJoinTianxia();
    }


    private void OnClickPlayer(string type, object data)
    {
        BattleTeamMemberListValue val = data as BattleTeamMemberListValue;
        // Only slots with a positive User_id ask RankingModel for player info; OnShowPlayer
        // handles the model's Player_info notification.
        if (val.User_id > 0)
        {
            ModelManager.GetModel<RankingModel>().RankingPlayerInfo(val.User_id);
        }
    }

    private void OnShowPlayer(object data)
    {
        // Only the first entry of list_vo is read; its heroes are copied field by field, and
        // hero_info stays unset when the source has none.
        RankHeroListValue value = data as RankHeroListValue;
        DefianterValue targetHero = new DefianterValue();
        if (value.list_vo[0].hero_info != null && value.list_vo[0].hero_info.Length > 0)
        {
            targetHero.hero_info = new DeheroValue[value.list_vo[0].hero_info.Length];
            for (int i = 0; i < value.list_vo[0].hero_info.Length; i++)
            {
                targetHero.hero_info[i] = new DeheroValue();
                targetHero.hero_info[i].hero_id = value.list_vo[0].hero_info[i].hero_id;
                targetHero.hero_info[i].hero_lv = value.list_vo[0].hero_info[i].hero_lv;
                targetHero.hero_info[i].quality = value.list_vo[0].hero_info[i].quality;
                targetHero.hero_info[i].star = value.list_vo[0].hero_info[i].star;
            }
        }
        targetHero.familyname = value.list_vo[0].familyname;
        targetHero.level = value.list_vo[0].level;
        targetHero.nickname = value.list_vo[0].nickname;
        targetHero.order_num = value.list_vo[0].order_num;
        targetHero.pic = value.list_vo[0].pic;
        targetHero.power = value.list_vo[0].power;
        targetHero.user_id = value.list_vo[0].user_id;
        targetHero.huid = value.list_vo[0].huid;
        targetHero.form_id = value.list_vo[0].form_id;

        PlayerInfoPopup.Show(targetHero.user_id,false);
    }

    private void OnFace(GameObject go)
    {
        // Only GameObjects with a UISprite count; for sprite name "a" the input gains "#a#", and
        // OnClickSend sends the whole input.
        UISprite btn = go.GetComponent<UISprite>();
        if (btn != null)
        {
            mInput.value += "#" + btn.spriteName + "#";
            OnClickSend();
            mFacePanel.SetActive(false);
        }
    }

    private void OnRecvSucceed(object data)
    {
        // Messages on channels other than FAMILY are ignored.
        ChatValue val = data as ChatValue;

        if (val.channelId == ChatChannelTag.FAMILY)
        {
            UIFamilyTianxiaChatMessageRenderer render;
            // Recycling moves the oldest renderer to the end of the list and to the last sibling,
            // so the layout puts it at the bottom.
            if (mRenders.Count >= 30)
            {
                render = mRenders[0];
                render.transform.parent = mLayout.transform;
                render.transform.SetAsLastSibling();
                mRenders.RemoveAt(0);
            }
            else
            {
                // New renderers are created until 30 exist; the 31st message reuses the renderer
                // that held the oldest one.
                render = CreateRender();
            }
            mRenders.Add(render);

            render.Data = val;
            render.Validate();

            // The layout is recomputed after the data is set, and UpdateScroll then reads
            // mLayout.bounds.
            mLayout.Layout();

            UpdateScroll(false);
        }
    }

    private void UpdateScroll(bool rebuild)
    {
        // Scrolls only once content height exceeds 330; shorter content is left where it is.
        if (mLayout.bounds.size.y > 330)
        {
            // The BottomLeft pivot offset is (0, 0), so the drag amount is x 0 and y 1 - 0 = 1,
            // putting the view at the bottom where the newest message sits; InvalidateBounds first
            // lets the new content's size count.
            Vector2 off = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);
            mScrollView.InvalidateBounds();
            mScrollView.SetDragAmount(off.x, 1 - off.y, false);
        }
    }

    private UIFamilyTianxiaChatMessageRenderer CreateRender()
    {
        // Each new renderer is parented under mLayout with zero position and unit scale, so the
        // layout box places it.
        GameObject go = (GameObject)GameObject.Instantiate(mRenderPrefab);
        go.transform.parent = mLayout.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go.GetComponent<UIFamilyTianxiaChatMessageRenderer>();
    }
    private void OnClickChange()
    {
        AudioManager.PlayButtonSound();
        // Only a family_place of 1 opens the change popup; every other value gets the alert
        // instead.
        if (GlobalModel.GetUser().family_place == 1)
        {
            FamilyTianxiaChangePopup.Show(mData, null, gameObject.transform);
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("family_tianxiaJustLeaderCanOpen"));
        }
        
    }
    private void OnClickDesc()
    {
        // Replace turns literal backslash-n sequences in the language text into real line breaks.
        LabelScrollPopup.Show(XmlModel.GetLanguage("family_tianxiaDescFight").Replace("\\n", "\n"));
    }
    private void OnClickSend()
    {
        AudioManager.PlayButtonSound();
        // Empty input sends nothing; otherwise the text goes to the FAMILY channel and the input
        // is cleared, which OnFace relies on too.
        if (mInput.value == string.Empty)
        {
            return;
        }

        mChatModel.RequestSend(mInput.value, ChatChannelTag.FAMILY, string.Empty, 1);
        mInput.value = string.Empty;
    }


    //数据绑定
    protected override void CommitData()
    {
        // Removing the handler first means repeated commits leave at most one UpdateEndTimer
        // registered.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        if (mData != null)
        {
            if (mData.Countdown > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1, -1);
                // The 10-second bonus applies only when Countdown is already positive; with zero
                // or less the flag stays set for a later commit.
                if (isNeedAddTime)
                {
                    mData.Countdown += 10;
                    isNeedAddTime = false;
                }
            }
            else
            {
                mLblTime.text = string.Empty;
            }

            // The registered list is rebuilt on each commit; a null or empty List_register leaves
            // it empty and shows mGoHead.
            mListMember.DataProvider.Clear();
            if (mData.List_register != null && mData.List_register.Length > 0)
            {
                for (int i = 0; i < mData.List_register.Length; i++)
                {
                    mListMember.DataProvider.Add(mData.List_register[i]);
                }
                // Six registered members hide mGoHead; five show it.
                if (mData.List_register.Length > 5)
                {
                    mGoHead.SetActive(false);
                }
                else
                {
                    mGoHead.SetActive(true);
                }
            }
            else
            {
                mGoHead.SetActive(true);
            }

            // Every slot is reset to a fresh value first, so slots not named by any troupe Pos
            // show empty.
            for (int i = 0; i < 16; i++)
            {
                mListRender[i].Data = new BattleTeamMemberListValue();
            }
            if (mData.List_troupe != null && mData.List_troupe.Length > 0)
            {
                for (int i = 0; i < mData.List_troupe.Length; i++)
                {
                    // Pos is used directly as the slot index, so it must be in the range 0 to 15
                    // or indexing throws.
                    mListRender[mData.List_troupe[i].Pos].Data = mData.List_troupe[i];
                }
            }

            //此处判断是否要弹出群聊
            if (isSendMessage)
            {
                // Cleared before sending, so the message goes out once per Show that set the flag.
                isSendMessage = false;
                string send = "S*1*" + GlobalModel.GetUser().nickname;
                mChatModel.RequestSend(send, 2, string.Empty, 0);
            }
        }
    }

    private void UpdateEndTimer()
    {
        // Each tick decrements and shows the new value: from 3 the label reads 2, 1, 0 over three
        // ticks, and the next tick at 0 stops the timer, requests the war opening and clears the
        // label; a negative value just stops and clears.
        if (mData.Countdown > 0)
        {
            mData.Countdown--;
            mLblTime.text = TimeHelper.GetString(mData.Countdown);
        }
        else if (mData.Countdown == 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mModel.RequestOpenTianxiaWar();
            mLblTime.text = string.Empty;
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mLblTime.text = string.Empty;
        }
    }

    //打开当前界面
    void Open(Transform parent = null)
    {
        // The flag set here is consumed by the first CommitData that sees a positive Countdown.
        isNeedAddTime = true;
        PopupManager.AddPopup(gameObject, true, true, parent);
    }
    //关闭当前界面
    void Close()
    {
        AudioManager.PlayCloseSound();
        
        // The timer is removed and mInstance cleared, so the next Show builds a new popup.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(FamilyBattleTeamMemberValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        // Only the first Show creates and opens the popup; later calls just replace mData and
        // redraw the existing one.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyTianxiaRedyPopup", "Family");
            GameObject go = (GameObject)GameObject.Instantiate(prefab);
            mInstance = go.GetComponent<FamilyTianxiaRedyPopup>();

            //传参数
            mInstance.Open(parent);

            //判断是否刚发起报名，弹出群聊
            FamilyModel fm = ModelManager.GetModel<FamilyModel>();
            // FamilyModel's flag is consumed only when the popup is created, and passes to
            // isSendMessage for CommitData.
            if (fm.isSendTianxiaMessage)
            {
                fm.isSendTianxiaMessage = false;
                mInstance.isSendMessage = true;
            }
        }

        // val may be null, in which case CommitData only removes the timer and changes nothing
        // else.
        mInstance.mData = val;

        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    /// <summary>
    /// The null checks cover destruction before Start has fetched the models.
    /// </summary>
    protected new void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        if (mChatModel != null)
        {
            mChatModel.RemoveObserver("RecvSucceed", OnRecvSucceed);
        }
        if (mRankingModel != null)
        {
            mRankingModel.RemoveObserver("Player_info", OnShowPlayer);
        }

    }
}
