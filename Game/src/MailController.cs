/*
 * Runs the mail window: it pulls per-category mail lists from MailModel's cache, shows them in one
 * of two scroll views, and routes clicks to detail popups, deletion, attachment claiming and
 * composing. Each server request goes out through MailModel, and its reply comes back through an
 * observer registered in Start; the callback then patches both the visible ListCollection and the
 * model cache so the two stay in step. mCurValue is the mail most callbacks act on, so it must be
 * set before a request whose reply uses it. The three bottom buttons change meaning with the
 * active tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailController : Controller
{
    /// <summary>
    /// Shared model whose AllEmailCache holds one entry per mail category: index 0 is system, 1 is
    /// friend and 2 is battle.
    /// </summary>
    private MailModel mModel;

    private UILabel mLblTitle;
    private UIButton mBtnClose;
    private UIToggle mTabSystem;
    private UIToggle mTabBattle;
    private UIToggle mTabFriend;
    private UIToggle mTabWrite;
    private UISprite mSpNum;
    private UnityEngine.GameObject mScrollView;
    private UIListContent mListContent;
    /// <summary>
    /// Single collection of EmailData wrappers fed to both list contents; only one of their scroll
    /// views is active at a time, so sharing it is enough.
    /// </summary>
    private ListCollection mListCollection;
    /// <summary>
    /// Mail that is currently selected or being acted on; delete, tag-read and reply paths all read
    /// it and expect it to be non-null.
    /// </summary>
    private EmailData mCurValue;
    private UnityEngine.GameObject mWrite;
    private UnityEngine.GameObject mSimple;
    private UIInput mTitle;
    private UIInput mName;
    private UIInput mContext;
    private UIButton mBtn1;
    private UIButton mBtn2;
    private UIButton mBtn3;
    private UIButton mBtnAdd;
    private ChatModel mChatModel;
    private UILabel mLblNum;
    /// <summary>
    /// Set to 0 by ClickTwoButton or 1 by ClickFourButton before a bulk delete request, and read by
    /// DeleteAllEmailCallBack to decide which mails to drop; at its initial value 2 neither branch
    /// runs there.
    /// </summary>
    private int isDeleteAllBattleMail = 2;
    /// <summary>
    /// Id of a single mail whose attachment is being claimed; stays 0 for claim-all.
    /// </summary>
    private int mMailId = 0;
    /// <summary>
    /// 0 means ClickThreeButton claims one mail's attachment, and 1 means claim all; it is reset to
    /// 1 after each claim.
    /// </summary>
    private int mOneKey = 1;
    private UILabel mLbl1;
    private UILabel mLbl2;
    private UnityEngine.GameObject mScrollView1;
    private UIListContent mListContent1;
    /// <summary>
    /// Spring targets for the two scroll views, 190 units above where each starts, used by
    /// SelectTab to scroll back to the top; a view starting at y = -100 springs to y = 90.
    /// </summary>
    private Vector3 mScrollPosition;
    private Vector3 mScrollPosition1;
    private UILabel mLblTip;

    /// <summary>
    /// Toggles are set up before the buttons because SetButtonData reads mTabWrite, and the buttons
    /// before the inputs because CommmindData enables and disables mBtn1 and mBtn2. The observers
    /// are registered here and must match the removals in OnDestroy.
    /// </summary>
    protected override void Start()
    {
        this.mChatModel = ModelManager.GetModel<ChatModel>();
        this.mModel = ModelManager.GetModel<MailModel>();
        this.mModel.AddObserver("GetFuJian", GetRewardCallBack);
        this.mModel.AddObserver("Update_mail", this.GetAllEmail);
        this.mModel.AddObserver("TagHasRead", this.TagReadCallBack);
        this.mModel.AddObserver("DeleteEmail", this.DeleteEmailCallBack);
        this.mModel.AddObserver("DeleteAllEmail", this.DeleteAllEmailCallBack);
        this.mModel.AddObserver("Send_new_mail", this.WriteMailCallBack);
        this.mModel.AddObserver("ReviewEmail", this.ReviewEmailCallBack);
        this.mLblNum = UnityHelper.GetLabel(transform, "View/simple/num/Label");
        this.mLblTitle = UnityHelper.GetLabel(transform, "View/Title/Label");
        this.mLblTitle.text = XmlModel.GetLanguage("mail_mail");
        this.mLbl1 = UnityHelper.GetLabel(transform, "View/write/name/Label");
        this.mLbl1.text = XmlModel.GetLanguage("mail_label1");
        this.mLbl2 = UnityHelper.GetLabel(transform, "View/write/title/Label");
        this.mLbl2.text = XmlModel.GetLanguage("mail_label2");
        this.mLblTip = UnityHelper.GetLabel(transform, "View/simple/tip");
        this.mLblTip.text = XmlModel.GetLanguage("mail_system_tip");

        this.mBtnClose = UnityHelper.GetButton(transform, "View/close");
        EventDelegate.Add(this.mBtnClose.onClick, this.OnClickClose);
        this.initToggleData();
        this.SetButtonData();
        this.initInputData();

        this.mListCollection = new ListCollection();
        this.mScrollView = UnityHelper.GetObject(transform, "View/simple/ScrollView");
        this.mListContent = UnityHelper.Get<UIListContent>(transform, "View/simple/ScrollView/ListContent");
        this.mListContent.ItemRenderer = AssetManager.LoadAtModule("MailHeadItemRenderer", "Mail");
        this.mListContent.eventHandler = OnClickHead;

        this.mScrollView1 = UnityHelper.GetObject(transform, "View/simple/ScrollView1");
        this.mListContent1 = UnityHelper.Get<UIListContent>(transform, "View/simple/ScrollView1/ListContent");
        this.mListContent1.ItemRenderer = AssetManager.LoadAtModule("MailHeadItemRenderer", "Mail");
        this.mListContent1.eventHandler = OnClickHead;
        this.mScrollPosition = new Vector3(mScrollView.transform.localPosition.x, mScrollView.transform.localPosition.y + 190, mScrollView.transform.localPosition.z);
        this.mScrollPosition1 = new Vector3(mScrollView1.transform.localPosition.x, mScrollView1.transform.localPosition.y + 190, mScrollView1.transform.localPosition.z);
        this.mWrite = UnityHelper.GetObject(transform, "View/write");
        this.mSimple = UnityHelper.GetObject(transform, "View/simple");
        CityController.RemoveFlag("Mail");
        ModelManager.GetModel<GlobalModel>().CheckMoreFlag();
        // Builds the first list straight from the cache, with no request, and then draws the
        // per-tab badges.
        this.GetAllEmail(this.mModel.AllEmailCache);
        UpdateRedDot();
    }

    /// <summary>
    /// Draws or clears a count badge on each mail tab from the unread count held in the cache, at a
    /// fixed offset of 75 by 15 on the tab. Index 2 goes to the battle tab, 1 to friend and 0 to
    /// system.
    /// </summary>
    private void UpdateRedDot()
    {
        if (this.mModel.AllEmailCache[2].num > 0)
        {
            CityController.AddFlag(this.mTabBattle.transform, 75f, 15f, "flag", this.mModel.AllEmailCache[2].num);
        }
        else
        {
            CityController.RemoveFlag(this.mTabBattle.transform);
        }

        if (this.mModel.AllEmailCache[1].num > 0)
        {
            CityController.AddFlag(this.mTabFriend.transform, 75f, 15f, "flag", this.mModel.AllEmailCache[1].num);
        }
        else
        {
            CityController.RemoveFlag(this.mTabFriend.transform);
        }

        if (this.mModel.AllEmailCache[0].num > 0)
        {
            CityController.AddFlag(this.mTabSystem.transform, 75f, 15f, "flag", this.mModel.AllEmailCache[0].num);
        }
        else
        {
            CityController.RemoveFlag(this.mTabSystem.transform);
        }
    }
    private void OnClickClose()
    {
        // Rechecks the global mail flag before closing so outside indicators reflect any mail read
        // here.
        ModelManager.GetModel<GlobalModel>().CheckMailFlag();
        this.mModel.NotifyAnObserver("CLOSE_MAIL_WINDOWS", null);
        this.OnClose();
    }

    /// <summary>
    /// Resets the static map-recipient fields and the preset name, so that the next open starts on
    /// the system tab, because initInputData goes to the write tab only when strName is set.
    /// </summary>
    protected override void OnDestroy()
    {
        MailModel.isMap = 0;
        MailModel.userID = string.Empty;
        if (this.mModel != null)
        {
            this.mModel.RemoveObserver("Update_mail", this.GetAllEmail);
            this.mModel.RemoveObserver("TagHasRead", this.TagReadCallBack);
            this.mModel.RemoveObserver("DeleteEmail", this.DeleteEmailCallBack);
            this.mModel.RemoveObserver("DeleteAllEmail", this.DeleteAllEmailCallBack);
            this.mModel.RemoveObserver("GetFuJian", this.GetRewardCallBack);
            this.mModel.RemoveObserver("Send_new_mail", this.WriteMailCallBack);
            this.mModel.RemoveObserver("ReviewEmail", this.ReviewEmailCallBack);
            this.mModel.strName = string.Empty;
        }


        base.OnDestroy();
    }

    /// <summary>
    /// Rebuilds the shared list for whichever mail tab is on, wrapping each cached EmailValue in a
    /// fresh EmailData. The data must be a List&lt;EmailTypeData&gt; with at least three entries,
    /// indexed 0 system, 1 friend, 2 battle. The counter shows count over a cap of 200 for system
    /// and battle and 100 for friend, so 37 friend mails show "37/100".
    /// </summary>
    private void GetAllEmail(object data)
    {
        List<EmailTypeData> tData = data as List<EmailTypeData>;

        // The collection is cleared before refilling, so any earlier isSelect state is lost.
        this.mListCollection.Clear();

        // System mail uses the first scroll view, while battle and friend share the second.
        this.mScrollView.gameObject.SetActive(mTabSystem.value);
        this.mScrollView1.gameObject.SetActive(mTabBattle.value || mTabFriend.value);

        UnityHelper.GetLabel(this.mBtn2.transform, "Label").text = XmlModel.GetLanguage("mail_allDelete");
        if (this.mTabSystem.value)
        {
            if (tData[0].emailValue != null && tData[0].emailValue.Count > 0)
            {
                for (int i = 0; i < tData[0].emailValue.Count; i++)
                {
                    EmailData tData2 = new EmailData();
                    tData2.emailValue = tData[0].emailValue[i];
                    this.mListCollection.Add(tData2);
                    this.mBtn3.isEnabled = mListCollection.Count > 0;
                }
            }
            UnityHelper.GetLabel(this.mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_allDeleteBattle");
            this.mLblNum.text = this.mListCollection.Count + "/200";
        }
        else if (this.mTabFriend.value)
        {
            if (tData[1].emailValue != null && tData[1].emailValue.Count > 0)
            {
                for (int i = 0; i < tData[1].emailValue.Count; i++)
                {
                    EmailData tData2 = new EmailData();
                    tData2.emailValue = tData[1].emailValue[i];
                    this.mListCollection.Add(tData2);
                }
            }
            UnityHelper.GetLabel(this.mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_allDeleteBattle");
            this.mLblNum.text = this.mListCollection.Count + "/100";
        }
        else if (this.mTabBattle.value)
        {
            if (tData[2].emailValue != null && tData[2].emailValue.Count > 0)
            {
                for (int i = 0; i < tData[2].emailValue.Count; i++)
                {
                    EmailData tData2 = new EmailData();
                    tData2.emailValue = tData[2].emailValue[i];
                    this.mListCollection.Add(tData2);
                }
            }
            UnityHelper.GetLabel(this.mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_allDeleteBattle");
            this.mLblNum.text = this.mListCollection.Count + "/200";
        }

        // Both list contents get the same collection; only the active view's renderer is seen.
        this.mListContent.DataProvider = this.mListCollection;
        this.mListContent1.DataProvider = this.mListCollection;
        this.mBtn1.isEnabled = this.mListCollection.Count > 0;
        this.mWrite.gameObject.SetActive(this.mTabWrite.value);
        this.mSimple.gameObject.SetActive(!this.mTabWrite.value);
        // Button3 is always hidden here; SelectTab and SelectTabWrite show it again where it
        // applies.
        mBtn3.gameObject.SetActive(false);
    }

    /// <summary>
    /// List row events: "ClickIconHead" opens the mail, and "GetFuJian" claims one mail's
    /// attachment from its row.
    /// </summary>
    private void OnClickHead(string type, object data)
    {
        if (type == "ClickIconHead")
        {
            EmailData value = data as EmailData;
            this.UpdateSelected(value);
        }
        else if (type == "GetFuJian")
        {

            // Clears the highlight on the previously selected row before the claimed mail becomes
            // mCurValue, which TagReadCallBack later uses.
            if (this.mCurValue != null && this.mCurValue.isSelect)
            {
                this.mCurValue.isSelect = false;
                this.mListCollection.UpdateItem(this.mCurValue);
            }

            this.mCurValue = data as EmailData;

            mMailId = mCurValue.emailValue.id;
            // mOneKey 0 with a real id makes ClickThreeButton claim only this mail instead of all.
            mOneKey = 0;
            ClickThreeButton();
        }
    }

    /// <summary>
    /// Selects a mail, asks the server to mark it read if unread is 0, and opens the matching
    /// detail popup. The popup is chosen first by the content format, then by tid through the
    /// big-map letter table's letter_type, then by mail type 1 for friend mail, with the system
    /// popup as the fallback.
    /// </summary>
    public void UpdateSelected(EmailData value)
    {
        AudioManager.PlayButtonSound();
        mCurValue = value;
        this.mModel.curValue = mCurValue;
        this.mBtn1.isEnabled = true;
        if (mCurValue.emailValue.unread == 0)
        {
            mModel.ResquetTagRead(mCurValue.emailValue.type, mCurValue.emailValue.id);
        }
        // Content whose six '|' parts start with that token is shown in the system popup even when
        // its tid would route it elsewhere.
        string[] parts = mCurValue.emailValue.content.Split('|');
        if (parts.Length == 6 && parts[0] == "36000075")
        {
            MailSystemDetailPopup.Show(mCurValue, eventhandler, transform);
        }
        else if (mCurValue.emailValue.tid > 36010000)//大地图
        {
            XmlBigMapLetter letterXml = XmlModel.Get<XmlBigMapLetter>(mCurValue.emailValue.tid);
            // Each letter_type listed below picks a popup; any type not listed falls to the short
            // popup, which gets no parent transform.
            if (letterXml.letter_type == 1007)
            {
                MailSystemDetailPopup.Show(mCurValue, eventhandler, transform);
            }
            else if (letterXml.letter_type == 1001 || letterXml.letter_type == 1003 || letterXml.letter_type == 1004 ||letterXml.letter_type==1015)
            {
                MailBigMapDetailPopup.Show(mCurValue, eventhandler, transform);
            }
            else if (letterXml.letter_type == 1008)
            {
                MailInvestigationDetailPopup.Show(mCurValue, eventhandler, transform);
            }
            else if (letterXml.letter_type == 1018 || letterXml.letter_type == 1020)
            {
                MailKingInvestigationDetailPopup.Show(mCurValue, eventhandler, transform);
            }
            else if (letterXml.letter_type == 1019 || letterXml.letter_type == 1021)
            {
                // Same popup as the group above, but with two extra flags that change how it is
                // shown.
                MailBigMapDetailPopup.Show(mCurValue, eventhandler, transform, false, true);
            }
            else
            {
                MailShortDetailPopup.Show(mCurValue, eventhandler);
            }
        }
        else if (mCurValue.emailValue.type == 1)
        {
            MailFriendDetailPopup.Show(mCurValue, eventhandler, transform);
        }
        else
        {
            MailSystemDetailPopup.Show(mCurValue, eventhandler, transform);
        }
    }

    /// <summary>
    /// Handler passed to every detail popup. "DeleteMail" requests deletion, and
    /// DeleteEmailCallBack then removes mCurValue, so the popup's mail must still be the selected
    /// one. "ShareBigMapBattle" forwards the ASObject fields to chat. Any other type, including
    /// "ApplyFriend" from ClickThreeButton, fills in a reply to mCurValue and switches to the write
    /// tab.
    /// </summary>
    private void eventhandler(string type, object data)
    {
        if (type == "DeleteMail")
        {
            EmailData value = data as EmailData;
            mModel.ResquetDelete(value.emailValue.id, value.emailValue.type);
        }
        else if (type == "ShareBigMapBattle")
        {
            // The ASObject must carry item_type, tid and channel_id as ints and key_str as a
            // string, or the casts throw.
            ASObject ob = data as ASObject;
            mChatModel.RequestShow((int)ob["item_type"], (int)ob["tid"], (int)ob["channel_id"], (string)ob["key_str"], 1);
        }
        else
        {
            mName.value = mCurValue.emailValue.from_user;
            mTitle.value = mCurValue.emailValue.title;
            this.mTabWrite.value = true;
            this.mTabFriend.value = false;
        }
    }

    /// <summary>
    /// Finds the four tabs and sets their labels in both normal and selected states. The three mail
    /// tabs share SelectTab, while the write tab has its own handler.
    /// </summary>
    private void initToggleData()
    {
        mTabSystem = UnityHelper.Get<UIToggle>(transform, "View/tabMenu/TabSystem");
        EventDelegate.Add(this.mTabSystem.onChange, this.SelectTab);
        UnityHelper.GetLabel(mTabSystem.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_sys");
        UnityHelper.GetLabel(mTabSystem.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_sys");

        mTabBattle = UnityHelper.Get<UIToggle>(transform, "View/tabMenu/TabZhan");
        EventDelegate.Add(this.mTabBattle.onChange, this.SelectTab);
        UnityHelper.GetLabel(mTabBattle.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_zhan");
        UnityHelper.GetLabel(mTabBattle.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_zhan");

        mTabFriend = UnityHelper.Get<UIToggle>(transform, "View/tabMenu/TabFriend");
        EventDelegate.Add(this.mTabFriend.onChange, this.SelectTab);
        UnityHelper.GetLabel(mTabFriend.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_friend");
        UnityHelper.GetLabel(mTabFriend.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_friend");

        this.mTabWrite = UnityHelper.Get<UIToggle>(this.transform, "View/tabMenu/TabWrite");
        EventDelegate.Add(this.mTabWrite.onChange, this.SelectTabWrite);
        UnityHelper.GetLabel(mTabWrite.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_write");
        UnityHelper.GetLabel(mTabWrite.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_write");
    }

    /// <summary>
    /// Button1 is wired to ClickFourButton, button2 to ClickTwoButton and button3 to
    /// ClickThreeButton; what each does depends on the active tab.
    /// </summary>
    private void SetButtonData()
    {
        this.mBtn1 = UnityHelper.GetButton(transform, "View/button1");
        EventDelegate.Add(this.mBtn1.onClick, ClickFourButton);
        this.mBtn2 = UnityHelper.GetButton(transform, "View/button2");
        EventDelegate.Add(this.mBtn2.onClick, ClickTwoButton);
        this.mBtn3 = UnityHelper.GetButton(transform, "View/button3");
        EventDelegate.Add(this.mBtn3.onClick, ClickThreeButton);

        mSpNum = UnityHelper.GetSprite(transform, "View/simple/num");
        // The counter sprite is hidden when the window opens on the write tab.
        mSpNum.gameObject.SetActive(!mTabWrite.value);
    }

    /// <summary>
    /// If the model carries a preset recipient name, the window opens on the write tab with that
    /// name filled in; otherwise it opens on the system tab. The change listeners are added only
    /// after these values are set, so the preset name does not run OnChangeName and clear the
    /// static map recipient.
    /// </summary>
    private void initInputData()
    {
        mTitle = UnityHelper.Get<UIInput>(transform, "View/write/title");
        mName = UnityHelper.Get<UIInput>(transform, "View/write/name");
        mContext = UnityHelper.Get<UIInput>(transform, "View/write/context/Label");
        mBtnAdd = UnityHelper.GetButton(transform, "View/write/addFriend");
        CommmindData();
        if (!string.IsNullOrEmpty(mModel.strName))
        {
            mName.value = mModel.strName;
            mTabWrite.value = true;
            mTabSystem.value = false;
            // Enables send and clear, since the name field is no longer empty.
            SetEnable();
        }
        else
        {
            mTabSystem.value = true;
            mTabWrite.value = false;
        }
        EventDelegate.Add(this.mTitle.onChange, this.SetEnable);
        EventDelegate.Add(this.mName.onChange, this.OnChangeName);
        EventDelegate.Add(this.mContext.onChange, this.SetEnable);
        EventDelegate.Add(this.mBtnAdd.onClick, this.ShowFriendList);
    }

    private void OnClose()
    {
        AudioManager.PlayCloseSound();
        ModuleManager.Hide();
    }

    /// <summary>
    /// Handles any mail tab change. It drops the selection, rebuilds the list, sets the tip and
    /// button3 for the new tab, and springs both scroll views back to their top positions.
    /// </summary>
    private void SelectTab()
    {
        this.mCurValue = null;
        this.GetAllEmail(this.mModel.AllEmailCache);
        AudioManager.PlaySound("switch_interface");
        if (this.mTabBattle.value && CityController.HasFlag(this.mTabBattle.transform))
        {
        }
        else if (this.mTabFriend.value && CityController.HasFlag(this.mTabFriend.transform))
        {
        }
        // Delete-read is possible only when the tab has mail; the tip is cleared first so friend
        // mail shows none.
        this.mBtn2.isEnabled = this.mListCollection.Count > 0;
        this.mLblTip.text = string.Empty;
        if (mTabSystem.value)
        {
            this.mLblTip.text = XmlModel.GetLanguage("mail_system_tip");
            // On the system tab, button3 becomes claim-all and appears only when there is mail to
            // claim from.
            mBtn3.gameObject.SetActive(mListCollection.Count > 0);
            UnityHelper.GetLabel(mBtn3.transform, "Label").text = XmlModel.GetLanguage("mail_lingququanbu");
        }
        else if (this.mTabBattle.value)
        {
            this.mLblTip.text = XmlModel.GetLanguage("mail_battle_tip");
        }
        SpringPanel.Begin(mScrollView.gameObject, mScrollPosition, 50);
        SpringPanel.Begin(mScrollView1.gameObject, mScrollPosition1, 50);
    }

    /// <summary>
    /// Acts only when the write tab turns on; turning it off is left to SelectTab on the tab that
    /// turns on. Button1 becomes send, button2 clear and button3 mail history, which
    /// ClickThreeButton sends to OnClickRecall.
    /// </summary>
    private void SelectTabWrite()
    {
        if (this.mTabWrite.value)
        {
            AudioManager.PlaySound("switch_interface");
            mCurValue = null;
            mBtn3.gameObject.SetActive(true);
            UnityHelper.GetLabel(mBtn3.transform, "Label").text = XmlModel.GetLanguage("mail_lishi");
            this.mWrite.gameObject.SetActive(this.mTabWrite.value);
            this.mSimple.gameObject.SetActive(!this.mTabWrite.value);
            UnityHelper.GetLabel(this.mBtn1.transform, "Label").text = XmlModel.GetLanguage("family_tianxiaSend");
            UnityHelper.GetLabel(this.mBtn2.transform, "Label").text = XmlModel.GetLanguage("mail_qingkong");

        }

    }

    /// <summary>
    /// Deletes mCurValue after the player confirms in a dialog, or sends the draft on the write
    /// tab; the dialog callback's 1 is the confirming choice.
    /// </summary>
    private void ClickOneButton()
    {
        AudioManager.PlayButtonSound();
        if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
        {
            Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int select)
            {
                if (select == 1)
                {
                    mModel.ResquetDelete(this.mCurValue.emailValue.id, this.mCurValue.emailValue.type);
                }
            });
        }
        else if (this.mTabWrite.value)
        {
            OnClickSend();
        }
    }

    /// <summary>
    /// Button2 deletes read mail on the mail tabs and clears the draft on the write tab. The first
    /// argument to ResquetDeleteHasRead is 0 for system, 1 for friend and 2 for battle, and the
    /// second argument 0 means read mail only.
    /// </summary>
    private void ClickTwoButton()
    {
        AudioManager.PlayButtonSound();
        if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
        {
            // Marks the coming DeleteAllEmail reply as a read-only delete for
            // DeleteAllEmailCallBack.
            this.isDeleteAllBattleMail = 0;
            if (this.mTabSystem.value)
            {
                // Any mail in the list that still holds an attachment triggers a confirmation
                // first, even if that mail is unread.
                bool hasFile = false;
                foreach (EmailData tData2 in this.mListCollection)
                {
                    if (tData2.emailValue.file_content != null)
                    {
                        hasFile = true;
                        break;
                    }
                }
                if (hasFile == true)
                {
                    Alert.Show(XmlModel.GetLanguage("mail_shanchufujiantishi"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            this.mModel.ResquetDeleteHasRead(0, 0);
                        }
                    });
                }
                else
                {
                    mModel.ResquetDeleteHasRead(0, 0);
                }
               
            }
            else if (this.mTabBattle.value)
            {
                mModel.ResquetDeleteHasRead(2, 0);
            }
            else if (mTabFriend)
            {
                mModel.ResquetDeleteHasRead(1, 0);
            }
        }
        else if (this.mTabWrite.value)
        {
            // On the write tab this button clears the draft and disables both buttons.
            CommmindData();
        }
    }

    /// <summary>
    /// On the system tab it claims attachments: with mOneKey 1 it always sends claim-all with id 0.
    /// With mOneKey 0, set by a row's claim event, it sends only if some mail in the list still has
    /// an attachment, and otherwise shows a notice. On the friend tab with a selected mail it
    /// starts a reply, and on the write tab it opens the sent-mail history.
    /// </summary>
    private void ClickThreeButton()
    {
        AudioManager.PlayButtonSound();
        if (this.mTabSystem.value)
        {
            bool haveReward = false;
            if (mOneKey == 0)
            {
                foreach (EmailData tData2 in this.mListCollection)
                {
                    if (tData2.emailValue.file_content != null)
                    {
                        haveReward = true;
                        break;
                    }
                }
                if (haveReward == true)
                {
                    mModel.ResquetHasReward(mMailId, 0, mOneKey);
                }
                else
                {
                    LabelAlert.Show(XmlModel.GetLanguage("mail_meiyoufujian"), null, 1.5f, 888);
                }
            }
            else
            {
                mModel.ResquetHasReward(mMailId, 0, mOneKey);
            }
            // Resets so the next press of the button itself claims all again.
            mMailId = 0;
            mOneKey = 1;
        }
        else if (mCurValue != null && this.mTabFriend.value)
        {
            eventhandler("ApplyFriend", null);
        }
        else if (this.mTabWrite.value)
        {
            OnClickRecall();
        }
    }

    /// <summary>
    /// Bulk delete of everything in the current mail tab, with the same attachment warning on
    /// system mail as ClickTwoButton, or send on the write tab.
    /// </summary>
    private void ClickFourButton()
    {
        AudioManager.PlayButtonSound();
        if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
        {
            // Marks the coming DeleteAllEmail reply as delete-all, so the callback empties the
            // list.
            this.isDeleteAllBattleMail = 1;
            if (this.mTabSystem.value)
            {
                bool hasFile = false;
                foreach (EmailData tData2 in this.mListCollection)
                {
                    if (tData2.emailValue.file_content != null)
                    {
                        hasFile = true;
                        break;
                    }
                }
                if (hasFile == true)
                {
                    Alert.Show(XmlModel.GetLanguage("mail_shanchufujiantishi"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int detail)
                    {
                        if (detail == 1)
                        {
                            this.mModel.ResquetDeleteHasRead(0, 1);
                        }
                    });
                }
                else 
                {
                    mModel.ResquetDeleteHasRead(0, 1);
                }
               
            }
            else if (this.mTabBattle.value)
            {
                mModel.ResquetDeleteHasRead(2, 1);
            }
            else if (mTabFriend)
            {
                mModel.ResquetDeleteHasRead(1, 1);
            }
        }
        else if (this.mTabWrite.value)
        {
            OnClickSend();
        }
    }

    /// <summary>
    /// Reply to a read request: marks mCurValue read in its list row and finds the same id in the
    /// cache list for its type to set it there too, then redraws the badges. mCurValue's type must
    /// be a valid cache index.
    /// </summary>
    private void TagReadCallBack(object data)
    {
        this.mCurValue.emailValue.unread = 1;
        this.mListCollection.UpdateItem(this.mCurValue);
        for (int i = 0; i < this.mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue.Count; i++)
        {
            if (this.mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue[i].id == this.mCurValue.emailValue.id)
            {
                this.mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue[i].unread = 1;
                break;
            }
        }
        UpdateRedDot();
    }

    /// <summary>
    /// Reply to a single delete: drops mCurValue from the visible list and from its category's
    /// cache list, then lets delete() pick a new selection and refresh the counter.
    /// </summary>
    private void DeleteEmailCallBack(object data)
    {
        this.mListCollection.Remove(this.mCurValue);
        this.mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue.Remove(this.mCurValue.emailValue);
        delete();
        LabelAlert.Show(XmlModel.GetLanguage("mail_delete"), null, 1.5f, 888);
    }

    /// <summary>
    /// Refreshes the view after any deletion. Button1 is disabled and button2 depends on whether
    /// mail is left. If the list is not empty, the first remaining mail becomes the selection; with
    /// 5 mails left on the battle tab the counter reads "5/200". The result is copied into the
    /// model's curValue.
    /// </summary>
    private void delete()
    {
        if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
        {
            this.mBtn1.isEnabled = false;
            this.mBtn2.isEnabled = this.mListCollection.Count > 0;
            if (this.mListCollection.Count == 0)
            {
                if (!mTabFriend.value)
                    this.mLblNum.text = "0/200";
                else
                    mLblNum.text = "0/100";
            }
            else
            {
                if (this.mCurValue != null)
                {
                    this.mCurValue.isSelect = false;
                    this.mListCollection.UpdateItem(this.mCurValue);
                }
                this.mCurValue = this.mListCollection[0] as EmailData;
                if (!mTabFriend.value)
                    this.mLblNum.text = this.mListCollection.Count + "/200";
                else
                    mLblNum.text = this.mListCollection.Count + "/100";
            }
            this.mModel.curValue = this.mCurValue;
        }
        UpdateRedDot();
    }

    /// <summary>
    /// Reply to a bulk delete, handled by the mode stored in isDeleteAllBattleMail. The list is
    /// copied first because removing items from mListCollection while walking it by index would
    /// skip entries.
    /// </summary>
    private void DeleteAllEmailCallBack(object data)
    {
        List<EmailData> tData = new List<EmailData>();
        for (int i = 0; i < mListCollection.Count; i++)
        {
            tData.Add(mListCollection[i] as EmailData);
        }
        if (isDeleteAllBattleMail == 0)
        {
            // Read-only mode removes read mails (unread == 1) that have no attachment; read mails
            // that still hold an attachment are kept.
            for (int i = 0; i < tData.Count; i++)
            {
                if (tData[i].emailValue.unread == 1 && tData[i].emailValue.file_content == null)
                {
                    mListCollection.Remove(tData[i]);
                    mModel.AllEmailCache[tData[i].emailValue.type].emailValue.Remove(tData[i].emailValue);
                }
            }
            // If any kept read mail still has an attachment, an extra notice is shown before the
            // usual deleted-read message.
            for (int i = 0; i < mListCollection.Count; i++)
            {
                if ((mListCollection[i] as EmailData).emailValue.unread == 1
                    && (mListCollection[i] as EmailData).emailValue.file_content != null)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("20_10"), null, 1.5f, 888);
                    break;
                }
                else
                    continue;
            }
            LabelAlert.Show(XmlModel.GetLanguage("mail_deleteread"), null, 1.5f, 888);
        }
        else if (isDeleteAllBattleMail == 1)
        {
            // Delete-all mode empties the list and zeroes the unread count of every category that
            // had a removed mail.
            this.mListCollection.Clear();
            for (int i = 0; i < tData.Count; i++)
            {
                mModel.AllEmailCache[tData[i].emailValue.type].emailValue.Remove(tData[i].emailValue);
                mModel.AllEmailCache[tData[i].emailValue.type].num = 0;
            }
            LabelAlert.Show(XmlModel.GetLanguage("mali_deleteAll"), null, 1.5f, 888);
        }
        delete();
    }

    /// <summary>
    /// Reply to a claim. When is_all is 1, every mail in the list has its attachment cleared and is
    /// marked read, and each mail that was unread lowers its category's unread count by one. The
    /// system cache entries are also cleared, because claim-all is offered only on the system tab.
    /// Otherwise the mail with the returned id is found and updated in both the list and the cache.
    /// </summary>
    private void GetRewardCallBack(object data)
    {
        ASObject obj = data as ASObject;
        int tId = (int)obj["id"];
        int isAll = (int)obj["is_all"];
        if (isAll == 1)
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_lingququanbufenjianchenggong"), null, 1.5f, 888);
            foreach (EmailData tData in this.mListContent.DataProvider)
            {
                if (tData.emailValue.unread == 0) //如果是未读邮件 未读数减少
                {
                    mModel.AllEmailCache[tData.emailValue.type].num--;
                }
                tData.emailValue.get_file = 1;
                tData.emailValue.file_content = null;
                tData.emailValue.unread = 1;//附件领取之后，阅读状态发生变更，变为已读  领取全部获得附件
                this.mListCollection.UpdateItem(tData);
            }
            for (int i = 0; i < mModel.AllEmailCache[0].emailValue.Count; i++)
            {
                mModel.AllEmailCache[0].emailValue[i].get_file = 1;
                mModel.AllEmailCache[0].emailValue[i].file_content = null;
            }
        }
        else
        {
            // Starts as an empty wrapper so that when no row has the returned id the check below
            // sees no mail and returns early.
            EmailData tData2 = new EmailData();
            foreach (EmailData tData in mListContent.DataProvider)
            {
                if (tData.emailValue.id == tId)
                {
                    tData2 = tData;
                    break;
                }
            }
            if (tData2.emailValue == null || tData2.emailValue.id == 0)
            {
                return;
            }
            if (tData2.emailValue.file_content != null)
            {
                // Copies the attachment into a reward array for the popup before it is cleared
                // below.
                CommonRewardValue[] rewards = new CommonRewardValue[tData2.emailValue.file_content.Length];
                for (int i = 0; i < tData2.emailValue.file_content.Length; i++)
                {
                    rewards[i] = tData2.emailValue.file_content[i];
                }
                RewardPopup.Show(rewards, XmlModel.GetLanguage("mail_fujian"));
            }
            if (tData2.emailValue.unread == 0) //如果是未读邮件 未读数减少
            {
                // Only requests the read flag here; TagReadCallBack applies it to mCurValue, which
                // OnClickHead has already set to this mail.
                mModel.ResquetTagRead(tData2.emailValue.type, tData2.emailValue.id);
            }
            for (int i = 0; i < this.mListCollection.Count; i++)
            {
                if ((mListCollection[i] as EmailData).emailValue.id == tData2.emailValue.id)
                {
                    (mListCollection[i] as EmailData).emailValue.get_file = 1;
                    (mListCollection[i] as EmailData).emailValue.file_content = null;
                    this.mListCollection.UpdateItem(mListCollection[i] as EmailData);
                    break;
                }
            }
            for (int i = 0; i < mModel.AllEmailCache[tData2.emailValue.type].emailValue.Count; i++)
            {
                if (mModel.AllEmailCache[tData2.emailValue.type].emailValue[i].id == tData2.emailValue.id)
                {
                    mModel.AllEmailCache[tData2.emailValue.type].emailValue[i].get_file = 1;
                    mModel.AllEmailCache[tData2.emailValue.type].emailValue[i].file_content = null;
                    break;
                }
            }

        }
        UpdateRedDot();
    }

    /// <summary>
    /// Typing a name by hand drops any map-chosen recipient, so OnClickSend then addresses the
    /// typed name.
    /// </summary>
    private void OnChangeName()
    {
        MailModel.isMap = 0;
        MailModel.userID = string.Empty;
        this.SetEnable();
    }

    /// <summary>
    /// Send and clear are both enabled as soon as any of title, content or name has text.
    /// </summary>
    private void SetEnable()
    {
        this.mBtn1.isEnabled = this.mTitle.value != string.Empty || this.mContext.value != string.Empty || this.mName.value != string.Empty;
        this.mBtn2.isEnabled = this.mTitle.value != string.Empty || this.mContext.value != string.Empty || this.mName.value != string.Empty;
    }

    private void ShowFriendList()
    {
        AudioManager.PlayButtonSound();
        // The friend picker returns the chosen name through SetLabel.
        MailFriendListPopup.Show(this.SetLabel);
    }

    /// <summary>
    /// After a send succeeds the draft is cleared.
    /// </summary>
    private void WriteMailCallBack(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("mail_send"), null, 1.5f, 888);
        CommmindData();
    }

    private void ReviewEmailCallBack(object data)
    {
        AudioManager.PlayButtonSound();
        EmailValue[] value = data as EmailValue[];
        MailReviewPopup.Show(value, transform);
    }

    /// <summary>
    /// Resets the draft: placeholders are set from language strings, values are emptied and both
    /// buttons are disabled. OnClickSend relies on these placeholders to detect empty fields.
    /// </summary>
    private void CommmindData()
    {
        this.mTitle.defaultText = XmlModel.GetLanguage("mail_title");
        this.mTitle.value = string.Empty;
        this.mContext.defaultText = XmlModel.GetLanguage("mail_content");
        this.mContext.value = string.Empty;
        this.mName.defaultText = XmlModel.GetLanguage("mail_name");
        this.mName.value = string.Empty;
        this.mBtn2.isEnabled = false;
        this.mBtn1.isEnabled = false;
    }

    /// <summary>
    /// A preset recipient name in the model takes priority over the name passed back by the friend
    /// picker.
    /// </summary>
    private void SetLabel(object data)
    {
        if (mModel.strName != string.Empty && mModel.strName != null)
        {
            mName.value = mModel.strName;
        }
        else
        {
            this.mName.value = data as string;
        }
    }

    /// <summary>
    /// Reads each field's displayed label, not UIInput.value. An empty field shows its placeholder,
    /// so a label equal to the placeholder string counts as missing. Only the first missing field
    /// is reported, in the order title, name, content, and the mail goes out only when all three
    /// differ from their placeholders.
    /// </summary>
    private void OnClickSend()
    {
        string name = mName.gameObject.GetComponentInChildren<UILabel>().text;
        string tittle = this.mTitle.gameObject.GetComponentInChildren<UILabel>().text;
        string context = this.mContext.gameObject.GetComponentInChildren<UILabel>().text;
        if (tittle == XmlModel.GetLanguage("mail_title"))
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert1"), null, 1.5f, 888);
        }
        else if (name == XmlModel.GetLanguage("mail_name"))
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert2"), null, 1.5f, 888);
        }
        else if (context == XmlModel.GetLanguage("mail_content"))
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert3"), null, 1.5f, 888);
        }

        if (name != XmlModel.GetLanguage("mail_name") && tittle != XmlModel.GetLanguage("mail_title") && context != XmlModel.GetLanguage("mail_content"))
        {
            // When a map recipient is set, isMap is nonzero and the stored userID is sent instead
            // of the visible name, with isMap passed through.
            string receiver = MailModel.isMap != 0 ? MailModel.userID : name;
            this.mModel.ResquetWrite(receiver, tittle, context, MailModel.isMap);
        }

    }

    /// <summary>
    /// Reads or writes the name field's displayed label directly, skipping UIInput.value and its
    /// change events.
    /// </summary>
    public string lblName
    {
        get
        {
            return this.mName.gameObject.GetComponentInChildren<UILabel>().text;
        }
        set
        {
            this.mName.gameObject.GetComponentInChildren<UILabel>().text = value;
        }
    }

    private void OnClickRecall()
    {
        // The reply arrives as ReviewEmailCallBack, which shows the returned EmailValue array in a
        // review popup.
        mModel.ResquetReviewView();
    }

}
