/*
 * Renders one mail entry in two layouts: a System panel for type 0 and an Other panel for types 1
 * and 2. CommitData sets read and selected state, calls setDesc to fill the System labels, then
 * copies name, description and time into the Other labels. setDesc picks a text path from the
 * content and template id: family invite, big-map letter, free-form mail, the recharge template,
 * or templates whose placeholders come from '|'-separated content. Those placeholders are
 * collected in allValue for string.Format. SetAwardText and SetXmlDesc turn item ids into names,
 * and clicks and the Get button are raised to eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMailHeadItemRenderer : UIItemRenderer
{
	private UILabel mLblMailName;
	private UILabel mLblMailDesc;
	private UILabel mLblMailTime;
	
	private UILabel mLblMailName1;
	private UILabel mLblMailDesc1;
	private UILabel mLblMailTime1;
	private UILabel mLblReward;
	private UILabel mLblTest;
	
	private UISprite mSpIcon;
	private UISprite mSpIcon1;
	
	private UISprite mSpLight;
	private UISprite mSpLight1;
	
	private UIListContent mItemContent;
	private GameObject fujian;
	private UIButton mBtnGet;
	
	private List<string> allValue;
	
	private UILabel mLblDian;
	private UILabel mLblDian1;
	
	private GameObject mObSystem;
	private GameObject mObOther;
	
	private UILabel mLblNull;
	private int fuChouId;
	
	protected override void Start()
	{
		mSpIcon = UnityHelper.GetSprite(transform,"System/icon"); 
		mSpIcon1 = UnityHelper.GetSprite(transform,"Other/icon"); 
		
		mSpLight = UnityHelper.GetSprite(transform,"System/Highlight");
		mSpLight1 = UnityHelper.GetSprite(transform,"Other/Highlight");
		
		// A click anywhere on the row raises "ClickIconHead" with the current mData.
		UIEventListener.Get(gameObject).onClick = OnClickHead;
		
		mLblMailName = UnityHelper.GetLabel(transform,"System/name");
		mLblMailTime = UnityHelper.GetLabel(transform,"System/time");
		mLblMailDesc = UnityHelper.GetLabel(transform,"System/desc");
		
		mLblMailName1 = UnityHelper.GetLabel(transform,"Other/name");
		mLblMailTime1 = UnityHelper.GetLabel(transform,"Other/time");
		mLblMailDesc1 = UnityHelper.GetLabel(transform,"Other/desc");
		
		mLblReward = UnityHelper.GetLabel(transform,"System/fujian/reward");
		mLblReward.text = XmlModel.GetLanguage("activity_reward");
		mLblTest = UnityHelper.GetLabel(transform,"System/descCeShi");
		
		mLblDian = UnityHelper.GetLabel(transform,"System/dian");
		mLblDian1 = UnityHelper.GetLabel(transform,"Other/dian");
		
		
		// allValue is reused by every setDesc call and cleared at the start of each.
		allValue = new List<string>();
		
		fujian = UnityHelper.GetObject(transform,"System/fujian");
		mItemContent = UnityHelper.Get<UIListContent>(transform, "System/fujian/ScrollView/ListContent");
		// Attachment rows come from the "MailItemRender" prefab of the Mail module.
		mItemContent.ItemRenderer = AssetManager.LoadAtModule("MailItemRender","Mail");
		
		mBtnGet = UnityHelper.GetButton(transform,"System/Get");
		UnityHelper.GetLabel(mBtnGet.transform,"Label").text = XmlModel.GetLanguage("mail_ling");
		// The Get button only raises "GetFuJian" with mData; sending the request is left to the
		// listener.
		EventDelegate.Add(mBtnGet.onClick, GetAllFujian);
		
		mObSystem = UnityHelper.GetObject(transform,"System");
		mObOther = UnityHelper.GetObject(transform,"Other");
		mLblNull = UnityHelper.GetLabel(transform,"System/show");
		base.Start();
	}
	
	private void OnClickHead(GameObject go)
	{
		if(eventHandler!=null)
		{
			eventHandler("ClickIconHead",mData);
		}
	}
	
	void GetAllFujian()
	{
		if(eventHandler!=null)
		{
			eventHandler("GetFuJian",mData);
		}
	}
	
	void setDesc(EmailData emailValue)
	{
		if(emailValue!=null)
		{
			// Clearing first matters because rows are reused. Paths that set no description, such
			// as the recharge template without ':' in its content, then show empty text instead of
			// the previous mail's.
			allValue.Clear();
			mLblMailDesc.text =string.Empty;
			string[] desc = emailValue.emailValue.content.Split('|');
			// Invite mail built by MailModel.DoSendFamilyInvite: fields 1–3 (nickname, pname in
			// brackets, family name) fill the template, and the family id and trailing text are
			// not used. This path sets neither the time label nor the attachment panel, so both
			// keep what the reused row showed before.
			if(desc.Length == 6 && desc[0] == "36000075")
			{
				XmlLetter letter36000075 = XmlModel.Get<XmlLetter>(36000075);
				mLblMailName.text = letter36000075.title;
				mLblMailDesc.text = string.Format( letter36000075.content, desc[1], "["+desc[2]+"]", desc[3]);
			}
			else
			{
				// The time is shown as the month via language key "mail_day"+month, a day name
				// from XmlLetterDay keyed by day of month, then hour and minute, with the minute
				// padded to two digits. Example: 14:07 gives "14 : 07" at the end. With no day
				// entry the time label is left unchanged.
				XmlLetterDay xmltime = XmlModel.Get<XmlLetterDay>(TimeHelper.GetServerTime(emailValue.emailValue.time).Day);
				if(xmltime!=null)
				{
				mLblMailTime.text = XmlModel.GetLanguage("mail_day"+TimeHelper.GetServerTime(emailValue.emailValue.time).Month) + " " 
						+ xmltime.name + " " + TimeHelper.GetServerTime(emailValue.emailValue.time).Hour.ToString()
						+ " : " + (TimeHelper.GetServerTime(emailValue.emailValue.time).Minute>=10?
						TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString()
						:"0"+TimeHelper.GetServerTime(emailValue.emailValue.time).Minute.ToString());
				}
			// Template ids above 36010000 use XmlBigMapLetter and never show the attachment panel.
			if(emailValue.emailValue.tid > 36010000)
			{
				// An empty MapEmailValue is used when battle_content is null, so the field reads
				// below have an object to read.
				MapEmailValue mapValue = new MapEmailValue();
				if(emailValue.emailValue.battle_content!=null)
				{
					mapValue = emailValue.emailValue.battle_content;
				}
				XmlBigMapLetter bEmailXml = XmlModel.Get<XmlBigMapLetter>(emailValue.emailValue.tid);
				mLblMailName.text = bEmailXml.title;
				// letter_type and id choose whose nickname fills {0}: the first dkinfo entry or
				// the first akinfo entry. A matching case whose list is null sets no text, leaving
				// the description empty.
				if(bEmailXml.letter_type == 1001 || bEmailXml.letter_type == 1008)
				{
					if((bEmailXml.id == 36010001 || bEmailXml.id == 36010024 || bEmailXml.letter_type == 1008) && mapValue.dkinfo != null)
					{
						mLblMailDesc.text = string.Format(bEmailXml.content,"["+mapValue.dkinfo[0].userinfo.nickname+"]");
					}
					else if((bEmailXml.id == 36010002 || bEmailXml.id == 36010026) && mapValue.akinfo != null)
					{
						mLblMailDesc.text = string.Format(bEmailXml.content,"["+mapValue.akinfo[0].userinfo.nickname+"]");
					}
					else if(bEmailXml.id == 36010025)
					{
						if(mapValue.dkinfo != null)
						{
							mLblMailDesc.text = string.Format(bEmailXml.content,"["+mapValue.dkinfo[0].userinfo.nickname+"]");
						}
					}
				}//增加了大地图表白信件的处理方式
				else if ((bEmailXml.letter_type == 1009 || bEmailXml.letter_type == 1011) && mapValue.akinfo != null)
				{
					mLblMailDesc.text = string.Format(bEmailXml.content,"["+mapValue.akinfo[0].userinfo.nickname+"]");
				}
				else if(bEmailXml.letter_type == 1015 || bEmailXml.letter_type == 1016)
				{
					// 木桩名字
					string strMonsterName = string.Empty ;
					// Types "1", "2" and "3" select the table in which mapValue.id is looked up.
					// Any other type leaves the name empty, and {0} is filled with an empty
					// string.
					if(mapValue.type == "1")
					{
						XmlResources strXmlResources = XmlModel.Get<XmlResources>(mapValue.id);
						strMonsterName = strXmlResources.soldier;
					}
					else if(mapValue.type == "2")
					{
						XmlResourcesMonster strXmlResources = XmlModel.Get<XmlResourcesMonster>(mapValue.id);
						strMonsterName = strXmlResources.enemy_name;
					}
					else if(mapValue.type == "3")
					{
						XmlResourcesMonsterSpecial strXmlResources = XmlModel.Get<XmlResourcesMonsterSpecial>(mapValue.id);
						strMonsterName = strXmlResources.enemy_name;
					}
			
					if(strMonsterName != string.Empty)
					{
						mLblMailDesc.text = string.Format(bEmailXml.content, "[" + strMonsterName + "]");
					}
					else
					{
						mLblMailDesc.text =string.Format(bEmailXml.content, string.Empty);
					}
				}
				else
				{
					mLblMailDesc.text = string.Format(bEmailXml.content, string.Empty);
				}
				fujian.SetActive(false);
				mLblNull.gameObject.SetActive(true);
			}
			else
			{
				// tid 0 is free-form mail: title and content are shown as sent, with each literal
				// backslash-n turned into a line break.
				if(emailValue.emailValue.tid == 0)
				{
					mLblMailName.text = emailValue.emailValue.title;
					mLblMailDesc.text = emailValue.emailValue.content.Replace("\\n","\n");
				}
				else
				{
					XmlLetter letterXml = XmlModel.Get<XmlLetter>(emailValue.emailValue.tid);
					mLblMailName.text = letterXml.title;
					// For template 36000031 the content is split on ':', and its second part keys
					// an XmlRecharge row whose reward strings are expanded into one text for {0}.
					if(emailValue.emailValue.tid == 36000031)
					{
						string[] strYouhua = emailValue.emailValue.content.Split(':');
						if(strYouhua.Length>1)
						{
							XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(strYouhua[1]);
							if(xmlRecharge!=null)
							{
								string strDes = string.Empty;
								string[] strdess = xmlRecharge.mail_detail.Split(',');
								for(int i=0;i<strdess.Length;i++)
								{
									// Each entry has at least three '_' fields. The first field is
									// the id when it is 0 or 1, otherwise the second field is, and
									// the third is the count. Example: "3_500_2" gives id 500 and
									// count 2, while "0_500_2" gives id 0, which SetAwardText
									// turns into empty text.
									string[] strDess = strdess[i].Split('_');
									strDes +=SetAwardText(int.Parse(strDess[0])<=1?int.Parse(strDess[0]):int.Parse(strDess[1]),int.Parse(strDess[2]),false,false);
									// The bonus from mail_bouns is added once, after the first
									// entry, and only when that entry's first field is "1".
									if(i==0&&strDess[0]=="1")//加验证字段
									{
										string[] playerExtraAward = xmlRecharge.mail_bouns.Split('_');
										strDes += SetAwardText(int.Parse(playerExtraAward[0])<=1?int.Parse(playerExtraAward[0]):int.Parse(playerExtraAward[1]),int.Parse(playerExtraAward[2]),false,true);// 玩家兑换额外奖励
									}
								}
								
								if(xmlRecharge.guild_gift!=null && xmlRecharge.guild_gift!=string.Empty)
								{
									string[] strdess1 = xmlRecharge.guild_gift.Split('|');
									for(int i=0;i<strdess1.Length;i++)
									{
										string[] strDesss =strdess1[i].Split('_');
										// Guild gift entries use the same id rule but always a
										// count of 1.
										strDes +=SetAwardText(int.Parse(strDesss[0])<=1?int.Parse(strDesss[0]):int.Parse(strDesss[1]),1);
									}
								}	
								
								
								mLblMailDesc.text = string.Format(letterXml.content,strDes);
							}
							else
							{
								mLblMailDesc.text = string.Empty;
							}
						}
					}
					else if(emailValue.emailValue.content != string.Empty)
					{
						// Each '|' item is either a bare XmlLetterDefinition id, whose text
						// becomes the next placeholder, or a key:value pair handled by the switch.
						// Placeholders fill in the order they are added, so {0} is the first
						// value.
						string[] content = emailValue.emailValue.content.Split('|');
						foreach(string item in content)
						{
							string[] items = item.Split(':');
							if(items.Length==1)
							{
								XmlLetterDefinition defin = XmlModel.Get<XmlLetterDefinition>(int.Parse(items[0]));
								allValue.Add(defin.content);
							}
							else
							{								
								//动态的占位符
						        switch (items[0])
						        {				    
						        case "1":     //奖励内容
									// A value of "0" or empty still adds an empty placeholder, so
									// later values keep their index.
									if(items[1]!="0"&&items[1]!=string.Empty)
									{
										string[] items1 = new string[10];
										items1 = items[1].Split('_');
										// Several '_' entries are joined into one placeholder with
										// one "name x count" line each. A five-field entry takes
										// its id from field 3 when field 1 is "7", else from field
										// 1, and its count from field 4. Shorter entries use
										// fields 0, 1 and 2 the same way. An entry with no
										// XmlEquip row adds no line.
										if(items1.Length>1)
										{
											string strJiangli = string.Empty;
											for(int i=0;i<items1.Length;i++)
											{
												string[] strTexts = items1[i].Split(',');
												string strText = string.Empty;
												if(strTexts.Length==5)
												{
													XmlEquip equipJiangliXml1 = XmlModel.Get<XmlEquip>(strTexts[1]=="7"?int.Parse(strTexts[3]):int.Parse(strTexts[1]));
													if(equipJiangliXml1!=null)
													{
														strText +=  equipJiangliXml1.item_name + " x " + strTexts[4] + "\n";
													}
												}
												else
												{
													XmlEquip equipJiangliXml2 = XmlModel.Get<XmlEquip>(strTexts[0]=="7"?int.Parse(strTexts[1]):int.Parse(strTexts[0]));
													if(equipJiangliXml2!=null)
													{
														strText +=  equipJiangliXml2.item_name + " x " + strTexts[2] + "\n";
													}
												}
												strJiangli+=strText;
											}
											
											allValue.Add(strJiangli);
										}
										else
										{
											// A single entry goes through SetXmlDesc, which adds a
											// placeholder only for an id above 0.
											string[] strTexts = items1[0].Split(',');
											if(strTexts.Length==5)
											{
												SetXmlDesc(strTexts[1]=="7"?int.Parse(strTexts[3]):int.Parse(strTexts[1]),int.Parse(strTexts[4]));
											}
											else
											{
												SetXmlDesc(strTexts[0]=="7"?int.Parse(strTexts[1]):int.Parse(strTexts[0]),int.Parse(strTexts[2]));
											}
										}
									}
									else
									{
										allValue.Add(string.Empty);
									}
						            break;
						        case "2":     //技能名称
									// Keys 2, 4 and 6 each add one or two placeholders from a
									// comma-separated value; any third part is ignored.
									string[] jinengdesc = new string[2];
									jinengdesc = items[1].Split(',');
									allValue.Add(jinengdesc[0]);
									if(jinengdesc.Length==2)
									{
										allValue.Add(jinengdesc[1]);
									}
						            break;
						        case "4":     //技能名称
									string[] jinengdesc2 = new string[2];
									jinengdesc2 = items[1].Split(',');
									allValue.Add(jinengdesc2[0]);
									if(jinengdesc2.Length==2)
									{
										allValue.Add(jinengdesc2[1]);
									}
						            break;
						        case "6":     //技能名称
									string[] jinengdesc3 = new string[2];
									jinengdesc3 = items[1].Split(',');
									allValue.Add(jinengdesc3[0]);
									if(jinengdesc3.Length==2)
									{
										allValue.Add(jinengdesc3[1]);
									}
						            break;
						        case "3":      //建筑名称
									// An unknown building id adds no placeholder.
									XmlBuild buildInfo = XmlModel.Get<XmlBuild>(int.Parse(items[1]));
									if(buildInfo!=null)
									{
										allValue.Add(buildInfo.name);
									}

						            break;
						        case "18":      //天下会活动名称
									// The value is lowered by one for the language key. Example:
									// "18:3" reads "family_tianxiaVSTitle2".
									allValue.Add(XmlModel.GetLanguage("family_tianxiaVSTitle" + (int.Parse(items[1])-1)));
						            break;
						       	case "19":      //家族恶霸活动名称
									XmlFamilyBossAward familyBossAward = XmlModel.Get<XmlFamilyBossAward>(int.Parse(items[1]));
									allValue.Add(familyBossAward.award_grade);
						            break;
						        case "20":      //达到几级
									allValue.Add(XmlModel.GetLanguage("mail_level" + int.Parse(items[1])));
						            break;
						        case "21":      //副挑选内容处理
									// Key 21 only stores fuChouId and adds no placeholder.
									fuChouId = int.Parse(items[1]);
						            break;
					
						        default:
						            // Any other key adds its value text unchanged.
						            allValue.Add(items[1]);
						            break;
						        }
							}
						}
						
						string[] values = new string[allValue.Count];
						for(int i=0;i<allValue.Count;i++)
						{
							values[i]=allValue[i];
						}
						// letterXml.max is compared with the number of collected values.
						// string.Format runs only when at least max values are present; otherwise
						// the "arena_miss" text is shown.
						if(letterXml.max>values.Length)
						{
							mLblMailDesc.text = XmlModel.GetLanguage("arena_miss");
						}
						else
						{
							string strWrite = string.Format(letterXml.content,values).Replace("\\n","\n");
							
							// Attachment names are appended only when the template's hasReward is
							// 0. bid is used as the id when id is 1 or less. Example: id 1, bid
							// 500, num 2 appends the name of 500 with " x2".
							if (letterXml.hasReward == 0 && emailValue.emailValue.file_content !=null)
							{
								for(int i=0;i< emailValue.emailValue.file_content.Length;i++)
								{
									strWrite += SetAwardText(emailValue.emailValue.file_content[i].id<=1?emailValue.emailValue.file_content[i].bid:emailValue.emailValue.file_content[i].id
				                    	                ,emailValue.emailValue.file_content[i].num
								                    	);
								}
							}
							
							mLblMailDesc.text = strWrite;
						}
					}
					else if(letterXml.max != 0)
					{
						mLblMailDesc.text = XmlModel.GetLanguage("arena_miss");
					}
					else
					{
						mLblMailDesc.text = letterXml.content.Replace("\\n","\n");
					}
				}
				// A null file_content hides the attachment panel. An empty array shows the panel
				// with an empty DataProvider.
				if(emailValue.emailValue.file_content == null)
				{
					fujian.gameObject.SetActive(false);
					mLblNull.gameObject.SetActive(true);
				}
				else
				{
					fujian.gameObject.SetActive(true);
					mLblNull.gameObject.SetActive(false);
					if(emailValue.emailValue.file_content.Length>0)
					{
						// Each attachment is copied into a new ListCollection that feeds the
						// nested list.
						ListCollection data = new ListCollection();
			    		for(int i=0;i<emailValue.emailValue.file_content.Length;i++)
						{
							data.Add(emailValue.emailValue.file_content[i]);
						}
						
				    	mItemContent.DataProvider = data;
					}
					else
					{
						mItemContent.DataProvider = new ListCollection();
					}
					
				}
			}
			}
		}
	}
	
	/// <summary>
	/// Adds "name x num" from XmlEquip as one placeholder. Ids of 0 or less add nothing, so any
	/// later placeholders fill one index earlier.
	/// </summary>
	void SetXmlDesc(int id,int num)
	{
		if(id>0)
		{
			XmlEquip equipInfo = XmlModel.Get<XmlEquip>(id);
			string aValue = equipInfo.item_name + " x " + num;
			allValue.Add(aValue);	
		}
	}
	
	/// <summary>
	/// Turns an id and count into display text, choosing the lookup table by id range from the
	/// highest threshold down, so the first match wins. The ranges are above 42000000, above
	/// 41000000, above 40000000, above 37010000, and from 28000001; anything else above 0 uses
	/// XmlEquip. Example: 41500000 matches the second range. huanhang starts the text on a new line
	/// with " x " spacing; otherwise it starts with a space and uses " x". isExtra prefixes the
	/// mail_ewaizengsong language text, and ids of 0 or less return an empty string.
	/// </summary>
	string SetAwardText(int id,int num,bool huanhang = false,bool isExtra = false)
	{
		string awardStr = string.Empty;
		string itemName = string.Empty;
		if(id>0)
		{
			if(id > 42000000)
			{
				itemName = XmlModel.Get<XmlHeroPiece>(id).name;
			}
			else if(id > 41000000 )
			{
				itemName = XmlModel.Get<XmlBigBoxOpen>(id).box_name;
			}
			else if(id > 40000000 )
			{
				itemName = XmlModel.Get<XmlGuildBox>(id).box_name;
			}
			else if(id > 37010000 )
			{
				itemName = XmlModel.Get<XmlRunesEquip>(id).item_name;
			}
			else if(id >= 28000001 )
			{
				itemName = XmlModel.Get<XmlHoardReward>(id).hoard_name;
			}
			else if(id > 12010000)
			{
				itemName = XmlModel.Get<XmlEquip>(id).item_name;
			}
			else if(id > 0)
			{
				itemName = XmlModel.Get<XmlEquip>(id).item_name;
			}

			if(huanhang)
			{
				if(isExtra)
				{
					awardStr = "\n" + XmlModel.GetLanguage("mail_ewaizengsong") + itemName + " x "+num;
				}
				else
				{
					awardStr = "\n" + itemName + " x "+num;
				}
			}
			else
			{
				if(isExtra)
				{
					awardStr =" "+XmlModel.GetLanguage("mail_ewaizengsong") + itemName + " x"+num;
				}
				else
				{
					awardStr = " "+itemName + " x"+num;
				}
			}
		}
		return awardStr;
	}
	

	
	protected override void CommitData()
	{
		if(mData!=null)
		{
			EmailData _data = mData as EmailData;
			// A non-zero unread field draws the "read" sprite and zero draws "unread". Both panels
			// get the same icon and highlight.
			mSpIcon.spriteName = _data.emailValue.unread != 0?"read":"unread";
			mSpIcon1.spriteName = _data.emailValue.unread != 0?"read":"unread";
			mSpLight.gameObject.SetActive(_data.isSelect);
			mSpLight1.gameObject.SetActive(_data.isSelect);
			setDesc(_data);
			// The Other panel reuses the text that setDesc wrote into the System labels.
			mLblMailDesc1.text = mLblMailDesc.text;
			mLblMailName1.text = mLblMailName.text;
			mLblMailTime1.text = mLblMailTime.text;
			// The no-attachment label text is set only for system mail. When have_file and
			// get_file are both 1 it shows the "20_14" language text.
			if(_data.emailValue.type==0)
			{
				if(_data.emailValue.have_file==1&&_data.emailValue.get_file==1)
				{
					mLblNull.text = XmlModel.GetLanguage("20_14");
				}
				else
				{
					mLblNull.text = XmlModel.GetLanguage("mail_hasnull");
				}
			}
			// mLblTest holds the same text so its width can be measured. Above 620 the dian labels
			// of both panels are shown.
			mLblTest.text = mLblMailDesc.text;
			mLblDian.gameObject.SetActive(mLblTest.width>620);
			mLblDian1.gameObject.SetActive(mLblTest.width>620);
			// Enabled only when have_file is 1 and the attachment array is present, whatever
			// get_file holds.
			mBtnGet.isEnabled = (_data.emailValue.have_file==1 && _data.emailValue.file_content != null);
			// Type 0 shows the System panel and types 1 and 2 the Other panel; any other type
			// hides both.
			mObSystem.gameObject.SetActive(_data.emailValue.type==0);
			mObOther.gameObject.SetActive(_data.emailValue.type==1||_data.emailValue.type==2);
		}
	}
}
