/*
 * Runs the mail window. It shows one of three cached mail categories: system mail from
 * AllEmailCache index 0, friend mail from index 1 and battle mail from index 2. It also provides a
 * form for writing mail. Tab toggles and four shared buttons send requests through MailModel. The
 * model's notifications, registered in Start and removed in OnDestroy, come back to callbacks that
 * patch both the displayed ListCollection and the cache. mCurValue is the shared selection that
 * the delete, tag-read and attachment callbacks act on, so it has to point at the right mail
 * before each request goes out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
    internal class LMailController : LSharpBehaviour
    {
        /// <summary>
        /// Shared mail model. It holds AllEmailCache, the selection mirror curValue, the prefilled
        /// recipient strName and the first-open badge flags.
        /// </summary>
        private MailModel mModel;
        private UILabel mLblTitle;
        private UILabel mLblNum;
        private UIButton mBtnClose;

        private UIToggle mTabSystem;            //系统菜单
        private UIToggle mTabBattle;                //战报菜单
        private UIToggle mTabFriend;                //好友菜单
        private UIToggle mTabWrite;                  //写邮件菜单
        //按钮
        private UIButton mBtn1;
        /// <summary>
        /// Each button's role depends on the tab. mBtn1 deletes the selected mail or sends. mBtn2
        /// deletes read mail or clears the form. mBtn3 claims attachments, replies or opens recall.
        /// mBtn4 deletes all battle mail.
        /// </summary>
        private UIButton mBtn2;
        private UIButton mBtn3;
        private UIButton mBtn4;
        private UISprite mSpNum;
        /// <summary>
        /// mScrollView is visible only on the system tab, and mScrollView1 on the battle and friend
        /// tabs. Both lists are given the same mListCollection, so only visibility decides which
        /// one the player sees.
        /// </summary>
        private GameObject mScrollView;
        private GameObject mScrollView1;
        //  内容列表
        private UIListContent mListContent;
        private UIListContent mListContent1;
        /// <summary>
        /// Holds the entries shown on the current tab. GetAllEmail rebuilds it from the cache, and
        /// the callbacks remove from it or update it in step with the cache.
        /// </summary>
        private ListCollection mListCollection;
        private EmailData mCurValue;                                //当前选中的邮件
        //  写邮件容器
        private GameObject mWrite;
        private GameObject mSimple;
        private UIInput mTitle;
        private UIInput mName;
        private UIInput mContext;
        private UIButton mBtnAdd;
        private UILabel mLbl1;                                          //名字label
        private UILabel mLbl2;                                          //标题label

        /// <summary>
        /// Rest positions taken in Start, 190 units above each scroll view's starting local y.
        /// SelectTab springs the views back to them.
        /// </summary>
        private Vector3 mScrollPosition;
        private Vector3 mScrollPosition1;

        /// <summary>
        /// Tells DeleteAllEmailCallBack which bulk delete was requested: 0 for mBtn2 (read mail)
        /// and 1 for mBtn4 (all battle mail). The starting value 2 matches neither branch, so the
        /// callback then only runs delete().
        /// </summary>
        private int isDeleteAllBattleMail = 2;
        /// <summary>
        /// Static field, so the twelve localized strings are looked up once, when the class is
        /// first initialized, not each time a window opens.
        /// </summary>
        public static string[] mailData = new string[]
        {
           XmlModel.GetLanguage("mail_day1"),
                XmlModel.GetLanguage("mail_day2"),
                XmlModel.GetLanguage("mail_day3"),
                XmlModel.GetLanguage("mail_day4"),
                XmlModel.GetLanguage("mail_day5"),
                XmlModel.GetLanguage("mail_day6"),
                XmlModel.GetLanguage("mail_day7"),
                XmlModel.GetLanguage("mail_day8"),
                XmlModel.GetLanguage("mail_day9"),
                XmlModel.GetLanguage("mail_day10"),
                XmlModel.GetLanguage("mail_day11"),
                XmlModel.GetLanguage("mail_day12")
        };
        /// <summary>
        /// Shows the system tip on the system and battle tabs, and is emptied on the friend tab by
        /// SelectTab.
        /// </summary>
        private UILabel mLblTip;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        /// <summary>
        /// Observers are registered before any data is shown, so a model notification arriving
        /// after this point reaches the window. initToggleData must run before SetButtonData and
        /// initInputData, because both read the toggles it looks up.
        /// </summary>
        protected override void Start()
        {
            this.mModel = ModelManager.GetModel<MailModel>();
            this.mModel.AddObserver("GetFuJian", new NotificationObserver(this.GetRewardCallBack));
            this.mModel.AddObserver("Update_mail", new NotificationObserver(this.GetAllEmail));
            this.mModel.AddObserver("TagHasRead", new NotificationObserver(this.TagReadCallBack));
            this.mModel.AddObserver("DeleteEmail", new NotificationObserver(this.DeleteEmailCallBack));
            this.mModel.AddObserver("DeleteAllEmail", new NotificationObserver(this.DeleteAllEmailCallBack));
            this.mModel.AddObserver("Send_new_mail", new NotificationObserver(WriteMailCallBack));
            this.mModel.AddObserver("ReviewEmail", new NotificationObserver(ReviewEmailCallBack));

            // Widgets are found by hierarchy path under this transform, so renaming a child in the
            // prefab breaks the lookup.
            this.mLblNum = UnityHelper.GetLabel(this.transform, "View/simple/num/Label");
            this.mLblTitle = UnityHelper.GetLabel(this.transform, "View/Title/Label");
            mLblTitle.text = XmlModel.GetLanguage("mail_mail");
            this.mLbl1 = UnityHelper.GetLabel(this.transform, "View/write/name/Label");
            mLbl1.text = XmlModel.GetLanguage("mail_label1");
            this.mLbl2 = UnityHelper.GetLabel(this.transform, "View/write/title/Label");
            mLbl2.text = XmlModel.GetLanguage("mail_label2");
            mLblTip = UnityHelper.GetLabel(transform, "View/simple/tip");
            mLblTip.text = XmlModel.GetLanguage("mail_system_tip");
            this.mBtnClose = UnityHelper.GetButton(this.transform, "View/close");
            EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClose));
            this.initToggleData();
            this.SetButtonData();
            this.initInputData();
            this.mListCollection = new ListCollection();
            this.mScrollView = UnityHelper.GetObject(this.transform, "View/simple/ScrollView");
            this.mListContent = UnityHelper.Get<UIListContent>(this.transform, "View/simple/ScrollView/ListContent");
            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("MailHeadItemRenderer", "Mail");
            this.mListContent.eventHandler = new TypeEventHandler(this.OnClickHead);
            this.mScrollView1 = UnityHelper.GetObject(this.transform, "View/simple/ScrollView1");
            this.mListContent1 = UnityHelper.Get<UIListContent>(this.transform, "View/simple/ScrollView1/ListContent");
            this.mListContent1.ItemRenderer = AssetManager.LoadAtModule("MailHeadItemRenderer", "Mail");
            this.mListContent1.eventHandler = new TypeEventHandler(this.OnClickHead);

            // Example: a scroll view starting at local y = -40 gets a rest position at y = 150,
            // with x and z kept.
            this.mScrollPosition = new Vector3(mScrollView.transform.localPosition.x, mScrollView.transform.localPosition.y + 190, mScrollView.transform.localPosition.z);
            this.mScrollPosition1 = new Vector3(mScrollView1.transform.localPosition.x, mScrollView1.transform.localPosition.y + 190, mScrollView1.transform.localPosition.z);

            this.mWrite = UnityHelper.GetObject(this.transform, "View/write");
            this.mSimple = UnityHelper.GetObject(this.transform, "View/simple");

            // Opening the window clears the city's "Mail" marker and has GlobalModel recheck its
            // remaining markers.
            CityController.RemoveFlag("Mail");
            ModelManager.GetModel<GlobalModel>().CheckMoreFlag();

            // Renders whatever is already cached straight away, without waiting for a server
            // reply.
            this.GetAllEmail(mModel.AllEmailCache);
            // The battle tab gets a badge with the cached battle count, for example 3, placed at
            // offset 75,15, only while isFirstOpenBattle is still set. SelectTab clears that flag
            // the first time it removes the badge.
            if (mModel.AllEmailCache[2].num > 0 && mModel.isFirstOpenBattle)
            {
                CityController.AddFlag(this.mTabBattle.transform, 75, 15, "flag", mModel.AllEmailCache[2].num);
            }
            // Same badge rule for the friend tab, using cache index 1 and isFirstOpenFriend.
            if (mModel.AllEmailCache[1].num > 0 && mModel.isFirstOpenFriend)
            {
                CityController.AddFlag(this.mTabFriend.transform, 75, 15, "flag", mModel.AllEmailCache[1].num);
            }
        }

        protected override void OnDestroy()
        {
            // Removes the same seven observers Start added. It also clears strName, so the next
            // opening does not jump to the write tab with an old recipient, because initInputData
            // checks strName.
            if (this.mModel != null)
            {
                this.mModel.RemoveObserver("Update_mail", new NotificationObserver(this.GetAllEmail));
                this.mModel.RemoveObserver("TagHasRead", new NotificationObserver(this.TagReadCallBack));
                this.mModel.RemoveObserver("DeleteEmail", new NotificationObserver(this.DeleteEmailCallBack));
                this.mModel.RemoveObserver("DeleteAllEmail", new NotificationObserver(this.DeleteAllEmailCallBack));
                this.mModel.RemoveObserver("GetFuJian", new NotificationObserver(this.GetRewardCallBack));
                this.mModel.RemoveObserver("Send_new_mail", new NotificationObserver(this.WriteMailCallBack));
                this.mModel.RemoveObserver("ReviewEmail", new NotificationObserver(this.ReviewEmailCallBack));
                mModel.strName = "";
            }
            base.OnDestroy();
        }

        /**
         *  刷新列表
         */

        private void GetAllEmail(object data)
        {
            // Indexes 0, 1 and 2 follow the tab mapping. The list must hold at least three entries
            // when one of those tabs is on. On the write tab no branch runs and the cleared
            // collection stays empty.
            List<EmailTypeData> value = data as List<EmailTypeData>;
            this.mListCollection.Clear();
            this.mScrollView.gameObject.SetActive(this.mTabSystem.value);
            this.mScrollView1.gameObject.SetActive(this.mTabBattle.value || this.mTabFriend.value);

            // Resets mBtn2's label because SelectTabWrite relabels it for the write tab.
            UnityHelper.GetLabel(mBtn2.transform, "Label").text = XmlModel.GetLanguage("mail_allDelete");
            // Each branch wraps the cached EmailValue objects in new EmailData items and shows
            // count over capacity. System and friend show /100 and battle shows /200; for example,
            // 37 battle mails show "37/200".
            if (this.mTabSystem.value)
            {
                if (value[0].emailValue != null && value[0].emailValue.Count > 0)
                {
                    for (int i = 0; i < value[0].emailValue.Count; i++)
                    {
                        EmailData item = new EmailData();
                        item.emailValue = value[0].emailValue[i];
                        this.mListCollection.Add(item);
                    }
                }
                UnityHelper.GetLabel(mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
                this.mLblNum.text = this.mListCollection.Count + "/100";
                this.mBtn4.gameObject.SetActive(false);
            }
            else if (this.mTabFriend.value)
            {
                if (value[1].emailValue != null && value[1].emailValue.Count > 0)
                {
                    for (int i = 0; i < value[1].emailValue.Count; i++)
                    {
                        EmailData item = new EmailData();
                        item.emailValue = value[1].emailValue[i];
                        this.mListCollection.Add(item);
                    }
                }
                UnityHelper.GetLabel(mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
                this.mLblNum.text = this.mListCollection.Count + "/100";
                this.mBtn4.gameObject.SetActive(false);
            }
            else if (this.mTabBattle.value)
            {
                if (value[2].emailValue != null && value[2].emailValue.Count > 0)
                {
                    for (int i = 0; i < value[2].emailValue.Count; i++)
                    {
                        EmailData item = new EmailData();
                        item.emailValue = value[2].emailValue[i];
                        this.mListCollection.Add(item);
                    }
                }
                UnityHelper.GetLabel(mBtn1.transform, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
                this.mLblNum.text = this.mListCollection.Count + "/200";
                // The delete-all-battle button is shown only on the battle tab.
                this.mBtn4.gameObject.SetActive(true);
            }

            this.mListContent.DataProvider = this.mListCollection;
            this.mListContent1.DataProvider = this.mListCollection;
            // mBtn1 (delete) stays disabled until a mail is selected. mBtn3 is hidden on the list
            // tabs, and SelectTabWrite shows it again for recall.
            this.mBtn1.isEnabled = this.mCurValue != null;
            this.mBtn3.gameObject.SetActive(false);
            // The write panel and the list panel are shown mutually exclusively, following the
            // write toggle.
            this.mWrite.gameObject.SetActive(this.mTabWrite.value);
            this.mSimple.gameObject.SetActive(!this.mTabWrite.value);
        }

        /// <summary>
        /// Handles two events from the item renderers. "ClickIconHead" selects the mail and opens
        /// its detail popup. "GetFuJian" clears the old highlight, makes the clicked mail mCurValue
        /// without highlighting it, and reuses mBtn3's handler to claim attachments.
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
                if (mCurValue != null && mCurValue.isSelect)
                {
                    this.mCurValue.isSelect = false;
                    mListCollection.UpdateItem(mCurValue);
                }
                mCurValue = data as EmailData;
                this.ClickThreeButton();
            }
        }

        /// <summary>
        /// Moves the highlight from the old selection to the new one and mirrors it into
        /// mModel.curValue. The detail popup's callback requests deletion of the mail it passes
        /// back when its type is "DeleteMail"; any other type goes to ApplyFriend.
        /// </summary>
        public void UpdateSelected(EmailData value)
        {
            AudioManager.PlayButtonSound();
            if (mCurValue != null)
            {
                this.mCurValue.isSelect = false;
                mListCollection.UpdateItem(mCurValue);
            }
            mCurValue = value;
            this.mCurValue.isSelect = true;
            mListCollection.UpdateItem(this.mCurValue);
            this.mModel.curValue = value;
            mBtn1.isEnabled = true;

            //没有读过，发送读消息请求
            if (mCurValue.emailValue.unread == 0)
            {
                // An unread value of 0 means not yet read. TagReadCallBack later sets it to 1 on
                // whatever mCurValue is then, so the selection should not change before the reply.
                mModel.ResquetTagRead(mCurValue.emailValue.type, mCurValue.emailValue.id);
            }
            // 列表详情
            MailFriendDetailPopup.Show(mCurValue, (type, data) => { if (type == "DeleteMail") mModel.ResquetDelete((data as EmailData).emailValue.id, (data as EmailData).emailValue.type); else ApplyFriend(data); }, transform);
        }

        /// <summary>
        /// Ignores its argument. It fills the recipient from the selected mail's sender and
        /// switches from the friend tab to the write tab.
        /// </summary>
        private void ApplyFriend(object data)
        {
            mName.value = mCurValue.emailValue.from_user;
            mTabWrite.value = true;
            mTabFriend.value = false;
        }

        /**
         *  初始化菜单
         */
        private void initToggleData()
        {
            // The three list tabs share SelectTab, while the write tab uses SelectTabWrite. Each
            // tab has its label set on both its normal and selected sprites.
            this.mTabSystem = UnityHelper.Get<UIToggle>(this.transform, "View/tabMenu/TabSystem");
            EventDelegate.Add(this.mTabSystem.onChange, new EventDelegate.Callback(this.SelectTab));
            UnityHelper.GetLabel(mTabSystem.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_sys");
            UnityHelper.GetLabel(mTabSystem.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_sys");
            this.mTabBattle = UnityHelper.Get<UIToggle>(this.transform, "View/tabMenu/TabZhan");
            EventDelegate.Add(this.mTabBattle.onChange, new EventDelegate.Callback(this.SelectTab));
            UnityHelper.GetLabel(mTabBattle.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_zhan");
            UnityHelper.GetLabel(mTabBattle.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_zhan");
            this.mTabFriend = UnityHelper.Get<UIToggle>(this.transform, "View/tabMenu/TabFriend");
            EventDelegate.Add(this.mTabFriend.onChange, new EventDelegate.Callback(this.SelectTab));
            UnityHelper.GetLabel(mTabFriend.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_friend");
            UnityHelper.GetLabel(mTabFriend.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_friend");
            this.mTabWrite = UnityHelper.Get<UIToggle>(this.transform, "View/tabMenu/TabWrite");
            EventDelegate.Add(this.mTabWrite.onChange, new EventDelegate.Callback(this.SelectTabWrite));
            UnityHelper.GetLabel(mTabWrite.transform, "SpriteNormal/Label").text = XmlModel.GetLanguage("mail_write");
            UnityHelper.GetLabel(mTabWrite.transform, "SpriteSelect/Label").text = XmlModel.GetLanguage("mail_write");
        }

        /**
         *  初始化按钮
         */
        private void SetButtonData()
        {
            // Only mBtn3 and mBtn4 get fixed labels here. The labels of mBtn1 and mBtn2 change
            // with the tab in GetAllEmail and SelectTabWrite.
            this.mBtn1 = UnityHelper.GetButton(this.transform, "View/button1");
            EventDelegate.Add(this.mBtn1.onClick, new EventDelegate.Callback(this.ClickOneButton));

            this.mBtn2 = UnityHelper.GetButton(this.transform, "View/button2");
            EventDelegate.Add(this.mBtn2.onClick, new EventDelegate.Callback(this.ClickTwoButton));

            this.mBtn3 = UnityHelper.GetButton(this.transform, "View/button3");
            EventDelegate.Add(this.mBtn3.onClick, new EventDelegate.Callback(this.ClickThreeButton));
            UnityHelper.GetLabel(mBtn3.transform, "Label").text = XmlModel.GetLanguage("mail_lishi");

            this.mBtn4 = UnityHelper.GetButton(this.transform, "View/button4");
            EventDelegate.Add(this.mBtn4.onClick, new EventDelegate.Callback(this.ClickFourButton));
            UnityHelper.GetLabel(mBtn4.transform, "Label").text = XmlModel.GetLanguage("mail_allDeleteBattle");

            this.mSpNum = UnityHelper.GetSprite(this.transform, "View/simple/num");
            // Reads the write toggle before initInputData sets the starting tab.
            this.mSpNum.gameObject.SetActive(!this.mTabWrite.value);
        }

        /**
         *  写邮箱部分初始化
         */
        private void initInputData()
        {
            // Each of the three inputs reruns SetEnable on change, so the send and clear buttons
            // track whether any field has text.
            this.mTitle = UnityHelper.Get<UIInput>(this.transform, "View/write/title");
            EventDelegate.Add(this.mTitle.onChange, new EventDelegate.Callback(this.SetEnable));

            this.mName = UnityHelper.Get<UIInput>(this.transform, "View/write/name");
            EventDelegate.Add(this.mName.onChange, new EventDelegate.Callback(this.SetEnable));

            this.mContext = UnityHelper.Get<UIInput>(this.transform, "View/write/context/Label");
            EventDelegate.Add(this.mContext.onChange, new EventDelegate.Callback(this.SetEnable));

            this.mBtnAdd = UnityHelper.GetButton(this.transform, "View/write/addFriend");
            EventDelegate.Add(this.mBtnAdd.onClick, new EventDelegate.Callback(this.ShowFriendList));
            // The form is reset, which also disables mBtn1 and mBtn2, before the starting tab is
            // chosen.
            CommmindData();

            // A non-empty strName on the model opens the window on the write tab with that
            // recipient filled in. Otherwise the system tab is the default.
            if (mModel.strName != "" && mModel.strName != null)
            {
                mName.value = mModel.strName;
                this.mTabWrite.value = true;
                this.mTabSystem.value = false;
                return;
            }

            this.mTabSystem.value = true;
            this.mTabWrite.value = false;
        }

        /// <summary>
        /// Reads and writes the text of the label under the name input, not the input's value.
        /// </summary>
        public string lblName
        {
            get { return this.mName.gameObject.GetComponentInChildren<UILabel>().text; }
            set { this.mName.gameObject.GetComponentInChildren<UILabel>().text = value; }
        }
        private void OnClose()
        {
            AudioManager.PlayCloseSound();
            ModuleManager.Hide();
        }

        /// <summary>
        /// Runs on changes of the system, battle and friend toggles. It drops the selection and
        /// rebuilds the list, then clears a tab's badge and first-open flag the first time that tab
        /// is viewed.
        /// </summary>
        private void SelectTab()
        {
            this.mCurValue = null;
            this.GetAllEmail(mModel.AllEmailCache);
            AudioManager.PlaySound("switch_interface");

            if (this.mTabBattle.value && CityController.HasFlag(this.mTabBattle.transform))
            {
                CityController.RemoveFlag(this.mTabBattle.transform);
                this.mModel.isFirstOpenBattle = false;
            }
            else if (this.mTabFriend.value && CityController.HasFlag(this.mTabFriend.transform))
            {
                CityController.RemoveFlag(this.mTabFriend.transform);
                this.mModel.isFirstOpenFriend = false;
            }
            // Bulk delete buttons are usable only when the current tab has mail.
            this.mBtn2.isEnabled = this.mListCollection.Count > 0;
            this.mBtn4.isEnabled = this.mListCollection.Count > 0;
            this.mLblTip.text = (this.mTabSystem.value || this.mTabBattle.value) ? XmlModel.GetLanguage("mail_system_tip") : "";

            // Springs both scroll views back to their rest positions at strength 50, so a new tab
            // starts at the top.
            SpringPanel.Begin(this.mScrollView.gameObject, this.mScrollPosition, 50);
            SpringPanel.Begin(this.mScrollView1.gameObject, this.mScrollPosition1, 50);
        }

        /**
         *  写邮箱菜单
         */
        private void SelectTabWrite()
        {
            // Acts only when the write tab turns on. When a list tab is switched back on, its own
            // handler restores the button labels through GetAllEmail.
            if (this.mTabWrite.value)
            {
                AudioManager.PlaySound("switch_interface");
                this.mCurValue = null;
                this.mBtn3.gameObject.SetActive(true);
                this.mWrite.gameObject.SetActive(this.mTabWrite.value);
                this.mSimple.gameObject.SetActive(!this.mTabWrite.value);
                // On the write tab, mBtn1 becomes send, mBtn2 becomes clear and mBtn3 becomes
                // recall.
                UnityHelper.GetLabel(mBtn1.transform, "Label").text = XmlModel.GetLanguage("family_tianxiaSend");
                UnityHelper.GetLabel(mBtn2.transform, "Label").text = XmlModel.GetLanguage("mail_qingkong"); 
            }
        }

        /// <summary>
        /// On a list tab this deletes mCurValue, which must be non-null. DeleteEmailCallBack
        /// handles the reply.
        /// </summary>
        private void ClickOneButton()
        {
            AudioManager.PlayButtonSound();
            if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
            {
                this.mModel.ResquetDelete(mCurValue.emailValue.id, mCurValue.emailValue.type);
            }
            else if (this.mTabWrite.value)
            {
                OnClickSend();
            }
        }

        /// <summary>
        /// The category index follows the tab mapping; for example, the friend tab sends
        /// ResquetDeleteHasRead(1, 0). Setting the flag to 0 makes the callback remove only read
        /// mail without attachments.
        /// </summary>
        private void ClickTwoButton()
        {
            AudioManager.PlayButtonSound();
            if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
            {
                isDeleteAllBattleMail = 0;
                this.mModel.ResquetDeleteHasRead(this.mTabSystem.value ? 0 : (this.mTabFriend.value ? 1 : 2), 0);
            }
            else if (this.mTabWrite.value)
            {
                CommmindData();
            }
        }

        /// <summary>
        /// Claims attachments on the system and battle tabs and replies to the sender on the friend
        /// tab. On the write tab it asks for the recall view. OnClickHead also calls it after
        /// setting mCurValue to the clicked mail.
        /// </summary>
        private void ClickThreeButton()
        {
            AudioManager.PlayButtonSound();
            if (this.mCurValue != null && (this.mTabSystem.value || this.mTabBattle.value))
            {
                this.mModel.ResquetHasReward(this.mCurValue.emailValue.id, this.mCurValue.emailValue.type);
            }
            else if (this.mCurValue != null && this.mTabFriend.value)
            {
                ApplyFriend(null);
            }
            else if (this.mTabWrite.value)
            {
                OnClickRecall();
            }
        }
        /// <summary>
        /// Sends ResquetDeleteHasRead(2, 1) and sets the flag to 1, so the callback empties the
        /// whole battle list.
        /// </summary>
        private void ClickFourButton()
        {
            AudioManager.PlayButtonSound();
            if (this.mTabBattle.value)
            {
                isDeleteAllBattleMail = 1;
                this.mModel.ResquetDeleteHasRead(2, 1);
            }
        }
        /**
         *  标记已读后，修改list与缓存的数据
         */
        private void TagReadCallBack(object data)
        {
            // Marks the current selection as read in the list, then finds the cache entry with the
            // same id under the category given by its type and marks it too.
            this.mCurValue.emailValue.unread = 1;
            this.mListCollection.UpdateItem(this.mCurValue);
            for (int i = 0; i < mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue.Count; i++)
            {
                if (mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue[i].id == this.mCurValue.emailValue.id)
                {
                    mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue[i].unread = 1;
                    break;
                }
            }
        }

        /**
         *  删除回调
         */
        private void DeleteEmailCallBack(object data)
        {
            // Removes the selected mail from the list and from its cache category, then delete()
            // restores the button and count state.
            this.mListCollection.Remove(this.mCurValue);
            this.mModel.AllEmailCache[this.mCurValue.emailValue.type].emailValue.Remove(this.mCurValue.emailValue);
            this.delete();
            LabelAlert.Show(XmlModel.GetLanguage("mail_delete"));
        }

        /// <summary>
        /// Runs after any removal on a list tab. If mail remains, the first item becomes mCurValue
        /// without being highlighted and mBtn1 stays disabled. For example, deleting one of 5
        /// system mails shows "4/100". An empty list shows "0/100", or "0/200" on the battle tab.
        /// </summary>
        private void delete()
        {
            if (this.mTabSystem.value || this.mTabBattle.value || this.mTabFriend.value)
            {
                this.mBtn1.isEnabled = false;
                this.mBtn2.isEnabled = this.mListCollection.Count > 0;
                this.mBtn4.isEnabled = this.mListCollection.Count > 0;
                if (this.mListCollection.Count == 0)
                {
                    this.mLblNum.text = this.mTabSystem.value || this.mTabFriend.value ? "0/100" : "0/200";
                }
                else
                {
                    if (this.mCurValue != null)
                    {
                        mCurValue.isSelect = false;
                        this.mListCollection.UpdateItem(this.mCurValue);
                    }
                    this.mCurValue = this.mListCollection[0] as EmailData;
                    this.mLblNum.text = this.mListCollection.Count + (this.mTabSystem.value || this.mTabFriend.value ? "/100" : "/200");
                }
                this.mModel.curValue = mCurValue;
            }
        }
        /**
         *  一键删除所有已读邮件
         */
        private void DeleteAllEmailCallBack(object data)
        {
            // Works on a snapshot so that removing from mListCollection does not shift the entries
            // still being checked.
            List<EmailData> temp = new List<EmailData>();
            for (int j = 0; j < this.mListCollection.Count; j++)
            {
                temp.Add(this.mListCollection[j] as EmailData);
            }
            // Flag 0 removes read mail (unread 1) that has no attachment content. Example: two
            // plain read mails, one read mail with an attachment and one unread mail. The two
            // plain ones go, the "20_10" alert shows once for the remaining attachment, then the
            // delete message shows.
            if (isDeleteAllBattleMail == 0)
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    if (temp[i].emailValue.unread == 1 && temp[i].emailValue.file_content == null)
                    {
                        this.mListCollection.Remove(temp[i]);
                        this.mModel.AllEmailCache[temp[i].emailValue.type].emailValue.Remove(temp[i].emailValue);
                    }
                }
                for (int i = 0; i < this.mListCollection.Count; i++)
                {
                    if ((this.mListCollection[i] as EmailData).emailValue.unread == 1
                        && (this.mListCollection[i] as EmailData).emailValue.file_content != null)
                    {
                        LabelAlert.Show(XmlModel.GetLanguage("20_10"));
                        break;
                    }
                }
                LabelAlert.Show(XmlModel.GetLanguage("mail_deleteread"));
            }
            else if (isDeleteAllBattleMail == 1)
            {
                // Flag 1 clears every shown entry and removes each one from its own cache
                // category.
                this.mListCollection.Clear();
                for (int i = 0; i < temp.Count; i++)
                {
                    this.mModel.AllEmailCache[temp[i].emailValue.type].emailValue.Remove(temp[i].emailValue);
                }
                LabelAlert.Show(XmlModel.GetLanguage("mail_deleteAllBattle"));
            }
            delete();
        }

        /**
         *  获取附件回调
         */
        private void GetRewardCallBack(object data)
        {
            // Copies the selected mail's attachment content into the reward popup, so file_content
            // must be non-null here. The mail is then marked read if needed.
            CommonRewardValue[] rewards = new CommonRewardValue[mCurValue.emailValue.file_content.Length];
            for (int i = 0; i < mCurValue.emailValue.file_content.Length; i++)
            {
                rewards[i] = mCurValue.emailValue.file_content[i];
            }
            RewardPopup.Show(rewards, XmlModel.GetLanguage("mail_fujian"));

            //如果没有读过，调用已读
            if (mCurValue.emailValue.unread == 0)
            {
                mModel.ResquetTagRead(mCurValue.emailValue.type, mCurValue.emailValue.id);
            }
            // Sets get_file to 1 and clears file_content on both the list item and the cache
            // entry. After that, the read-mail bulk delete treats the mail as having no
            // attachment.
            for (int i = 0; i < this.mListCollection.Count; i++)
            {
                if ((this.mListCollection[i] as EmailData).emailValue.id == this.mCurValue.emailValue.id)
                {
                    (this.mListCollection[i] as EmailData).emailValue.get_file = 1;
                    (this.mListCollection[i] as EmailData).emailValue.file_content = null;
                    this.mListCollection.UpdateItem(this.mListCollection[i] as EmailData);
                    break;
                }
            }
            for (int i = 0; i < mModel.AllEmailCache[mCurValue.emailValue.type].emailValue.Count; i++)
            {
                if (mModel.AllEmailCache[mCurValue.emailValue.type].emailValue[i].id == this.mCurValue.emailValue.id)
                {
                    mModel.AllEmailCache[mCurValue.emailValue.type].emailValue[i].get_file = 1;
                    mModel.AllEmailCache[mCurValue.emailValue.type].emailValue[i].file_content = null;
                    break;
                }
            }
        }

        /// <summary>
        /// 写邮件按钮可用
        /// </summary>
        private void SetEnable()
        {
            // Both buttons are enabled when any of title, content or recipient has text, and
            // disabled only when all three are empty.
            mBtn1.isEnabled = mTitle.value != "" || mContext.value != "" || mName.value != "";
            mBtn2.isEnabled = mTitle.value != "" || mContext.value != "" || mName.value != "";
        }

        /// <summary>
        /// 显示好友列表
        /// </summary>
        private void ShowFriendList()
        {
            AudioManager.PlayButtonSound();
            // The popup reports the chosen name back through SetLabel.
            MailFriendListPopup.Show(SetLabel);
        }

        /// <summary>
        /// 写邮件反馈
        /// </summary>
        /// <param name="data"></param>
        private void WriteMailCallBack(object data)
        {
            LabelAlert.Show(XmlModel.GetLanguage("mail_send"));
            // Clears the form after the server confirms the mail was sent.
            CommmindData();
        }

        /// <summary>
        /// 召回邮件回调
        /// </summary>
        /// <param name="data"></param>
        private void ReviewEmailCallBack(object data)
        {
            AudioManager.PlayButtonSound();
            // The reply is expected to be an EmailValue array, which goes straight to the recall
            // popup.
            EmailValue[] value = data as EmailValue[];
            MailReviewPopup.Show(value, transform);
        }

        /// <summary>
        /// 恢复预定默认数据
        /// </summary>
        private void CommmindData()
        {
            // These placeholder strings matter beyond display: OnClickSend compares each field's
            // label text against them to detect an empty field.
            mTitle.defaultText = XmlModel.GetLanguage("mail_title");
            mTitle.value = "";
            mContext.defaultText = XmlModel.GetLanguage("mail_content");
            mContext.value = "";
            mName.defaultText = XmlModel.GetLanguage("mail_name");
            mName.value = "";
            mBtn1.isEnabled = false;
            mBtn2.isEnabled = false;
        }

        /// <summary>
        /// 写信界面名字设置
        /// </summary>
        private void SetLabel(object data)
        {
            // A recipient stored on the model takes precedence over the name picked from the
            // friend list.
            if (mModel.strName != "" && mModel.strName != null)
            {
                mName.value = mModel.strName;
                return;
            }
            mName.value = data as string;
        }

        private void OnClickSend()
        {
            // Reads the visible label text, which shows the placeholder while a field is empty.
            // Only the first missing field is reported, in the order title, name, content. For
            // example, a filled title with an empty name shows mail_sendAlert2 and sends nothing.
            string name = mName.gameObject.GetComponentInChildren<UILabel>().text;
            string tite = mTitle.gameObject.GetComponentInChildren<UILabel>().text;
            string context = mContext.gameObject.GetComponentInChildren<UILabel>().text;
            if (tite == XmlModel.GetLanguage("mail_title"))
            {
                LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert1"));
            }
            else if (name == XmlModel.GetLanguage("mail_name"))
            {
                LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert2"));
            }
            else if (context == XmlModel.GetLanguage("mail_content"))
            {
                LabelAlert.Show(XmlModel.GetLanguage("mail_sendAlert3"));
            }
            // The request goes out only when none of the three labels still shows its placeholder.
            // MailModel.isMap is passed through unchanged.
            if (name != XmlModel.GetLanguage("mail_name") && tite != XmlModel.GetLanguage("mail_title") && context != XmlModel.GetLanguage("mail_content"))
            {
                ASObject param = new ASObject();
                param["name"] = name;
                param["title"] = tite;
                param["content"] = context;

                mModel.ResquetWrite(name, tite, context, MailModel.isMap);
                
            }
        }

        /// <summary>
        /// 发送召回邮件
        /// </summary>
        private void OnClickRecall()
        {
            // The reply arrives as the "ReviewEmail" notification and is shown by
            // ReviewEmailCallBack.
            mModel.ResquetReviewView();
        }
    }
}
