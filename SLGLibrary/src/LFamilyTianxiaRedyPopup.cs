/*
 * Runs the family Tianxia ready-room popup: a 16-slot formation grid, the list of registered
 * members, a family chat panel, and a countdown to the war. Start wires up the UI and subscribes
 * to ChatModel and RankingModel. CommitData depends on Start having run; it redraws everything
 * from the FamilyTianxiaRedyPopup data and restarts a one-second timer. Incoming family chat
 * messages go into a recycled pool of at most 30 renderers. Clicking a filled slot asks
 * RankingModel for that player, and the reply opens a player-info popup. When the countdown
 * reaches exactly zero, the war-opening request is sent to FamilyModel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    internal class LFamilyTianxiaRedyPopup : LSharpBehaviour
    {
        /// <summary>
        /// CommitData reads this script's mData and consumes its isNeedAddTime and isSendMessage
        /// flags.
        /// </summary>
        private FamilyTianxiaRedyPopup mMain;
        private FamilyModel mModel;
        private ChatModel mChatModel;
        private RankingModel mRankingModel;

        private UILabel mLblTopTitle;
        private UILabel mLblMemberTitle;
        private UILabel mLblChangeBtn;
        private UILabel mLblTimeTitle;
        private UILabel mLblTime;
        private UILabel mLblSendBtn;

        private UIButton mBtnChange;
        private UIButton mBtnSend;
        private UIButton mBtnClose;
        private UIButton mBtnDesc;

        private UIScrollView mScrollView;
        private UILayoutBox mLayout;
        /// <summary>
        /// Chat renderers in display order, oldest first; OnRecvSucceed keeps this at no more than
        /// 30 entries.
        /// </summary>
        private List<UIFamilyTianxiaChatMessageRenderer> mRenders;

        private UIInput mInput;
        private GameObject mRenderPrefab;

        private UIListContent mListMember;
        /// <summary>
        /// Exactly 16 slot renderers, where the list index is the formation position (Pos).
        /// </summary>
        private List<UIFamilyTianxiaHeadItemRenderer> mListRender;

        private GameObject mFacePanel;
        private UIButton mBtnFace;
        private UIGrid mFaces;

        private GameObject mGoHead;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);

            mMain = mScript as FamilyTianxiaRedyPopup;
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<FamilyModel>();
            mChatModel = ModelManager.GetModel<ChatModel>();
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

            mScrollView = UnityHelper.GetObject(transform, "Right/ListTalk").GetComponent<UIScrollView>();
            mLayout = UnityHelper.GetObject(transform, "Right/ListTalk/LayOut").GetComponent<UILayoutBox>();
            mRenders = new List<UIFamilyTianxiaChatMessageRenderer>();
            mRenderPrefab = AssetManager.LoadAtModule("FamilyTianxiaChatMessageRenderer", "Family");

            mInput = UnityHelper.GetObject(transform, "Right/TalkInput").GetComponent<UIInput>();

            mListMember = UnityHelper.GetObject(transform, "Top/ListMember/List").GetComponent<UIListContent>();
            mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaRedyHeadItemRenderer", "Family");
            mListMember.DataProvider = new ListCollection();

            mListRender = new List<UIFamilyTianxiaHeadItemRenderer>();
            // The prefab needs children named FamilyTianxiaRedyHeadItemRenderer0 through
            // FamilyTianxiaRedyHeadItemRenderer15, one per slot.
            for (int i = 0; i < 16; i++)
            {
                mListRender.Add(UnityHelper.GetObject(transform, "Left/ListMiddle/List/FamilyTianxiaRedyHeadItemRenderer" + i).GetComponent<UIFamilyTianxiaHeadItemRenderer>());
                mListRender[i].eventHandler = OnClickPlayer;
            }

            EventDelegate.Add(mBtnChange.onClick, OnClickChange);
            EventDelegate.Add(mBtnSend.onClick, OnClickSend);
            EventDelegate.Add(mBtnClose.onClick, Close);
            EventDelegate.Add(mBtnDesc.onClick, OnClickDesc);

            mFacePanel = UnityHelper.GetObject(transform, "FacePanel");
            mBtnFace = UnityHelper.GetButton(transform, "Btn_face");
            mFaces = UnityHelper.GetObject(mFacePanel.transform, "Grid").GetComponent<UIGrid>();
            // Passing true includes inactive children, so the face buttons get hooked up even
            // though the panel is hidden right after.
            foreach (UIButton each in mFaces.GetComponentsInChildren<UIButton>(true))
            {
                UIEventListener.Get(each.gameObject).onClick = OnFace;
            }
            mFacePanel.SetActive(false);
            // The face button toggles the panel; picking a face hides it again in OnFace.
            EventDelegate.Add(mBtnFace.onClick, () =>
            {
                mFacePanel.SetActive(!mFacePanel.activeSelf);
            });

            mGoHead = UnityHelper.GetObject(transform, "Top/HeadGroup");

            base.Start();
        }

        private void OnClickPlayer(string type, object data)
        {
            BattleTeamMemberListValue value = data as BattleTeamMemberListValue;
            // CommitData fills blank slots with a newly constructed BattleTeamMemberListValue;
            // only a positive User_id triggers the player lookup.
            if (value.User_id > 0)
            {
                mRankingModel.RankingPlayerInfo(value.User_id);
            }
        }

        /// <summary>
        /// Handles the reply to RankingPlayerInfo. The first entry of list_vo is copied field by
        /// field into a DefianterValue, including heroes when present, and shown in the arena
        /// player-info popup.
        /// </summary>
        private void OnShowPlayer(object data)
        {
            RankHeroListValue value = data as RankHeroListValue;

            DefianterValue dev = new DefianterValue();
            // When the player has no heroes, hero_info is left as constructed.
            if (value.list_vo[0].hero_info != null && value.list_vo[0].hero_info.Length > 0)
            {
                dev.hero_info = new DeheroValue[value.list_vo[0].hero_info.Length];
                for (int i = 0; i < value.list_vo[0].hero_info.Length; i++)
                {
                    dev.hero_info[i] = new DeheroValue();
                    dev.hero_info[i].hero_id = value.list_vo[0].hero_info[i].hero_id;
                    dev.hero_info[i].hero_lv = value.list_vo[0].hero_info[i].hero_lv;
                    dev.hero_info[i].quality = value.list_vo[0].hero_info[i].quality;
                    dev.hero_info[i].star = value.list_vo[0].hero_info[i].star;
                }
            }
            dev.familyname = value.list_vo[0].familyname;
            dev.level = value.list_vo[0].level;
            dev.nickname = value.list_vo[0].nickname;
            dev.order_num = value.list_vo[0].order_num;
            dev.pic = value.list_vo[0].pic;
            dev.power = value.list_vo[0].power;
            dev.user_id = value.list_vo[0].user_id;
            dev.huid = value.list_vo[0].huid;
            dev.form_id = value.list_vo[0].form_id;

            ArenaPlayerInfoPopup.Show(dev, -1, -1);
        }

        private void OnFace(GameObject go)
        {
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null)
            {
                // The face is appended as #name# to any text already typed and sent at once, so
                // the typed text goes out in the same message.
                mInput.value = mInput.value + "#" + sprite.spriteName + "#";
                OnClickSend();
                mFacePanel.SetActive(false);
            }
        }

        private void OnRecvSucceed(object data)
        {
            ChatValue value = data as ChatValue;
            // Only family-channel messages are shown here; messages on other channels are ignored.
            if (value.channelId == ChatChannelTag.FAMILY)
            {
                //logic and create item
                UIFamilyTianxiaChatMessageRenderer script = null;
                // Once 30 renderers exist, the oldest one (index 0) is reused for the new message
                // instead of creating another, so the panel keeps the latest 30 messages.
                if (mRenders.Count >= 30)
                {
                    script = mRenders[0];
                    // The recycled renderer is moved to the last sibling, so the layout puts it at
                    // the bottom.
                    script.transform.parent = mLayout.transform;
                    script.transform.SetAsLastSibling();
                    mRenders.RemoveAt(0);
                }
                else
                    script = CreateRender();
                mRenders.Add(script);
                script.Data = value; script.Validate();

                // Layout runs before UpdateScroll so the bounds it reads include the new message.
                mLayout.Layout();

                //scroll to target item
                UpdateScroll(false);
            }
        }

        void UpdateScroll(bool rebuild)
        {
            //if height > 330, auto scroll
            if (mLayout.bounds.size.y > 330)
            {
                Vector2 pivotOffset = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);
                mScrollView.InvalidateBounds();
                mScrollView.SetDragAmount(pivotOffset.x, 1f - pivotOffset.y, false);
            }
        }

        private UIFamilyTianxiaChatMessageRenderer CreateRender()
        {
            // The new renderer is parented to the layout with zero position and unit scale;
            // mLayout.Layout positions it afterwards.
            GameObject itemBox = UnityEngine.Object.Instantiate(mRenderPrefab) as GameObject;
            itemBox.transform.parent = mLayout.transform;
            itemBox.transform.localPosition = Vector3.zero;
            itemBox.transform.localScale = Vector3.one;
            return itemBox.GetComponent<UIFamilyTianxiaChatMessageRenderer>();
        }

        private void OnClickChange()
        {
            AudioManager.PlayButtonSound();

            // Only family_place 1 may change the formation; any other member gets an alert
            // instead.
            if (GlobalModel.GetUser().family_place == 1)
            {
                FamilyTianxiaChangePopup.Show(mMain.mData, null, gameObject.transform);
            }
            else
            {
                Alert.Show(XmlModel.GetLanguage("family_tianxiaJustLeaderCanOpen"));
            }
        }

        private void OnClickDesc()
        {
            // The language text stores line breaks as a backslash followed by n, and these are
            // turned into real newlines.
            LabelScrollPopup.Show(XmlModel.GetLanguage("family_tianxiaDescFight").Replace("\\n", "\n"), "", null, true);
        }

        private void OnClickSend()
        {
            AudioManager.PlayButtonSound();

            // Empty input sends nothing; after a send the field is cleared for the next message.
            if (mInput.value == "") return;

            mChatModel.RequestSend(mInput.value, ChatChannelTag.FAMILY, "");
            mInput.value = "";
        }

        protected void CommitData()
        {
            // The timer is always removed first and re-added only while Countdown is positive. A
            // zero or negative countdown therefore leaves the time label blank and no tick
            // running.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            if (mMain.mData != null)
            {
                if (mMain.mData.Countdown > 0)
                {
                    UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1f);
                    // Open sets isNeedAddTime, so the first commit after opening adds 10 seconds
                    // once (for example, 50 becomes 60). The flag is cleared so later commits
                    // don't add more.
                    if (mMain.isNeedAddTime)
                    {
                        mMain.mData.Countdown += 10;
                        mMain.isNeedAddTime = false;
                    }
                }
                else
                {
                    mLblTime.text = "";
                }

                mListMember.DataProvider.Clear();
                if (mMain.mData.List_register != null && mMain.mData.List_register.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.List_register.Length; i++)
                    {
                        mListMember.DataProvider.Add(mMain.mData.List_register[i]);
                    }

                    // More than 5 registered members hides the head group; 5 or fewer, or none,
                    // shows it.
                    if (mMain.mData.List_register.Length > 5)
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

                // All 16 slots are reset to blank values before troupe members are placed, so a
                // slot vacated since the last commit shows empty.
                for (int i = 0; i < 16; i++)
                {
                    mListRender[i].Data = new BattleTeamMemberListValue();
                }
                if (mMain.mData.List_troupe != null && mMain.mData.List_troupe.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.List_troupe.Length; i++)
                    {
                        // Pos is used directly as the slot index, so it has to be between 0 and
                        // 15.
                        mListRender[mMain.mData.List_troupe[i].Pos].Data = mMain.mData.List_troupe[i];
                    }
                }

                // One-shot announcement: the flag is cleared before sending, so the
                // nickname-plus-text message goes out once each time the flag is set.
                if (mMain.isSendMessage)
                {
                    mMain.isSendMessage = false;
                    mChatModel.RequestSend(GlobalModel.GetUser().nickname+XmlModel.GetLanguage("family_tianxiaSelfInWar"), ChatChannelTag.FAMILY, "");
                }
            }
        }

        private void UpdateEndTimer()
        {
            // The Countdown in mMain.mData drops by one per tick. Reaching exactly 0 stops the
            // timer and requests the war to open, while a negative value only stops the timer and
            // blanks the label.
            if (mMain.mData.Countdown > 0)
            {
                mMain.mData.Countdown--;
                mLblTime.text = TimeHelper.GetString(mMain.mData.Countdown);
            }
            else if (mMain.mData.Countdown == 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                mModel.RequestOpenTianxiaWar();
                mLblTime.text = "";
            }
            else
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                mLblTime.text = "";
            }
        }

        private void Open(Transform parent = null)
        {
            // Marks the next CommitData to extend the countdown by 10 seconds, then hands this
            // object to PopupManager under the given parent.
            mMain.isNeedAddTime = true;
            PopupManager.AddPopup(gameObject, true, true, parent);
        }

        private void Close()
        {
            AudioManager.PlayCloseSound();
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            FamilyTianxiaRedyPopup.mInstance = null;
            PopupManager.RemovePopup(gameObject);
        }

        protected override void OnDestroy()
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            // Both models are assigned in Start, hence the null checks for an object destroyed
            // before Start ran. FamilyModel gets no observers in this class, so none are removed
            // from it.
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
}
