/*
 * Shows one friend-related mail in a popup. Show instantiates the prefab, registers it with
 * PopupManager and hands over the EmailData and a callback; CommitData then fills in the sender
 * and the reply button, and setDesc fills in the title, time and body. The body is either taken
 * straight from the mail, or built by parsing the mail's '|'-separated content into allValue and
 * formatting a template letter with those values. User actions go back to the caller through
 * eventHandler. The close button, a click on the popup root, recall, confirmed deletion and the
 * "GetFuJian" notification all end in Close, which also drops the observer added in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailFriendDetailPopup : Popup {
	/// <summary>
	/// Mail shown by the popup. CommitData does nothing while it is null.
	/// </summary>
	public EmailData mData;

	/// <summary>
	/// Caller's callback. It is invoked with an empty type on recall and with "DeleteMail" plus
	/// mData on confirmed deletion. It may be null.
	/// </summary>
	public TypeEventHandler eventHandler;

	private MailModel mModel;

	private UILabel mLblFrom;
	private UILabel mLblFromText;
	private UILabel mLblTheme;
	private UILabel mLblThemeText;
	private UILabel mLblDesc;
    private UILabel mLblTime;
	private UIButton mBtnClose;
    /// <summary>
    /// Values parsed from the mail content, in order. Their positions become the {0}, {1}, ...
    /// arguments of the letter template, so the order in which entries are added decides which
    /// placeholder each one fills.
    /// </summary>
    private List<string> allValue;
	private UIButton mBtnReply;
	private UIButton mBtnDelete;
	/// <summary>
	/// Set only while parsing a content entry with key "21": fuChouId takes the id from the entry
	/// and isFriend takes the mail's is_friend flag. Both stay 0 otherwise.
	/// </summary>
	private int fuChouId;
	private int isFriend;
	private UILabel mLblTitle;

	protected override void Start(){
		mModel = ModelManager.GetModel<MailModel>();
        // A "GetFuJian" notification from the mail model closes this popup, and Close removes this
        // observer again.
        mModel.AddObserver("GetFuJian", new NotificationObserver(GetRewardCallBack));
        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLblFrom= UnityHelper.GetLabel(transform, "from");
		mLblFrom.text = XmlModel.GetLanguage("mail_propleBg");
		mLblTheme = UnityHelper.GetLabel(transform, "theme");
		mLblTheme.text = XmlModel.GetLanguage("mail_titleBg");
		mLblFromText = UnityHelper.GetLabel(transform, "fromText");
		mLblThemeText = UnityHelper.GetLabel(transform, "themeText");
		mLblDesc = UnityHelper.GetLabel(transform, "Desc/Label");
		mLblTime = UnityHelper.GetLabel(transform, "time");
		mBtnClose = UnityHelper.GetButton(transform, "close");
		EventDelegate.Add(mBtnClose.onClick, Close);
		mBtnReply = UnityHelper.GetButton(transform, "reply");
        UnityHelper.GetLabel(mBtnReply.gameObject, "Label").text = XmlModel.GetLanguage("mail_recall");
		EventDelegate.Add(mBtnReply.onClick, RecallFriend);
		mBtnDelete = UnityHelper.GetButton(transform, "Delete");
        UnityHelper.GetLabel(mBtnDelete.gameObject, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
        EventDelegate.Add(mBtnDelete.onClick, OnClickDelete);
        allValue = new List<string>();
        // A click on the popup's own root object also closes it.
        UIEventListener.Get(gameObject).onClick = (go) =>{
            Close();
        };
		base.Start();
	}

	public static void Show(EmailData data,TypeEventHandler handler, Transform parent){
	    GameObject prefab = AssetManager.LoadAtModule("MailFriendDetailPopup","Mail");
	    GameObject mPanel = GameObject.Instantiate(prefab) as GameObject;
	    MailFriendDetailPopup mMailDetailPopup= mPanel.GetComponent<MailFriendDetailPopup>();
		PopupManager.AddPopup(mPanel,true, false, parent);
	    // mData and eventHandler are assigned before InvalidNow because CommitData reads mData and
	    // skips everything while it is null.
	    mMailDetailPopup.mData = data;
	    mMailDetailPopup.eventHandler = handler;
        mMailDetailPopup.InvalidNow();
	}

	protected override void CommitData(){
		if(mData != null){
		    mLblFromText.text = mData.emailValue.from_user;
            // The reply (recall) button is only offered for mails whose type is 1.
            mBtnReply.gameObject.SetActive(mData.emailValue.type == 1);
		    setDesc(mData);
		}
	}
    private void Close(){
        AudioManager.PlayCloseSound();
        if(mModel != null)
        {
            mModel.RemoveObserver("GetFuJian", new NotificationObserver(GetRewardCallBack));
        }
        PopupManager.RemovePopup(this.gameObject, true);
    }
    private void GetReward(){
        AudioManager.PlayButtonSound();
        mModel.ResquetHasReward(mData.emailValue.id, mData.emailValue.type, 0);
    }
    private void GetAllReward(){
        AudioManager.PlayButtonSound();
        mModel.ResquetHasReward(0, mData.emailValue.type, 1);
    }

    /// <summary>
    /// Tells the caller with an empty type and no data, then closes the popup.
    /// </summary>
    private void RecallFriend(){
        AudioManager.PlayButtonSound();
        if(eventHandler != null){
            eventHandler(string.Empty,null);
        }
        Close();
    }
    private void OnClickDelete(){
        AudioManager.PlayButtonSound();
        // Asks for confirmation first. Only choice 1 fires "DeleteMail" and closes; any other
        // choice leaves the popup open.
        Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"), XmlModel.GetLanguage("com_tips"), 2, null, (select) => {
            if(select == 1) {
                if(eventHandler != null) {
                    eventHandler("DeleteMail",mData);
                }
                Close();
            }
        });
    }

    private void RevengeEnemy()
    {
        AudioManager.PlayButtonSound();
        BattleModel bModel = ModelManager.GetModel<BattleModel>();
        bModel.RequestBattleFight("placebattle", new object[] {
            fuChouId,
            GlobalModel.GetUser().id,
            0,
            1,
            isFriend
        });
    }

    private void GetRewardCallBack(object data){
        Close();
    }
	/// <summary>
	/// Fills the title, time and body. With tid 0 the mail's own title and content are used.
	/// Otherwise the XmlLetter with that tid supplies the title and a template whose placeholders
	/// are filled from the parsed content.
	/// </summary>
	private void setDesc(EmailData emailValue){
		if (emailValue != null){
            // allValue and the body are cleared first so that a second commit does not append to
            // the previous mail's values.
            allValue.Clear();
            mLblDesc.text = string.Empty;
			// Stores the mail's fight key on the shared mail model.
			mModel.battleKey = emailValue.emailValue.fight_key;
            mLblTitle.text = XmlModel.GetLanguage("mail_friend");
			// The XmlLetterDay row is looked up by the day of the month of the server time. If
			// there is no row, the time label keeps its previous text.
			XmlLetterDay xmlLetterDay = XmlModel.Get<XmlLetterDay>(TimeHelper.GetServerTime(emailValue.emailValue.time).Day);
			if(xmlLetterDay != null){
			    // Example: a server time of 9:05 gives the month text, the day row's name, then "9
			    // : 05". Minutes below 10 get a leading zero; hours do not.
			    mLblTime.text = XmlModel.GetLanguage("mail_day"+TimeHelper.GetServerTime(emailValue.emailValue.time).Month)+" "+xmlLetterDay.name +" "
			        + TimeHelper.GetServerTime(emailValue.emailValue.time).Hour.ToString()
			            + " : " + (TimeHelper.GetServerTime(emailValue.emailValue.time).Minute >= 10 ? TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString() : "0" + TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString()); 
			}
            if (emailValue.emailValue.tid == 0){
                mLblThemeText.text = emailValue.emailValue.title;
                // The content holds literal backslash-n pairs, which are turned into real line
                // breaks.
                mLblDesc.text = emailValue.emailValue.content.Replace("\\n", "\n");
            }
            else{
                XmlLetter xml = XmlModel.Get<XmlLetter>(emailValue.emailValue.tid);
                mLblThemeText.text = xml.title;
                if(emailValue.emailValue.content != string.Empty){
                    // Content is a list of '|'-separated entries. Each is either a bare
                    // XmlLetterDefinition id or "key:value"; for example, "1:3,100,2|3:12" yields
                    // an item text and then a building name.
                    string[] contents = emailValue.emailValue.content.Split('|');
                    foreach (string s in contents){
                        string[] values = s.Split(':');
                        // An entry without ':' is looked up as an XmlLetterDefinition id and its
                        // text is added.
                        if (values.Length == 1){
                            XmlLetterDefinition xmlDefinition = XmlModel.Get<XmlLetterDefinition>(int.Parse(values[0]));
                            allValue.Add(xmlDefinition.content);
                            continue;
                        }
                        switch (values[0]) {
                            case "1":
                                // Key 1 lists items as '_'-separated "a,b,count" triples. A value
                                // of "0" or an empty value adds an empty string, so later
                                // placeholder positions stay aligned.
                                if(values[1] != "0" && values[1] != string.Empty){
                                    String[] items = new String[10];
                                    items = values[1].Split('_');
                                    // With several items, all of them become one allValue entry
                                    // made of "name x count" lines, and items without an XmlEquip
                                    // row are left out. When the first field is "7" the second
                                    // field is the item id; otherwise the first field is.
                                    if (items.Length > 1){
                                        string value2 = string.Empty;
                                        for (int j = 0; j < items.Length; j++)
                                        {
                                            string[] equipValue = items[j].Split(',');
                                            var equipItem = XmlModel.Get<XmlEquip>(equipValue[0] == "7" ? int.Parse(equipValue[1]) : int.Parse(equipValue[0]));
                                            if(equipItem!=null) { 
                                                value2 = value2 + equipItem.item_name + " x " + equipValue[2] + "\n";
                                            }
                                        }
                                        allValue.Add(value2);
                                    }
                                    else{
                                        // A single item such as "3,100,2" calls SetXmlDesc(3, 2),
                                        // while "7,55,1" uses 55 as the id.
                                        String[] items_2 = items[0].Split(',');
                                        SetXmlDesc(items_2[0] == "7" ? int.Parse(items_2[1]) : int.Parse(items_2[0]), int.Parse(items_2[2]));
                                    }
                                }else{
                                    allValue.Add(string.Empty);
                                }
                                break;
                            // Keys 2, 4 and 6 add the value unchanged, or as two entries when it
                            // has the form "a,b".
                            case "2":
                            case "4":
                            case "6":
                                String[] value = new string[2];
                                value = values[1].Split(',');
                                allValue.Add(value[0]);
                                if (value.Length == 2){
                                    allValue.Add(value[1]);
                                }
                                break;
                            case "3":
                                // Key 3 adds a building name. If there is no XmlBuild row, nothing
                                // is added, which shifts every later placeholder.
                                var xmlbuild = XmlModel.Get<XmlBuild>(int.Parse(values[1]));
                                if (xmlbuild != null){
                                    allValue.Add(xmlbuild.name);
                                }
                                break;
                            case "18":
                                // Key 18 picks a localized title using the value minus one; for
                                // example, "18:3" uses the key suffix 2.
                                allValue.Add(XmlModel.GetLanguage("family_tianxiaVSTitle" + (int.Parse(values[1]) - 1)));
                                break;
                            case "19":
                                var xmlAward = XmlModel.Get<XmlFamilyBossAward>(int.Parse(values[1]));
                                allValue.Add(xmlAward.award_grade);
                                break;
                            case "20":
                                // Key 20 appends the parsed number to the localized key name.
                                allValue.Add(XmlModel.GetLanguage("mail_level"+int.Parse(values[1])));
                                break;

                            case "21":
                                // Key 21 stores an id and the friend flag but adds nothing to
                                // allValue.
                                fuChouId = int.Parse(values[1]);
                                isFriend = emailValue.emailValue.is_friend;
                                break;

                            default:
                                // Any other key adds its value text unchanged.
                                allValue.Add(values[1]);
                                break;
                        }
                    }
                    // receive content value 
                    string[] newStr = new string[allValue.Count];
                    // allValue is copied into an array so it can be passed to string.Format as the
                    // argument list.
                    for (int i = 0; i < allValue.Count; i++)
                    {
                        newStr[i] = allValue[i];
                    }
                    // If the letter's max is larger than the number of values collected, the body
                    // shows the localized arena_miss text and string.Format is not called.
                    if(xml.max > newStr.Length) {
                        mLblDesc.text = XmlModel.GetLanguage("arena_miss");
                    }
                    else {
                        string finalStr = string.Format(xml.content, newStr).Replace("\\n","\n");
                        // Only letters with hasReward 0 list the attachments after the text, one
                        // "\nname x num" line each. A bid of 7 means the attachment's id field is
                        // the item id.
                        if(xml.hasReward == 0) {
                            if (emailValue.emailValue.file_content != null){
                                for (int i = 0; i < emailValue.emailValue.file_content.Length; i++) {
                                    finalStr += SetAwardText(emailValue.emailValue.file_content[i].bid == 7 ? emailValue.emailValue.file_content[i].id : emailValue.emailValue.file_content[i].bid, emailValue.emailValue.file_content[i].num);
                                }
                            }
                        }
                        mLblDesc.text = finalStr;
                    }
                }
                else{
                    // With empty content, a letter with a non-zero max shows arena_miss; otherwise
                    // the template text is shown as it is.
                    if (xml.max != 0)
                        mLblDesc.text = XmlModel.GetLanguage("arena_miss");
                    else
                        mLblDesc.text = xml.content.Replace("\\n","\n");
                }
			}
		}
	}
    
    /// <summary>
    /// Adds "name x num" for a single item. Ids of 0 or below add nothing.
    /// </summary>
    private void SetXmlDesc(int id, int num){
        if(id > 0){
            var item = XmlModel.Get<XmlEquip>(id);
            var value2 = item.item_name +" x "+ num;
            allValue.Add(value2);
        }
    }

    /// <summary>
    /// Returns the attachment line with a leading line break, or an empty string for ids of 0 or
    /// below, so the caller can append the result without a check.
    /// </summary>
    private string SetAwardText(int id, int num){
        string str = string.Empty;
        if(id > 0){
            var item = XmlModel.Get<XmlEquip>(id);
            str = "\n"+ item.item_name +" x "+ num;
        }
        return str;
    }
}
