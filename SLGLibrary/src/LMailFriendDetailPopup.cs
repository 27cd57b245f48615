/*
 * Shows one mail in a popup. Start finds the labels, buttons and the attachment list under this
 * transform, fills the fixed captions from the language table and wires the buttons. CommitData
 * then reads the mail in mMain.mData and hands it to setDesc, which writes the time, theme and
 * body and then shows either the attachment list or the empty label. Claiming an attachment goes
 * through MailModel, whose "GetFuJian" notification closes the popup. CommitData writes to labels
 * found in Start, so Start has to run first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
	class LMailFriendDetailPopup : LSharpBehaviour
	{
		/// <summary>
		/// Owner passed in through InitLSharp. Its mData holds the shown mail and its eventHandler
		/// is called by the reply button.
		/// </summary>
		private MailFriendDetailPopup mMain;
		private MailModel mModel;

		private UILabel mLblFrom;
		private UILabel mLblFromText;
		private UILabel mLblTheme;
		private UILabel mLblThemeText;

		private UILabel mLblDesc;
		private UILabel mLblReward;
		private UILabel mLblTime;

		private UIListContent mItemContent;
		private GameObject fujian;

		private UIButton mBtnClose;
		/// <summary>
		/// Shown instead of the attachment block. CommitData picks its text from the mail's file
		/// flags, but only setDesc makes it visible.
		/// </summary>
		private UILabel mLblNull;

		/// <summary>
		/// Ordered values for the template placeholders {0}, {1}, and so on. setDesc clears it and
		/// rebuilds it on each call.
		/// </summary>
		private List<string> allValue;

		private UIButton mBtnGet;
		private UIButton mBtnReply;
		private UIButton mBtnRevenge;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			mMain = data as MailFriendDetailPopup;
		}

		protected override void Start ()
		{
			this.mModel = ModelManager.GetModel<MailModel> ();
			// Close removes this observer before the popup goes, so the model does not keep
			// calling into a removed popup.
			this.mModel.AddObserver ("GetFuJian", GetRewardCallBack);

			this.mLblFrom = UnityHelper.GetLabel (transform, "from");
			this.mLblFrom.text = XmlModel.GetLanguage ("mail_propleBg");

			this.mLblTheme = UnityHelper.GetLabel (transform, "theme");
			this.mLblTheme.text = XmlModel.GetLanguage ("mail_titleBg");

			this.mLblFromText = UnityHelper.GetLabel (transform, "fromText");
			this.mLblThemeText = UnityHelper.GetLabel (transform, "themeText");

			this.mLblReward = UnityHelper.GetLabel (transform, "fujian/reward");
			this.mLblReward.text = XmlModel.GetLanguage ("activity_reward");

			this.mLblDesc = UnityHelper.GetLabel (transform, "Desc/Label");
			this.mLblTime = UnityHelper.GetLabel (transform, "time");

			this.mLblNull = UnityHelper.GetLabel (transform, "null");

			this.fujian = UnityHelper.GetObject (transform, "fujian");
			this.mItemContent = UnityHelper.Get<UIListContent> (transform, "fujian/ScrollView/ListContent");
			this.mItemContent.ItemRenderer = AssetManager.LoadAtModule ("MailItemRender", "Mail");

			this.mBtnClose = UnityHelper.GetButton (transform, "close");
			EventDelegate.Add (this.mBtnClose.onClick, this.Close);

			this.mBtnGet = UnityHelper.GetButton (transform, "fujian/get");
			UnityHelper.GetLabel (this.mBtnGet.gameObject, "Label").text = XmlModel.GetLanguage ("mail_ling");
			EventDelegate.Add (this.mBtnGet.onClick, GetReward);

			this.mBtnReply = UnityHelper.GetButton (transform, "reply");
			UnityHelper.GetLabel (this.mBtnReply.gameObject, "Label").text = XmlModel.GetLanguage ("mail_recall");
			EventDelegate.Add (mBtnReply.onClick, RecallFriend);

			this.mBtnRevenge = UnityHelper.GetButton (transform, "revenge");
			UnityHelper.GetLabel (this.mBtnRevenge.gameObject, "Label").text = XmlModel.GetLanguage ("mail_revenge");
			EventDelegate.Add (mBtnRevenge.onClick, RevengeEnemy);

			UIEventListener.Get (this.gameObject).onClick = delegate (GameObject go) {
				this.Close ();
			};

			allValue  = new List<string> ();
		}

		public void CommitData ()
		{
			if (this.mMain.mData != null) {
				this.mLblFromText.text = this.mMain.mData.emailValue.from_user;
				// Reply is shown only for type 1 mails, and revenge only for the two template ids
				// listed.
				this.mBtnReply.gameObject.SetActive (this.mMain.mData.emailValue.type == 1);
				this.mBtnRevenge.gameObject.SetActive (this.mMain.mData.emailValue.tid == 36000016 || this.mMain.mData.emailValue.tid == 36000017);
				this.mLblNull.gameObject.SetActive(false);
				// The 20_14 text is used when have_file and get_file are both 1; otherwise
				// mail_hasnull is used.
				if(this.mMain.mData.emailValue.have_file == 1 && this.mMain.mData.emailValue.get_file == 1)
				{
					this.mLblNull.text = XmlModel.GetLanguage ("20_14");
				}else{
					this.mLblNull.text = XmlModel.GetLanguage ("mail_hasnull");	
				}
				this.setDesc (this.mMain.mData);
			}
		}

		void Close ()
		{
			AudioManager.PlayCloseSound ();

			// The null check covers Close being reached before Start assigned the model.
			if (this.mModel != null) {
				this.mModel.RemoveObserver ("GetFuJian", GetRewardCallBack);
			}

			PopupManager.RemovePopup (gameObject, true);
		}

		void GetReward ()
		{
			AudioManager.PlayButtonSound ();
			// The popup stays open after the request; GetRewardCallBack closes it when the model
			// notifies "GetFuJian" observers.
			this.mModel.ResquetHasReward (this.mMain.mData.emailValue.id, this.mMain.mData.emailValue.type);
		}

		void GetRewardCallBack (object data)
		{
			Close ();
		}

		void RecallFriend ()
		{
			AudioManager.PlayButtonSound ();

			// Calls the owner's handler with an empty type and null data, then closes the popup
			// even when no handler is set.
			if (this.mMain.eventHandler != null)
				this.mMain.eventHandler (string.Empty, null);

			this.Close ();
		}

		void RevengeEnemy()
		{
			AudioManager.PlayButtonSound();
			// The popup stays open while the fight request is sent with the current user id and
			// the mail's to_id.
			ModelManager.GetModel<BattleModel>().RequestBattleFight("placebattle",new object[]{GlobalModel.GetUser().id,mMain.mData.emailValue.to_id,0,1},true,true,true);
		}

		/// <summary>
		/// For template mails (tid not 0), the content is split on '|'. A piece with no ':' is an
		/// XmlLetterDefinition id. Otherwise the code before ':' decides how the text after it
		/// becomes one or two entries of allValue. The entries fill letter.content through
		/// string.Format only when their count equals letter.max.
		/// </summary>
		void setDesc (EmailData emailValue)
		{
			if (emailValue != null) {
				allValue.Clear ();
				this.mLblDesc.text = "";

				// Overwrites the fight key of any mail shown before.
				this.mModel.battleKey = emailValue.emailValue.fight_key;

				string language_day = "XmlLetterDay";
				// The day of the month picks the XmlLetterDay row. For a time on the 5th of March
				// at 14:07, this writes mail_day3's text, row 5's name and then "14 : 07". With no
				// row, the label keeps its old text.
				XmlLetterDay xmlLetter = XmlModel.Get (language_day, TimeHelper.GetServerTime (emailValue.emailValue.time).Day) as XmlLetterDay;
				if(xmlLetter != null)
				{
					this.mLblTime.text = XmlModel.GetLanguage("mail_day" + TimeHelper.GetServerTime(emailValue.emailValue.time).Month) + " ";
					this.mLblTime.text = this.mLblTime.text + xmlLetter.name +" ";
					this.mLblTime.text = this.mLblTime.text + TimeHelper.GetServerTime(emailValue.emailValue.time).Hour.ToString () + " : ";
					// Minutes under 10 get a leading zero (7 becomes "07"), while hours are not
					// padded.
					this.mLblTime.text = this.mLblTime.text + ((TimeHelper.GetServerTime(emailValue.emailValue.time).Minute >= 10) ? TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString() : "0" + TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString());
				}

				if (emailValue.emailValue.tid == 0) { //玩家自定义邮件
					this.mLblThemeText.text = emailValue.emailValue.title;
					this.mLblDesc.text =  emailValue.emailValue.content.Replace("\\n","\n");
				} else {
					XmlLetter letter = XmlModel.Get ("XmlLetter", emailValue.emailValue.tid) as XmlLetter;
					this.mLblThemeText.text = letter.title;

					// Example: the content "3:5|2:100,200" adds the name of building 5, then "100"
					// and "200", which fill {0}, {1} and {2}.
					if (emailValue.emailValue.content != "") {
						foreach (string t in emailValue.emailValue.content.Split('|')) {
							string[] str = t.Split (':');
							if (str.Length == 1) {
								XmlLetterDefinition xmlTemp = XmlModel.Get ("XmlLetterDefinition", int.Parse (str [0])) as XmlLetterDefinition;
								this.allValue.Add (xmlTemp.content);
							} else {
								switch (str [0]) {
								case "1":
									// Award entries are separated by '_' and each has the form
									// "a,b,c". If a is 7, then b is the item id; otherwise a is
									// the id, and c is the count. For "2,0,4_7,9,1" the items are
									// 2 x 4 and 9 x 1, joined into one value of lines. A single
									// entry goes through SetXmlDesc. "0" or empty still adds an
									// empty value so that the later placeholders keep their
									// positions.
									if (str [1] != "0" && str [1] != "") {
										string[] awardList = new string[10];
										awardList = str [1].Split ('_');
										if (awardList.Length > 1) {
											string s = "";
											for (int j = 0; j < awardList.Length; j++) {
												string[] awardOne = awardList [j].Split (',');
												XmlEquip xml = XmlModel.Get ("XmlEquip", awardOne [0] == "7" ? int.Parse (awardOne [1]) : int.Parse (awardOne [0])) as XmlEquip;
												if (xml != null) {
													s = s + xml.item_name + " x ";
													s = s + awardOne [2] + "\n";
												}
											}
											this.allValue.Add (s);
										} else {
											string[] awardOne = awardList [0].Split (',');
											SetXmlDesc (awardOne [0] == "7" ? int.Parse (awardOne [1]) : int.Parse (awardOne [0]), int.Parse (awardOne [2]));
										}
									} else
										this.allValue.Add ("");
									break;

								// A comma pair adds two values and a lone value adds one, so one
								// piece can fill one or two placeholders.
								case "2":
								case "4":
								case "6":
									string[] s3 = new string[2];
									s3 = str [1].Split (',');
									this.allValue.Add (s3 [0]);
									if (s3.Length == 2) {
										this.allValue.Add (s3 [1]);
									}
									break;

								case "3":
									XmlBuild build = XmlModel.Get ("XmlBuild", int.Parse (str [1])) as XmlBuild;
									if (build != null) {
										this.allValue.Add (build.name);
									}
									break;
								// The key index is one less than the number sent, so "18:3" reads
								// family_tianxiaVSTitle2.
								case "18":
									this.allValue.Add (XmlModel.GetLanguage ("family_tianxiaVSTitle" + (int.Parse (str [1]) - 1)));
									break;
								case "19":
									XmlFamilyBossAward xmlFamilyBossAward = XmlModel.Get ("XmlFamilyBossAward", int.Parse (str [1])) as XmlFamilyBossAward;
									this.allValue.Add (xmlFamilyBossAward.award_grade);
									break;
								case "20":
									this.allValue.Add (XmlModel.GetLanguage ("mail_level" + int.Parse (str [1])));
									break;
								default:
									this.allValue.Add (str [1]);
									break;
								}
							}
						} 
						string[] listDesc = new string[this.allValue.Count];
						for (int i = 0; i < this.allValue.Count; i++) {
							listDesc [i] = this.allValue [i];
						}

						// A count mismatch shows the arena_miss text instead of a partly filled
						// template.
						if (letter.max != listDesc.Length) {
							this.mLblDesc.text = XmlModel.GetLanguage ("arena_miss");
						} else {
							string desc = string.Format (letter.content, listDesc).Replace ("\\n","\n");
							// With hasReward 0, each attachment is appended as its own "name x
							// num" line, using the same rule: bid 7 means that the id field names
							// the item.
							if (letter.hasReward == 0) {
								if (emailValue.emailValue.file_content != null) {
									for (int i = 0; i < emailValue.emailValue.file_content.Length; i++) {
										desc = desc + SetAwardText (emailValue.emailValue.file_content [i].bid == 7 ? emailValue.emailValue.file_content [i].id : emailValue.emailValue.file_content [i].bid, emailValue.emailValue.file_content [i].num);
									}
								}
							}
							this.mLblDesc.text = desc;
						}
					} else if(letter.max != 0) {
						this.mLblDesc.text = XmlModel.GetLanguage("arena_miss");
					}else{
						this.mLblDesc.text = letter.content.Replace ("\\n","\n");
					}
				}

				// A null attachment array hides the block, reveals the label prepared in
				// CommitData and ends the method.
				if (emailValue.emailValue.file_content == null) {
					this.fujian.gameObject.SetActive (false);
					this.mLblNull.gameObject.SetActive(true);
					return;
				}
					
				this.fujian.gameObject.SetActive (true);
				this.mLblNull.gameObject.SetActive(false);
				if(emailValue.emailValue.file_content.Length > 0)
				{
					ListCollection list = new ListCollection ();
					for (int i = 0; i < emailValue.emailValue.file_content.Length; i++) {
						list.Add (emailValue.emailValue.file_content [i]);
					}

					this.mItemContent.DataProvider = list;
				}
			}
		}

		/// <summary>
		/// Adds one "name x num" value, so id 12 with num 3 gives "&lt;item_name&gt; x 3". Ids of 0
		/// or less add nothing.
		/// </summary>
		void SetXmlDesc (int id, int num)
		{
			if (id > 0) {
				XmlEquip xmlEquip = XmlModel.Get ("XmlEquip", id) as XmlEquip;
				string s = xmlEquip.item_name + " x ";
				s += num;
				this.allValue.Add (s);
			}
		}

		/// <summary>
		/// Returns text for the body instead of adding to allValue: a line break, the name and " x
		/// num", or "" for a non-positive id.
		/// </summary>
		string SetAwardText (int id, int num)
		{
			string s = "";
			if (id > 0) {
				XmlEquip xmlEquip = XmlModel.Get ("XmlEquip", id) as XmlEquip;
				s += "\n" + xmlEquip.item_name;
				s += " x " + num;
			}
			return s;
		}
	}
}
