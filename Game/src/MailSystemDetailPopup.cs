/*
 * Shows one system mail in a popup and lets the player claim, delete, reply to or act on it. Show
 * instantiates the prefab, adds it to PopupManager, stores the mail and the caller's callback,
 * then calls InvalidNow. Start looks up the child widgets and subscribes to MailModel and
 * FamilyModel notifications, so CommitData, which uses those widgets, has to run after Start.
 * CommitData toggles buttons and calls setDesc, which parses the mail content into allValue and
 * fills a letter template from XmlModel, plus the attachment list. Close removes both observers
 * and the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MailSystemDetailPopup : Popup
{
    /// <summary>
    /// The mail being shown, set by Show before InvalidNow; CommitData does nothing while it is
    /// null.
    /// </summary>
    public EmailData mData;
    /// <summary>
    /// Caller's callback: gets "DeleteMail" with mData after a confirmed delete, and an empty type
    /// with null data on reply.
    /// </summary>
    public TypeEventHandler eventHandler;
    MailModel mModel;
    UILabel mLblDesc;
    UILabel mLblReward;
    UILabel mLblTime;
    UIListContent mItemContent;
    GameObject fujian;
    UIButton mBtnClose;
    UIButton mBtnDelete;
    UILabel mLblNull;
    /// <summary>
    /// Ordered arguments for the letter template's placeholders, cleared at the start of each
    /// setDesc and filled from the '|'-separated content entries.
    /// </summary>
    private List<string> allValue;
    UIButton mBtnGet;
    UIButton mBtnReply;
    UIButton mBtnRevenge;
    /// <summary>
    /// Target passed as the first argument of the "placebattle" request; set only by a "21:"
    /// content entry, otherwise it keeps its previous value, starting at 0.
    /// </summary>
    int fuChouId;
    /// <summary>
    /// Copied from the mail's is_friend in the same step that sets fuChouId, and sent as the last
    /// battle argument.
    /// </summary>
    int isFriend;

    UILabel mLblTitle;
    GameObject mNormalMail;
    GameObject mResourceMail;
    /// <summary>
    /// Labels under ResourceMail/Grid in hierarchy order: index 0 shows bid 2, indices 1 to 4 show
    /// bids 27 to 30 (bid minus 26), so at least five labels are needed.
    /// </summary>
    UILabel[] mLblResources;
    UILabel mLblResouceDesc;
    /// <summary>
    /// Non-resource rewards parsed from a big-map battle's resinfo; cleared on each big-map setDesc
    /// and shown through mItemContent.
    /// </summary>
    ListCollection mListReward;
    UIButton mBtnCheckFamilyInfo;//查看联盟信息

    FamilyModel mFamilyModel;
    protected override void Start()
    {
        // Claiming attachments posts "GetFuJian", which closes this popup through
        // GetRewardCallBack.
        mModel = ModelManager.GetModel<MailModel>();
        mModel.AddObserver("GetFuJian", GetRewardCallBack);

        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        // Fires after OnClickCheckFamilyInfo requests a family's public info; the handler opens
        // the family popup.
        mFamilyModel.AddObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);

        mNormalMail = UnityHelper.GetObject(transform, "NormalMail");
        mResourceMail = UnityHelper.GetObject(transform, "ResourceMail");
        // GetComponentsInChildren returns labels in hierarchy order, which fixes the bid-to-label
        // mapping used in setDesc.
        mLblResources = UnityHelper.GetObject(mResourceMail, "Grid").GetComponentsInChildren<UILabel>();
        mLblResouceDesc = UnityHelper.GetLabel(mResourceMail, "Label");

        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLblReward = UnityHelper.GetLabel(transform, "fujian/reward");
        mLblReward.text = XmlModel.GetLanguage("activity_reward");
        mLblDesc = UnityHelper.GetLabel(mNormalMail, "Desc/Label");
        mLblTime = UnityHelper.GetLabel(transform, "time");
        mLblNull = UnityHelper.GetLabel(mNormalMail, "null");
        fujian = UnityHelper.GetObject(transform, "fujian");
        mItemContent = UnityHelper.Get<UIListContent>(transform, "fujian/ScrollView/ListContent");
        // Each attachment row is created from the MailItemRender prefab of the Mail module.
        mItemContent.ItemRenderer = AssetManager.LoadAtModule("MailItemRender", "Mail");
        mBtnClose = UnityHelper.GetButton(transform, "close");
        EventDelegate.Add(mBtnClose.onClick, Close);
        mBtnDelete = UnityHelper.GetButton(transform, "delete");
        EventDelegate.Add(mBtnDelete.onClick, OnClickDelete);
        UnityHelper.GetLabel(mBtnDelete, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
        mBtnGet = UnityHelper.GetButton(transform, "fujian/get");
        UnityHelper.GetLabel(mBtnGet.gameObject, "Label").text = XmlModel.GetLanguage("mail_ling");
        EventDelegate.Add(mBtnGet.onClick, GetReward);
        mBtnReply = UnityHelper.GetButton(mNormalMail, "reply");
        UnityHelper.GetLabel(mBtnReply.gameObject, "Label").text = XmlModel.GetLanguage("mail_recall");
        EventDelegate.Add(mBtnReply.onClick, RecallFriend);
        mBtnRevenge = UnityHelper.GetButton(mNormalMail, "revenge");
        UnityHelper.GetLabel(mBtnRevenge.gameObject, "Label").text = XmlModel.GetLanguage("mail_revenge");
        EventDelegate.Add(mBtnRevenge.onClick, RevengeEnemy);
        allValue = new List<string>();
        mListReward = new ListCollection();
        // A click on the popup's own root object closes it as well.
        UIEventListener.Get(gameObject).onClick = (go) =>
        {
            Close();
        };

        mBtnCheckFamilyInfo = UnityHelper.GetButton(transform, "CheckFamilyInfo");
        EventDelegate.Add(mBtnCheckFamilyInfo.onClick, OnClickCheckFamilyInfo);
        UnityHelper.GetLabel(mBtnCheckFamilyInfo, "Label").text = XmlModel.GetLanguage("mail_chakanlianmengxinxi");
        // Base Start runs after all widgets are cached.
        base.Start();
    }

    void OnGetFamilyOpenMessageSucceed(object data)
    {
        // The "as" cast yields null when the notification carries another type.
        AllFamilyOpenMessageValue allInfo = data as AllFamilyOpenMessageValue;
        // The callback only acts on "JoinFamily"; a family id of 0 or less shows a hint instead of
        // sending a join request.
        FamilyPublicInformationPopup.Show(allInfo, (type, d) =>
          {
              if (type == "JoinFamily")
              {
                  int familyId = (int)d;
                  if (familyId > 0)
                  {
                      ModelManager.GetModel<FamilyModel>().RequestJoinFamily(familyId);
                  }
                  else
                  {
                      LabelAlert.Show(XmlModel.GetLanguage("family_xianxuanzelianmeng"));
                  }
              }
          }, 1);
        // The mail popup closes once the family popup is open, which also unsubscribes both
        // observers.
        Close();
    }

    void OnClickCheckFamilyInfo()
    {
        // Uses the same test as setDesc: exactly six fields and "36000075" first. For
        // "36000075|a|b|c|42|x" family 42 is requested; int.Parse throws if field 4 is not an
        // integer.
        string[] content = mData.emailValue.content.Split("|".ToCharArray());
        if (content.Length == 6&&content[0]== "36000075")
        {
            mFamilyModel.DoGetFamilyOpenMessage(int.Parse(content[4]));
        }
    }

    public static void Show(EmailData data, TypeEventHandler handler, Transform parent)
    {
        // The prefab is loaded from the Mail module and added under the given parent before data
        // is assigned.
        GameObject res = AssetManager.LoadAtModule("MailSystemDetailPopup", "Mail");
        GameObject obj = GameObject.Instantiate(res) as GameObject;
        MailSystemDetailPopup popup = obj.GetComponent<MailSystemDetailPopup>();
        PopupManager.AddPopup(obj, true, false, parent);
        popup.mData = data;
        popup.eventHandler = handler;
        // Data and handler are set after AddPopup, so nothing that runs inside AddPopup sees them.
        popup.InvalidNow();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Reply is only offered for mails of type 1, revenge only for tids 36000016 and
            // 36000017.
            mBtnReply.gameObject.SetActive(mData.emailValue.type == 1);
            mBtnRevenge.gameObject.SetActive(mData.emailValue.tid == 36000016 || mData.emailValue.tid == 36000017);
            // Hidden here; setDesc shows it again when there are no attachments.
            mLblNull.gameObject.SetActive(false);
            // Text is chosen by have_file and get_file both being 1; any other pair gets
            // "mail_hasnull".
            if (mData.emailValue.have_file == 1 && mData.emailValue.get_file == 1)
            {
                mLblNull.text = XmlModel.GetLanguage("20_14");
            }
            else
                mLblNull.text = XmlModel.GetLanguage("mail_hasnull");
            // Tids above 36010000 are described by XmlBigMapLetter; letter types 1007 and 1014
            // switch to the resource layout and move the delete button.
            if (mData.emailValue.tid > 36010000)
            {
                XmlBigMapLetter xmlMapLetter = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
                if (xmlMapLetter.letter_type == 1007 || xmlMapLetter.letter_type == 1014)
                {
                    mNormalMail.SetActive(false);
                    mResourceMail.SetActive(true);
                    mBtnDelete.transform.localPosition = new Vector3(355, -194f, 0);
                }
            }
            // Both CommitData and setDesc read mData, and here the argument is mData itself.
            setDesc(mData);
        }
    }

    void Close()
    {
        // Unsubscribes exactly the two handlers Start registered before the popup is removed.
        AudioManager.PlayCloseSound();
        if (mModel != null)
        {
            mModel.RemoveObserver("GetFuJian", GetRewardCallBack);
        }

        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);
        }

        PopupManager.RemovePopup(gameObject);
    }

    void GetReward()
    {
        AudioManager.PlayButtonSound();
        // Claims this mail's attachments: mail id, mail type and 0 as the last argument.
        mModel.ResquetHasReward(mData.emailValue.id, mData.emailValue.type, 0);
    }
    //一键领取
    void GetAllReward()
    {
        AudioManager.PlayButtonSound();
        // Passes id 0 and 1 as the last argument, unlike GetReward's id and 0.
        mModel.ResquetHasReward(0, mData.emailValue.type, 1);
    }

    void OnClickDelete()
    {
        AudioManager.PlayButtonSound();
        // Two-button alert; only select == 1 forwards "DeleteMail" with the captured mData to
        // eventHandler.
        Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"), XmlModel.GetLanguage("com_tips"), 2, null, (select) =>
        {
            if (select == 1)
            {
                if (eventHandler != null)
                {
                    eventHandler("DeleteMail", mData);
                }
            }
        }, null, null, false);
        // Close runs right after Alert.Show returns, so the popup is removed before the player
        // answers; the callback still uses the captured fields.
        Close();
    }

    void RecallFriend()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // Sends an empty type and null data, leaving the reply action to the caller's handler.
            eventHandler(string.Empty, null);
        }
        Close();
    }

    //复仇啊
    void RevengeEnemy()
    {
        AudioManager.PlayButtonSound();
        BattleModel model = ModelManager.GetModel<BattleModel>();
        // Arguments in order: fuChouId, the current user's id, 0, 1 and isFriend, both taken from
        // the last parsed "21:" entry.
        model.RequestBattleFight("placebattle", new System.Object[] { fuChouId, GlobalModel.GetUser().id, 0, 1, isFriend }, true);
    }

    private void GetRewardCallBack(object data)
    {
        // Any "GetFuJian" notification closes the popup, whichever mail it concerns.
        Close();
    }

    /// <summary>
    /// Builds title, time, body and attachments in one of three ways: the six-field family mail, a
    /// big-map mail (tid above 36010000), or a template mail looked up in XmlLetter.
    /// </summary>
    private void setDesc(EmailData emailValue)
    {
        if (emailValue != null)
        {

            allValue.Clear();
            // Server time of the mail; XmlLetterDay is keyed by its day of month, 1 to 31.
            System.DateTime time = TimeHelper.GetServerTime(emailValue.emailValue.time);
            XmlLetterDay day = XmlModel.Get<XmlLetterDay>(time.Day);

            // Family mail: fields 1 to 3 fill the template, with field 2 wrapped in brackets;
            // field 4 is the family id used by the check button. "36000075|A|B|C|42|x" gives
            // Format(content, "A", "[B]", "C").
            string[] fu = emailValue.emailValue.content.Split('|');
            if (fu.Length == 6 && fu[0] == "36000075")
            {
                XmlLetter xmlLetter = XmlModel.Get<XmlLetter>(fu[0]);
                mLblTitle.text = xmlLetter.title;
                mBtnCheckFamilyInfo.gameObject.SetActive(true);
                mLblDesc.text = string.Format(xmlLetter.content, fu[1], "[" + fu[2] + "]", fu[3]);
                mBtnGet.gameObject.SetActive(false);
                mBtnReply.gameObject.SetActive(false);
                mBtnDelete.transform.localPosition = new Vector3(355, -186f, 0);
                fujian.SetActive(false);
                // Month-keyed language text, day name, hour and minute padded to two digits; 9:05
                // renders the clock part as "9 : 05".
                mLblTime.text = XmlModel.GetLanguage("mail_day" + TimeHelper.GetServerTime(emailValue.emailValue.time).Month.ToString()) + " " + day.name + " " + TimeHelper.GetServerTime(emailValue.emailValue.time).Hour.ToString() + " : " + (TimeHelper.GetServerTime(emailValue.emailValue.time).Minute >= 10 ? TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString() : "0" + TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString());
                return;
            }


            // Big-map branch: its rewards come from battle_content, not file_content.
            if (mData.emailValue.tid > 36010000)
            {
                mListReward.Clear();
                XmlBigMapLetter xmlMapLetter = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
                // A fresh MapEmailValue stands in when battle_content is null, so the resinfo
                // check has an object to read.
                MapEmailValue fightInfo = new MapEmailValue();
                if (emailValue.emailValue.battle_content != null)
                {
                    fightInfo = emailValue.emailValue.battle_content;
                }
                // Only letter type 1007 parses resinfo, as "bid:id:num" entries joined by '|'.
                if (xmlMapLetter.letter_type == 1007)
                {
                    if (fightInfo.resinfo != string.Empty)
                    {
                        foreach (string item in fightInfo.resinfo.Split("|".ToCharArray()))
                        {
                            // For "2:0:500|28:0:30|5:123:1": bid 2 fills label 0 with green 500,
                            // bid 28 fills label 2, and bid 5 goes to the reward list; a num of 0
                            // or less shows white "0".
                            string[] battleReward = item.Split(":".ToCharArray());
                            CommonRewardValue rewardValue = new CommonRewardValue();
                            rewardValue.bid = int.Parse(battleReward[0]);
                            rewardValue.id = int.Parse(battleReward[1]);
                            rewardValue.num = int.Parse(battleReward[2]);
                            if (rewardValue.bid == 2)
                            {
                                mLblResources[0].text = rewardValue.num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(rewardValue.num);
                            }
                            else if (rewardValue.bid >= 27 && rewardValue.bid <= 30)
                            {
                                //食物 木材 石料 铁 
                                mLblResources[int.Parse(battleReward[0]) - 26].text = rewardValue.num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(rewardValue.num);
                            }
                            else
                            {
                                mListReward.Add(rewardValue);
                            }
                        }
                    }
                }
                else
                {
                    // Other letter types show the template text in the normal description instead.
                    mLblDesc.text = xmlMapLetter.content;
                }
                mLblTitle.text = xmlMapLetter.title;
                mLblResouceDesc.text = xmlMapLetter.content;
                // With no list rewards the attachment area is hidden and the null label shown; the
                // claim button stays hidden either way for big-map mails.
                if (mListReward.Count == 0)
                {
                    fujian.gameObject.SetActive(false);
                    mLblNull.gameObject.SetActive(true);
                    mBtnGet.gameObject.SetActive(false);
                }
                else
                {
                    fujian.gameObject.SetActive(true);
                    mLblNull.gameObject.SetActive(false);
                    mItemContent.DataProvider = mListReward;
                    mBtnGet.gameObject.SetActive(false);
                }
            }
            else
            {
                // Cleared first so a branch that sets no text leaves the label empty.
                mLblDesc.text = string.Empty;

                // The mail's fight_key is stored on the shared MailModel whenever a non-big-map
                // mail is opened.
                mModel.battleKey = emailValue.emailValue.fight_key;
                // The template comes from tid; if it is missing, the title falls back to the
                // mail's own title.
                XmlLetter xmlLtter = XmlModel.Get<XmlLetter>(emailValue.emailValue.tid);
                if (xmlLtter != null)
                {
                    mLblTitle.text = xmlLtter.title;
                }
                else
                {
                    mLblTitle.text = emailValue.emailValue.title;
                }
                // The time text is only set when the day-of-month entry exists.
                if (day != null)
                {
                    mLblTime.text = XmlModel.GetLanguage("mail_day" + TimeHelper.GetServerTime(emailValue.emailValue.time).Month.ToString()) + " " + day.name + " " + TimeHelper.GetServerTime(emailValue.emailValue.time).Hour.ToString() + " : " + (TimeHelper.GetServerTime(emailValue.emailValue.time).Minute >= 10 ? TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString() : "0" + TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString());

                }


                //玩家自定义邮件 名字不变  内容如下
                if (emailValue.emailValue.tid == 0)
                {
                    // Player-written mail: literal backslash-n sequences in the content become
                    // real line breaks.
                    mLblDesc.text = emailValue.emailValue.content.Replace("\\n", "\n");
                }
                else if (emailValue.emailValue.tid == 36000031)
                {
                    // Content is read as "x:rechargeId"; nothing is written when there is no ':'.
                    string[] contents = emailValue.emailValue.content.Split(':');

                    if (contents.Length > 1)
                    {
                        XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(contents[1]);
                        if (xmlRecharge != null)
                        {
                            string award = string.Empty;
                            // mail_detail entries are "a_b_c" joined by ','. The name id is b when
                            // b > 1, otherwise a, and c is the count: "5_0_100" gives id 5 x 100,
                            // "7_12010005_2" gives id 12010005 x 2.
                            string[] mail_details = xmlRecharge.mail_detail.Split(',');
                            for (int i = 0; i < mail_details.Length; i++)
                            {
                                string[] mail_detailFu = mail_details[i].Split('_');
                                // Only the last entry gets a trailing newline, and only when there
                                // is no guild gift, since the gifts are then appended after it.
                                award += SetAwardText((int.Parse(mail_detailFu[1]) <= 1 ? int.Parse(mail_detailFu[0]) : int.Parse(mail_detailFu[1])), int.Parse(mail_detailFu[2]), (xmlRecharge.guild_gift == string.Empty && i == mail_details.Length - 1), false);
                                //首充赠送
                                if (i == 0 && mail_detailFu[0] == "1")
                                {
                                    string[] firstBonusRechage = xmlRecharge.mail_bouns.Split('_');
                                    award += SetAwardText((int.Parse(firstBonusRechage[1]) <= 1 ? int.Parse(firstBonusRechage[0]) : int.Parse(firstBonusRechage[1])), int.Parse(firstBonusRechage[2]), (xmlRecharge.guild_gift == string.Empty && i == mail_details.Length - 1), true);
                                }
                            }
                            if (xmlRecharge.guild_gift != null && xmlRecharge.guild_gift != string.Empty)
                            {
                                string[] guild_gfit = xmlRecharge.guild_gift.Split('|');
                                foreach (string itemGift in guild_gfit)
                                {
                                    string[] itemGiftFu = itemGift.Split('_');
                                    // Each '|'-separated guild gift is listed with a count of 1;
                                    // the name id is its first field when that is 1 or less,
                                    // otherwise its second.
                                    award += SetAwardText((int.Parse(itemGiftFu[0]) <= 1 ? int.Parse(itemGiftFu[0]) : int.Parse(itemGiftFu[1])), 1, true, false);
                                }
                            }
                            // The built award list fills placeholder {0} of the recharge template.
                            mLblDesc.text = string.Format(xmlLtter.content, award);
                        }
                        else
                        {
                            mLblDesc.text = string.Empty;
                        }
                    }
                }
                else if (emailValue.emailValue.content != string.Empty)
                {
                    // General case: each '|' entry is either a bare XmlLetterDefinition id or
                    // "key:value". "1001|3:20001|20:5" yields the definition text, the building
                    // name and the "mail_level5" text, in that order.
                    string[] contentFu = emailValue.emailValue.content.Split("|".ToCharArray());
                    foreach (string item in contentFu)
                    {
                        string[] argValue = item.Split(':');
                        if (argValue.Length == 1)
                        {
                            // A missing definition id makes xmlLetterDef null and throws on the
                            // next line.
                            XmlLetterDefinition xmlLetterDef = XmlModel.Get<XmlLetterDefinition>(int.Parse(argValue[0]));
                            allValue.Add(xmlLetterDef.content);
                        }
                        else
                        {
                            switch (argValue[0])
                            {
                                case "1":
                                    // A value of "0" or empty still adds an empty string, keeping
                                    // the later placeholders in place.
                                    if (argValue[1] != "0" && argValue[1] != string.Empty)
                                    {
                                        string[] reward = new string[10];
                                        reward = argValue[1].Split("_".ToCharArray());
                                        // Several '_'-separated entries, each "a,b,c": the item id
                                        // is b when a is "7", otherwise a; each line reads "name x
                                        // c" and ends with a newline.
                                        if (reward.Length > 1)
                                        {
                                            string soldierContent = string.Empty;
                                            for (int i = 0; i < reward.Length; i++)
                                            {
                                                string[] itemSoldier = reward[i].Split(',');
                                                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(itemSoldier[0] != "7" ? int.Parse(itemSoldier[0]) : int.Parse(itemSoldier[1]));
                                                if (xmlEquip != null)
                                                {
                                                    soldierContent += xmlEquip.item_name + " x " + itemSoldier[2] + "\n";
                                                }
                                            }
                                            allValue.Add(soldierContent);
                                        }
                                        else
                                        {
                                            string[] soldier = reward[0].Split(',');
                                            // A single entry with five fields uses fields 1 and 3
                                            // for the id and field 4 for the count; otherwise
                                            // fields 0 and 1 and field 2, again choosing the
                                            // second id when the first is "7".
                                            if (soldier.Length == 5)
                                            {
                                                SetXmlDesc(soldier[1] != "7" ? int.Parse(soldier[1]) : int.Parse(soldier[3]), int.Parse(soldier[4]));
                                            }
                                            else
                                            {
                                                SetXmlDesc(soldier[0] != "7" ? int.Parse(soldier[0]) : int.Parse(soldier[1]), int.Parse(soldier[2]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        allValue.Add(string.Empty);
                                    }
                                    break;
                                case "2":
                                    // The value holds one or two comma-separated strings, each
                                    // added as its own argument; keys 4 and 6 do the same.
                                    string[] petInfo = new string[2];
                                    petInfo = argValue[1].Split(',');
                                    allValue.Add(petInfo[0]);
                                    if (petInfo.Length == 2)
                                    {
                                        allValue.Add(petInfo[1]);
                                    }
                                    break;
                                case "4":
                                case "6":
                                    string[] bulidPet = new string[2];
                                    bulidPet = argValue[1].Split(',');
                                    allValue.Add(bulidPet[0]);
                                    if (bulidPet.Length == 2)
                                    {
                                        allValue.Add(bulidPet[1]);
                                    }
                                    break;
                                case "3":
                                    XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(int.Parse(argValue[1]));
                                    // A building id not found in XmlBuild adds nothing, which
                                    // shifts every later placeholder.
                                    if (xmlBuild != null) allValue.Add(xmlBuild.name);
                                    break;
                                case "18":
                                    // The language key takes the value minus one: "18:3" gives
                                    // "family_tianxiaVSTitle2".
                                    allValue.Add(XmlModel.GetLanguage("family_tianxiaVSTitle" + (int.Parse(argValue[1]) - 1)));
                                    break;
                                case "19":
                                    XmlFamilyBossAward awardInfo = XmlModel.Get<XmlFamilyBossAward>(int.Parse(argValue[1]));
                                    allValue.Add(awardInfo.award_grade);
                                    break;
                                case "20":
                                    allValue.Add(XmlModel.GetLanguage("mail_level" + int.Parse(argValue[1])));
                                    break;
                                case "21":
                                    // Key 21 sets the revenge target for RevengeEnemy and adds no
                                    // template argument.
                                    fuChouId = int.Parse(argValue[1]);
                                    isFriend = emailValue.emailValue.is_friend;
                                    break;
                                default:
                                    // Unknown keys pass their value through unchanged.
                                    allValue.Add(argValue[1]);
                                    break;
                            }

                        }
                    }


                    // Copied into an array so string.Format takes the values as separate
                    // placeholders; a List would be a single argument.
                    string[] contentEnd = new string[allValue.Count];
                    for (int i = 0; i < allValue.Count; i++)
                    {
                        contentEnd[i] = allValue[i];
                    }
                    // If the template needs more arguments (max) than were parsed, or is missing,
                    // a fallback text is shown instead of formatting.
                    if (xmlLtter == null || xmlLtter.max > contentEnd.Length)
                    {
                        mLblDesc.text = XmlModel.GetLanguage("arena_miss");
                    }
                    else
                    {
                        string content = string.Format(xmlLtter.content, contentEnd).Replace("\\n", "\n");
                        // Templates with hasReward 0 list the attachments inline after the body;
                        // each uses bid when its id is 1 or less.
                        if (xmlLtter.hasReward == 0 && emailValue.emailValue.file_content != null)
                        {
                            for (int i = 0; i < emailValue.emailValue.file_content.Length; i++)
                            {
                                content += SetAwardText(emailValue.emailValue.file_content[i].id <= 1 ? emailValue.emailValue.file_content[i].bid : emailValue.emailValue.file_content[i].id, emailValue.emailValue.file_content[i].num, false, false);
                            }
                        }
                        mLblDesc.text = content;
                    }

                }
                else
                {
                    // Empty content only works for templates with max 0; anything else shows the
                    // fallback text.
                    if (xmlLtter == null || xmlLtter.max != 0)
                    {
                        mLblDesc.text = XmlModel.GetLanguage("arena_miss");
                    }
                    else
                    {
                        mLblDesc.text = xmlLtter.content.Replace("\\n", "\n");
                    }
                }
                //处理奖励
                if (emailValue.emailValue.file_content == null)
                {
                    fujian.gameObject.SetActive(false);
                    mLblNull.gameObject.SetActive(true);
                    mBtnDelete.transform.localPosition = new Vector3(355, -191f, 0);
                    mBtnDelete.gameObject.SetActive(true);
                }
                else
                {
                    fujian.gameObject.SetActive(true);
                    mLblNull.gameObject.SetActive(false);
                    // An empty but non-null array shows the attachment area without assigning a
                    // new DataProvider.
                    if (emailValue.emailValue.file_content.Length > 0)
                    {
                        ListCollection dataArray = new ListCollection();
                        for (int i = 0; i < emailValue.emailValue.file_content.Length; i++)
                        {
                            dataArray.Add(emailValue.emailValue.file_content[i]);
                        }
                        mItemContent.DataProvider = dataArray;
                    }
                    mBtnDelete.transform.localPosition = new Vector3(355f, -112f, 0);
                    mBtnDelete.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Adds "name x num" to allValue only for a positive id; ids of 0 or less add nothing.
    /// </summary>
    private void SetXmlDesc(int id, int num)
    {
        if (id > 0)
        {
            XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(id);
            string soldierContent = xmlEquip.item_name + " x " + num;
            allValue.Add(soldierContent);
        }
    }

    /// <summary>
    /// Formats one award line for the body; ids of 0 or less return an empty string. The name table
    /// is picked by id range, checked from the highest bound down.
    /// </summary>
    private string SetAwardText(int id, int num, bool isLast = false, bool isExtra = false)
    {
        string awardStr = string.Empty;
        string preStr = string.Empty;
        if (id > 0)
        {
            // For example, 41000005 reads XmlBigBoxOpen, 30000000 reads XmlHoardReward (28000001
            // and up), and 5 reads XmlEquip.
            if (id > 42000000)
            {
                XmlHeroPiece xmlHeroPiece = XmlModel.Get<XmlHeroPiece>(id);
                preStr = xmlHeroPiece.name;
            }
            else if (id > 41000000)
            {
                XmlBigBoxOpen xmlBigBox = XmlModel.Get<XmlBigBoxOpen>(id);
                preStr = xmlBigBox.box_name;
            }
            else if (id > 40000000)
            {
                XmlGuildBox xmlGuildBox = XmlModel.Get<XmlGuildBox>(id);
                preStr = xmlGuildBox.box_name;
            }
            else if (id > 37010000)
            {
                XmlRunesEquip xmlRunesEquip = XmlModel.Get<XmlRunesEquip>(id);
                preStr = xmlRunesEquip.item_name;
            }
            else if (id >= 28000001)
            {
                //宝藏物品

                XmlHoardReward xmlHoardReward = XmlModel.Get<XmlHoardReward>(id);
                preStr = xmlHoardReward.hoard_name;
            }
            else if (id > 12010000)
            {
                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(id);
                preStr = xmlEquip.item_name;
            }
            else if (id > 0)
            {
                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(id);
                preStr = xmlEquip.item_name;

            }
            else
            {
                XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(id);
                preStr = xmlEquip.item_name;
            }
            // Every line starts with a newline; isLast adds a trailing newline and isExtra adds
            // the extra-gift prefix. Id 5, num 3, not last or extra gives "\n" + name + " x 3".
            if (isLast)
            {
                if (isExtra)
                {
                    awardStr = "\n" + XmlModel.GetLanguage("mail_ewaizengsong") + preStr + " x " + num + "\n";
                }
                else
                {
                    awardStr = "\n" + preStr + " x " + num + "\n";
                }
            }
            else
            {
                if (isExtra)
                {
                    awardStr = "\n" + XmlModel.GetLanguage("mail_ewaizengsong") + preStr + " x " + num;
                }
                else
                {
                    awardStr = "\n" + preStr + " x " + num;
                }
            }

        }
        return awardStr;
    }
}
