/*
 * Shows a short mail: a title and description from the letter template for the mail's tid and, for
 * some letter types, a grid of resource amounts. setDesc runs once in Start and reads the mData
 * that Show assigned right after instantiation; otherwise Show reuses a single instance. The
 * letter type decides which player's nickname and which coordinates go into the text, and whether
 * the resource grid is visible. Deleting is confirmed first and then reported to the handler as
 * "DeleteMail".
 */
using System;
using UnityEngine;

public class MailShortDetailPopup : Popup {
	public EmailData mData;
	public TypeEventHandler eventHandler;
	private static MailShortDetailPopup mInstance;

	private GameObject mGridResource;
	private UILabel mLblTitle;
	private GameObject mResourceMail;
    private UILabel[] mLblResources;
    private UILabel mLblResouceDesc;
	private UIButton mBtnDelete;

	protected override void Start() {
		mGridResource = UnityHelper.GetObject(transform, "ResourceMail/Grid");
		mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");

		mResourceMail = UnityHelper.GetObject(transform, "ResourceMail");
		// Resource labels come in hierarchy order; setDesc indexes them from 0 to 4 by resource
		// bid.
		mLblResources = UnityHelper.GetObject(mResourceMail, "Grid").GetComponentsInChildren<UILabel>();
		mLblResouceDesc = UnityHelper.GetLabel(mResourceMail, "Label");
		mBtnDelete = UnityHelper.GetButton(transform, "Delete");
		UnityHelper.GetLabel(mBtnDelete, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
		EventDelegate.Add (UnityHelper.GetButton(transform,"Title/Close").onClick, Close);
		EventDelegate.Add (mBtnDelete.onClick, OnClickDelete);
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
			Close();
		};
		setDesc (mData);
		base.Start();
	}

	private void setDesc(EmailData emailValue){
        // Only tids above 36010000 get text; otherwise the labels keep their prefab content.
        if (emailValue != null && mData.emailValue.tid > 36010000)
        {
            XmlBigMapLetter letterXml = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
            // Empty default so the branches below can read its fields when the mail has no
            // battle_content.
            MapEmailValue mapXml = new MapEmailValue();
            if (mData.emailValue.battle_content != null)
            {
                mapXml = mData.emailValue.battle_content;
            }
			
            mLblResouceDesc.text = letterXml.content;
            if (letterXml.letter_type == 1014 || letterXml.letter_type == 1008)
            {
				mGridResource.SetActive(true);
                if (mapXml.resinfo != string.Empty)
                {
					// resinfo is a |-separated list of bid:id:num triples. For example,
					// "2:0:500|28:0:0" sets label 0 to a green formatted 500 and label 2 to a
					// white 0.
					string[] resource = mapXml.resinfo.Split('|');
                    foreach (string rs in resource)
                    {
                        string[] v = rs.Split(':');
						CommonRewardValue cv = new CommonRewardValue ();
                        cv.bid = int.Parse(v[0]);
						cv.id = int.Parse(v[1]);
						cv.num = int.Parse(v[2]);
                        // bid 2 maps to label 0, and bids 27 to 30 map to labels 1 to 4; other
                        // bids are ignored. Amounts of zero or less show as a white 0, all others
                        // in green.
                        if (cv.bid == 2)
                        {
							mLblResources[0].text = cv.num <= 0 ? "[ffffff]"+"0" :"[00ff00]"+ StringHelper.FormatNumber(cv.num);
						}
						else if(cv.bid > 26 && cv.bid < 31){
							mLblResources[int.Parse(v[0]) - 26].text = cv.num <= 0 ? "[ffffff]"+"0": "[00ff00]"+ StringHelper.FormatNumber(cv.num);
						}
                    }

                }
                // These three letter ids name the defender and append its coordinates; 36010011
                // names the attacker instead.
                if (letterXml.id == 36010010 || letterXml.id == 36010020 || letterXml.id == 36010021)
                {
                    if (mapXml.dkinfo != null)
                    {
                        mLblResouceDesc.text = string.Format(letterXml.content, "[" + mapXml.dkinfo[0].userinfo.nickname + "]");
                        mLblResouceDesc.text += (this.GetPosition(mapXml.dkinfo[0].userinfo.x, mapXml.dkinfo[0].userinfo.y));
                    }
                }
                else if (letterXml.id == 36010011)
                {
                    if (mapXml.akinfo != null)
                    {
                        mLblResouceDesc.text = string.Format(letterXml.content, "[" + mapXml.akinfo[0].userinfo.nickname + "]");
                        mLblResouceDesc.text += (this.GetPosition(mapXml.akinfo[0].userinfo.x, mapXml.akinfo[0].userinfo.y));
                    }
                }
            }
            else if ((letterXml.letter_type == 1009 || letterXml.letter_type == 1011) && mapXml.akinfo != null)
            {
                mLblResouceDesc.text = string.Format(letterXml.content, "[" + mapXml.akinfo[0].userinfo.nickname + "]");
            }
            else if (letterXml.letter_type == 1016)
            {
                // Type 1016 leaves the placeholder empty and appends the battle's own map
                // coordinates rather than a player's.
                mLblResouceDesc.text = string.Format(letterXml.content, string.Empty)
                    + GetPosition(mapXml.x, mapXml.y);
            }
            else
            {
                mLblResouceDesc.text = string.Format(letterXml.content, string.Empty);
            }
            // The grid is turned on only in the 1014/1008 branch. The types listed here hide it,
            // and any other type leaves its state untouched.
            if(letterXml.letter_type == 1002 || letterXml.letter_type == 1005 || letterXml.letter_type == 1006
               || letterXml.letter_type == 1009 || letterXml.letter_type == 1010 || letterXml.letter_type == 1011
               || letterXml.letter_type == 1012 || letterXml.letter_type == 1013 || letterXml.letter_type == 1016)
            {
                mGridResource.SetActive(false);
            }
            // The title uses the attacker's nickname when attack_info is 1, otherwise the
            // defender's when defen_info is 1, otherwise the raw template title.
            if (letterXml.attack_info == 1 && mapXml.akinfo != null && mapXml.akinfo[0].userinfo != null)
            {
                mLblTitle.text = string.Format(letterXml.title, mapXml.akinfo[0].userinfo.nickname);
            }
            else if (letterXml.defen_info == 1 && mapXml.dkinfo!= null && mapXml.dkinfo[0].userinfo != null)
            {
                mLblTitle.text = string.Format(letterXml.title, mapXml.dkinfo[0].userinfo.nickname);
            }
            else
            {
                mLblTitle.text = letterXml.title;
            }
        }

    }


	void OnClickDelete() {
		AudioManager.PlayButtonSound();
        Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"),XmlModel.GetLanguage("com_tips") , 2, null, (select) => {
			if (select == 1) {
				if (eventHandler != null) {
					eventHandler("DeleteMail", mData);
				}
				Close();
			}
		});
	}

	void Close() {
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject);
	}

	/// <summary>
	/// Reuses the live instance if there is one, replacing only its mail and handler; this popup is
	/// always added without a parent.
	/// </summary>
	static public void Show(EmailData data,TypeEventHandler handler) {
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule ("MailShortDetailPopup","Mail");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(go,true,false,null);
			mInstance = go.GetComponent<MailShortDetailPopup>();
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
		mInstance.eventHandler = handler;
	}

	private string GetPosition(int x, int y)
	{
		return " (X:" + x + " Y:" + y + ")";
	}
}
