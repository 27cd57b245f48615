/*
 * Shows one map battle mail in a popup. The static Show creates the popup from the "Mail" module
 * prefab the first time, and every call stores the mail, the viewer flags and the handler on that
 * single instance. Start looks up the widgets by child path, wires the buttons and runs SetData.
 * SetData finds the letter config by the mail's tid, builds the description from the battle
 * outcome, fills the resource labels, the reputation text and the reward list, and hands the
 * battle to the two side renderers. The renderers report their list counts back through
 * OnEventHandler, which gives both side backgrounds one shared height; delete and share go out
 * through eventHandler, so the caller decides what happens to the mail.
 */
using UnityEngine;

/// <summary>
/// Mail big map detail popup.
/// </summary>
public class MailBigMapDetailPopup: Popup
{
	/// <summary>
	/// The instance.
	/// </summary>
	private static MailBigMapDetailPopup mInstance;

	/// <summary>
	/// The BTN show detail.
	/// </summary>
	private UIButton mBtnShowDetail;

	/// <summary>
	/// The spr center background.
	/// </summary>
	private UISprite mSprCenterBg;

	/// <summary>
	/// The spr attack.
	/// </summary>
	private UISprite mSprAttack;

	/// <summary>
	/// The spr defense.
	/// </summary>
	private UISprite mSprDefense;

	/// <summary>
	/// The lbl time.
	/// </summary>
	private UILabel mLblTime;

	/// <summary>
	/// The lbl title.
	/// </summary>
	private UILabel mLblTitle;

	/// <summary>
	/// The go title.
	/// </summary>
	private GameObject mGoTitle;

	/// <summary>
	/// The go resource mail.
	/// </summary>
	private GameObject mGoResourceMail;

	/// <summary>
	/// The go battle brief.
	/// </summary>
	private GameObject mGoBattleBrief;

	/// <summary>
	/// The BTN delete.
	/// </summary>
	private UIButton mBtnDelete;

	/// <summary>
	/// The BTN battle detail.
	/// </summary>
	private UIButton mBtnBattleDetail;

	/// <summary>
	/// The lbl desc.
	/// </summary>
	private UILabel mLblDesc;

	/// <summary>
	/// The lbl resources.
	/// </summary>
	private UILabel[] mLblResources;

	/// <summary>
	/// The lbl tips.
	/// </summary>
	private UILabel mLblTips;

	/// <summary>
	/// The item content.
	/// </summary>
	private UIListContent mItemContent;

	/// <summary>
	/// The list reward.
	/// </summary>
	private ListCollection mListReward;

	/// <summary>
	/// The BTN share.
	/// </summary>
	private UIButton mBtnShare;

	/// <summary>
	/// The go resource grid.
	/// </summary>
	private GameObject mGoResourceGrid;

	/// <summary>
	/// The data.
	/// </summary>
	private EmailData mData;

	/// <summary>
	/// The is check others.
	/// </summary>
	private bool mIsCheckOthers;

	/// <summary>
	/// The attack item.
	/// </summary>
	private UIMailBigMapDetailItemRenderer mAttackItem;

	/// <summary>
	/// The defense item.
	/// </summary>
	private UIMailBigMapDetailItemRenderer mDefenseItem;

	/// <summary>
	/// The reputation.
	/// </summary>
	private UILabel mReputation;

	/// <summary>
	/// The event handler.
	/// </summary>
	public TypeEventHandler eventHandler;

	/// <summary>
	/// The is king battle.
	/// </summary>
	private bool mIsKingBattle;

	/// <summary>
	/// The ak list count.
	/// </summary>
	private int mAkListCount;

	/// <summary>
	/// The df list count.
	/// </summary>
	private int mDfListCount;

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		// Widgets are resolved by child path under this transform, so renaming or moving a node in
		// the prefab breaks the lookup here.
		mBtnShowDetail = UnityHelper.GetButton(transform, "BattleBrief/ShowDetail");
		mSprCenterBg = UnityHelper.GetSprite(transform, "CenterBg");
		mGoTitle = UnityHelper.GetObject(transform, "Title");
		mLblTitle = UnityHelper.GetLabel(mGoTitle, "Label");
		mLblTime = UnityHelper.GetLabel(transform, "Time");
		mGoResourceMail = UnityHelper.GetObject(transform, "ResourceMail");
		mGoResourceGrid = UnityHelper.GetObject(mGoResourceMail, "Grid");
		// mLblResources holds every UILabel under the grid, in the order GetComponentsInChildren
		// returns them; SetData writes index 0 for bid 2 and indexes 1 to 4 for bids 27 to 30, so
		// the grid must hold at least five labels.
		mLblResources = mGoResourceGrid.GetComponentsInChildren<UILabel>();
		mGoBattleBrief = UnityHelper.GetObject(transform, "BattleBrief");
		mLblDesc = UnityHelper.GetLabel(mGoResourceMail, "Label");
		mBtnDelete = UnityHelper.GetButton(transform, "Delete");
		UnityHelper.GetLabel(mBtnDelete, "Label").text = XmlModel.GetLanguage("mail_deleteButton");
		mBtnBattleDetail = UnityHelper.GetButton(transform, "BattleDetail");
		UnityHelper.GetLabel(mBtnBattleDetail, "Label").text = XmlModel.GetLanguage("mail_xiangqing");
		// The attack and defense nodes are named after the BattleSide values, so each side's
		// sprite and renderer are found on the same child.
		mSprAttack = UnityHelper.GetSprite(mGoBattleBrief, BattleSide.Attack.ToString());
		mSprDefense = UnityHelper.GetSprite(mGoBattleBrief, BattleSide.Defense.ToString());
		mItemContent = UnityHelper.Get<UIListContent>(transform, "ResourceMail/ScrollView/ListContent");
		// Rows of the reward list are built from the "MailItemRender" prefab of the "Mail" module.
		mItemContent.ItemRenderer = AssetManager.LoadAtModule("MailItemRender", "Mail");
		mBtnShare = UnityHelper.GetButton(transform, "Share");
		UnityHelper.GetLabel(mBtnShare, "Label").text = XmlModel.GetLanguage("mail_share");

		// The close button is looked up inside the title node, not under the popup root.
		EventDelegate.Add(mBtnShowDetail.onClick, OnClickShowDetail);
		EventDelegate.Add(mBtnDelete.onClick, OnClickDelete);
		EventDelegate.Add(mBtnBattleDetail.onClick, OnClickBattleDetail);
		EventDelegate.Add(UnityHelper.GetButton(mGoTitle, "Close").onClick, OnClose);
		EventDelegate.Add(mBtnShare.onClick, OnClickShare);

		// A click on the popup's own root object closes it, just like the close button in the
		// title.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
			Close();
		};

		mAttackItem = UnityHelper.Get<UIMailBigMapDetailItemRenderer>(mGoBattleBrief, BattleSide.Attack.ToString());
		mDefenseItem = UnityHelper.Get<UIMailBigMapDetailItemRenderer>(mGoBattleBrief, BattleSide.Defense.ToString());
		mLblTips = UnityHelper.GetLabel(transform, "ResourceMail/Tips");
		// Handlers are set before SetData and InvalidNow, so the "ResetBackground" events the
		// renderers raise reach OnEventHandler and resize the backgrounds.
		mAttackItem.eventHandler = OnEventHandler;
		mDefenseItem.eventHandler = OnEventHandler;

		mReputation = UnityHelper.GetLabel(transform, "Reputation");
		// The reward collection must exist before SetData, which clears it and adds to it.
		mListReward = new ListCollection();

		// Show stores mData and the flags right after the prefab is instantiated, and Start runs
		// later, so this first SetData reads those values.
		SetData();

		// The renderers get their Data and IsKingBattle in SetData, so they are refreshed only
		// after it.
		mAttackItem.InvalidNow();
		mDefenseItem.InvalidNow();

		// The base Start runs last, after every widget reference and handler is in place.
		base.Start();
	}

	/// <summary>
	/// Ons the event handler.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	private void OnEventHandler(string type, object data)
	{
		// The event type is "ResetBackground" followed by the BattleSide name, and data must be a
		// boxed int for the cast to work; any other type leaves both counts unchanged but still
		// reapplies the height.
		if (type == "ResetBackground" + BattleSide.Attack)
		{
			mAkListCount = (int)data;
		}
		else if (type == "ResetBackground" + BattleSide.Defense)
		{
			mDfListCount = (int)data;
		}

		// Both backgrounds take their height from the larger count: 234 plus 30 per entry, never
		// below 420. With counts 3 and 6 the defense count is used, 234 + 180 = 414, which is
		// raised to 420; with 8 entries the height is 234 + 240 = 474. A tie uses the attack
		// count.
		if (mAkListCount >= mDfListCount)
		{
			int height = 234 + mAkListCount * 30;
			mSprAttack.height = height <= 420 ? 420 : height;
			mSprDefense.height = mSprAttack.height;
		}
		else
		{
			int height = 234 + mDfListCount * 30;
			mSprDefense.height = height <= 420 ? 420 : height;
			mSprAttack.height = mSprDefense.height;
		}
	}

	/// <summary>
	/// Ons the click share.
	/// </summary>
	private void OnClickShare()
	{
		// Without a handler the share popup is not opened; when it is opened, it gets the mail's
		// emailValue and the same handler.
		if (eventHandler != null)
		{
			MailShareBattlePopup.Show(mData.emailValue, eventHandler);
		}
	}

	/// <summary>
	/// Changes the mail view.
	/// </summary>
	/// <param name="type">Type.</param>
	private void ChangeMailView(int type = 1)
	{
		// Type 1 gives the compact layout: a 418 background, delete hidden, both side backgrounds
		// fixed at 188 and the renderers without detail. Any other value gives the expanded layout
		// and hides the show-detail button.
		if (type == 1)
		{
			mSprCenterBg.height = 418;
			mBtnDelete.transform.localPosition = new Vector3(353, 57, 0);
			mBtnDelete.gameObject.SetActive(false);
			mSprAttack.height = 188;
			mSprDefense.height = 188;
			mAttackItem.ShowDetail(false);
			mDefenseItem.ShowDetail(false);
		}
		else
		{
			mBtnShowDetail.gameObject.SetActive(false);
			// In the expanded layout the delete button sits 45 units above the bottom edge: with a
			// height of 700, y = -350 + 45 = -305.
			mSprCenterBg.height = 700;
			mBtnDelete.transform.localPosition = new Vector3(0, -mSprCenterBg.height / 2 + 45, 0);
			mBtnDelete.gameObject.SetActive(true);
			// This is the same height rule as in OnEventHandler, applied with the counts the
			// renderers reported last.
			if (mAkListCount >= mDfListCount)
			{
				int height = 234 + mAkListCount * 30;
				mSprAttack.height = height <= 420 ? 420 : height;
				mSprDefense.height = mSprAttack.height;
			}
			else
			{
				int height = 234 + mDfListCount * 30;
				mSprDefense.height = height <= 420 ? 420 : height;
				mSprAttack.height = mSprDefense.height;
			}

			mAttackItem.ShowDetail(true);
			mDefenseItem.ShowDetail(true);
		}

		// The other widgets are placed from the background height using integer division. With
		// 700: title at 302, time at -331, resource block at 302 - 93 = 209, battle brief at 209 -
		// 270 = -61. With 418: title at 161, time at -190, resource block at 68, brief at -202.
		mGoTitle.transform.localPosition = new Vector3(0, mSprCenterBg.height / 2 - 48, 0);
		mLblTime.transform.localPosition = new Vector3(406.8f, -mSprCenterBg.height / 2 + 19, 0);
		mGoResourceMail.transform.localPosition = new Vector3(0, mGoTitle.transform.localPosition.y - 93, 0);
		mGoBattleBrief.transform.localPosition = new Vector3(0, mGoResourceMail.transform.localPosition.y - 270, 0);
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	private void SetData()
	{
		// At first the three buttons show only when the mail is not someone else's; once the
		// letter config is found, the share button is decided again below.
		mBtnShare.gameObject.SetActive(!mIsCheckOthers);
		mBtnDelete.gameObject.SetActive(!mIsCheckOthers);
		mBtnBattleDetail.gameObject.SetActive(!mIsCheckOthers);
		// With a null mData, only the button visibility is set.
		if (mData != null)
		{
			// When battle_content is null, battle is a new empty MapEmailValue, so the later reads
			// of its fields still have an object.
			MapEmailValue battle = new MapEmailValue();

			if (mData.emailValue.battle_content != null)
			{
				battle = mData.emailValue.battle_content;
			}

			// The letter config is keyed by the mail's tid. Its id selects one of the two id
			// groups below. A null config skips the description and returns at the check further
			// down.
			XmlBigMapLetter xml = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
			if (xml != null)
			{
				// Sharing needs real user ids on both sides, so both info arrays have to be present.
				if(!mIsCheckOthers && battle.akinfo != null && 
				   battle.akinfo[0].userinfo != null && battle.akinfo[0].userinfo.userid != 0 && battle.dkinfo != null &&
				   battle.dkinfo[0].userinfo != null && battle.dkinfo[0].userinfo.userid != 0)
				{
					mBtnShare.gameObject.SetActive(true);
				}
				else
				{
					mBtnShare.gameObject.SetActive(false);
				}

				// In this first id group, winSide 1 and winSide 2 take parallel branches that
				// differ only in the appended language key. Names come from dkinfo[0] and
				// coordinates from battle.x and battle.y. Any other winSide shows the
				// 'mail_shenmedoumei' text.
				if (xml.id == 36010001 ||
					xml.id == 36010003 ||
					xml.id == 36010004 || 
					xml.id == 36010005 ||
					xml.id == 36010007 ||
					xml.id == 36010008 ||
					xml.id == 36010010 ||
					xml.id == 36010012 ||
					xml.id == 36010014 ||
					xml.id == 36010016 ||
					xml.id == 36010018 ||
					xml.id == 36010019 ||
					xml.id == 36010023 ||
					xml.id == 36010020 ||
					xml.id == 36010022 ||
					xml.id == 36010024 ||
					xml.id == 36010031 ||
					xml.id == 36010033 ||
					xml.id == 36010035 ||
					xml.id == 36010037 ||
					xml.id == 36010039
				)
				{
					if (battle.winSide == 1)
					{
						// Id 36010022 takes its name from a config table chosen by battle.type,
						// the same lookup as SetOtherBattleData. A type other than "1", "2" or "3"
						// leaves the name empty, giving "[]".
						if (xml.id == 36010022) 
						{
							string name = string.Empty;

							if (battle.type == "1")
							{
								XmlResources monster = XmlModel.Get<XmlResources>(battle.id);
								name = monster.soldier;
							}
							else if (battle.type == "2")
							{
								XmlResourcesMonster monster = XmlModel.Get<XmlResourcesMonster>(battle.id);
								name = monster.enemy_name;
							}
							else if (battle.type == "3")
							{
								XmlResourcesMonsterSpecial monster = XmlModel.Get<XmlResourcesMonsterSpecial>(battle.id);
								name = monster.enemy_name;
							}
							mLblDesc.text = string.Format(xml.content, "[" + name + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.x, battle.y) ;
						}
						else if(mIsCheckOthers && xml.content2 != string.Empty)
						{
							// For another player's mail with a content2 template, content2 gets
							// the akinfo[0] nickname and then the dkinfo[0] nickname, and no
							// coordinates are added. Id 36010024 passes only the dkinfo[0] name.
							if (battle.dkinfo != null)
							{
								if (xml.id == 36010024)
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli");
								}
								else
								{
									if (!mIsKingBattle)
									{
										mLblDesc.text = string.Format(xml.content2, "[" + battle.akinfo[0].userinfo.nickname + "]", "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli");
									}
									else
									{
										mLblDesc.text = string.Format(xml.content2, "[" + battle.akinfo[0].userinfo.nickname + "]", "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_jingongfangshengli");
									}
								}
							}
							else
							{
								// Without dkinfo the template is used as is, unformatted, with
								// only the outcome key added.
								if (!mIsKingBattle)
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_zhandoushengli");
								}
								else
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_jingongfangshengli");
								}
							}
						}
						else
						{
							// In the own-mail branch, content takes the dkinfo[0] nickname, and
							// GetPosition appends battle.x and battle.y, for example " (X:12
							// Y:40)".
							if (battle.dkinfo != null)
							{
								if (xml.id == 36010024)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.x, battle.y);
								}
								else
								{
									if (!mIsKingBattle)
									{
										mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.x, battle.y);
									}
									else
									{
										mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_jingongfangshengli") + GetPosition(battle.x, battle.y);
									}
								}
							}
							else
							{
								if(!mIsKingBattle)
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.x, battle.y);
								}
								else
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_jingongfangshengli") + GetPosition(battle.x, battle.y);
								}
							}
						}
					}
					else if (battle.winSide == 2)
					{
						// This mirrors the winSide 1 branch above and uses the winSide 2 language
						// keys.
						if (xml.id == 36010022) 
						{
							string name = string.Empty;
							if (battle.type == "1")
							{
								XmlResources monster = XmlModel.Get<XmlResources>(battle.id);
								name = monster.soldier;
							}
							else if (battle.type == "2")
							{
								XmlResourcesMonster monster = XmlModel.Get<XmlResourcesMonster>(battle.id);
								name = monster.enemy_name;
							}
							else if (battle.type == "3")
							{
								XmlResourcesMonsterSpecial monster = XmlModel.Get<XmlResourcesMonsterSpecial>(battle.id);
								name = monster.enemy_name;
							}
							mLblDesc.text = string.Format(xml.content, "[" + name + "]") + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.x, battle.y);
						}
						else if(mIsCheckOthers && xml.content2 != string.Empty)
						{
							if (battle.dkinfo != null)
							{
								if (xml.id == 36010024)
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai");
								}
								else
								{
									if (!mIsKingBattle)
									{
										mLblDesc.text = string.Format(xml.content2, "[" + battle.akinfo[0].userinfo.nickname + "]", "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai");
									}
									else
									{
										mLblDesc.text = string.Format(xml.content2, "[" + battle.akinfo[0].userinfo.nickname + "]", "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_jingongfangshibai");
									}
								}
							}
							else
							{
								if (!mIsKingBattle)
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_zhandoushibai");
								}
								else
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_jingongfangshibai");
								}
							}
						}
						else
						{
							if (battle.dkinfo != null)
							{
								if (xml.id == 36010024)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.x, battle.y);
								}
								else
								{
									if (!mIsKingBattle)
									{
										mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.x, battle.y);
									}
									else
									{
										mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_jingongfangshibai") + GetPosition(battle.x, battle.y);
									}
								}
							}
							else
							{
								if (!mIsKingBattle)
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.x, battle.y);
								}
								else
								{
									mLblDesc.text = xml.content + XmlModel.GetLanguage("mail_jingongfangshibai") + GetPosition(battle.x, battle.y);
								}
							}
						}
					}
					else
					{
						mLblDesc.text = XmlModel.GetLanguage("mail_shenmedoumei");
					}
				}
				// In the second id group, winSide 2 appends the keys that winSide 1 uses in the
				// first group, and winSide 1 appends the winSide 2 keys. Id 36010002 has its own
				// keys. Names come from akinfo[0], coordinates come from akinfo[0].userinfo when
				// akinfo exists, and there is no king-battle variant.
				if (xml.id == 36010002 ||
					xml.id == 36010006 ||
					xml.id == 36010011 ||
					xml.id == 36010013 ||
					xml.id == 36010015 ||
					xml.id == 36010017 ||
					xml.id == 36010021 ||
					xml.id == 36010025 ||
					xml.id == 36010026 ||
					xml.id == 36010027 ||
					xml.id == 36010029
				)
				{
					if (battle.winSide == 2)
					{
						// Here content2 gets the dkinfo[0] nickname first and the akinfo[0]
						// nickname second, the reverse of the first group. Id 36010025 uses
						// content instead when dkinfo is present.
						if(mIsCheckOthers && xml.content2 != string.Empty)
						{
							if (battle.akinfo != null)
							{
								if (xml.id == 36010002)
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname +"]", "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_fangshouchenggong");
								}
								else if (xml.id == 36010025 && battle.dkinfo != null)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.akinfo[0].userinfo.nickname + "]", "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
								else
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname + "]", "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli");
								}
							}
							else
							{
								// Without akinfo, the 'mail_weizhimubiao' text fills the
								// template's name slot.
								mLblDesc.text = string.Format(xml.content, XmlModel.GetLanguage("mail_weizhimubiao")) +  XmlModel.GetLanguage("mail_zhandoushengli");
							}
						}
						else
						{
							if (battle.akinfo != null)
							{
								if (xml.id == 36010002)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_fangshouchenggong") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
								else if (xml.id == 36010025 && battle.dkinfo != null)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
								else
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
							}
							else
							{
								// Without akinfo, the coordinates fall back to battle.x and
								// battle.y.
								mLblDesc.text = string.Format(xml.content, XmlModel.GetLanguage("mail_weizhimubiao")) +  XmlModel.GetLanguage("mail_zhandoushengli") + GetPosition(battle.x, battle.y);
							}
						}
					}
					else if (battle.winSide == 1)
					{
						// This mirrors the winSide 2 branch above with the other set of outcome
						// keys.
						if(mIsCheckOthers && xml.content2 != string.Empty)
						{
							if (battle.akinfo != null)
							{
								if (xml.id == 36010002)
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname + "]", "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_fangshoushibai");
								}
								else if (xml.id == 36010025 && battle.dkinfo != null)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_fangshoushibai");
								}
								else
								{
									mLblDesc.text = string.Format(xml.content2, "[" + battle.dkinfo[0].userinfo.nickname + "]", "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai");
								}
							}
							else
							{
								mLblDesc.text = string.Format(xml.content, XmlModel.GetLanguage("mail_weizhimubiao")) +  XmlModel.GetLanguage("mail_zhandoushibai");
							}
							
						}
						else
						{
							if (battle.akinfo != null)
							{
								if (xml.id == 36010002)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_fangshoushibai") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
								else if (xml.id == 36010025 && battle.dkinfo != null)
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.dkinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
								else
								{
									mLblDesc.text = string.Format(xml.content, "[" + battle.akinfo[0].userinfo.nickname + "]") + XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.akinfo[0].userinfo.x, battle.akinfo[0].userinfo.y);
								}
							}
							else
							{
								mLblDesc.text = string.Format(xml.content, XmlModel.GetLanguage("mail_weizhimubiao")) +  XmlModel.GetLanguage("mail_zhandoushibai") + GetPosition(battle.x, battle.y);
							}
						}
					}
					else
					{
						mLblDesc.text = XmlModel.GetLanguage("mail_shenmedoumei");
					}
				}
			}

			// With no letter config, nothing beyond the buttons is set: title, renderers,
			// reputation and rewards keep what they showed before.
			if (xml == null)
			{
				return;
			}

			// For letter types 1003, 1004 and 1015 the resource label grid is hidden.
			if (xml.letter_type == 1003 || xml.letter_type == 1004 || xml.letter_type == 1015)
			{
				mGoResourceGrid.SetActive(false);
			}

			if (xml.letter_type == 1015)
			{
				// mListReward is cleared and refilled further down, so the tip is shown or hidden
				// after that.
				mLblTips.text = XmlModel.GetLanguage("mail_meiyoujiangli");
			}

			mLblTitle.text = xml.title;

			// Both renderers get the same battle object and the same king-battle flag.
			mAttackItem.IsKingBattle = mIsKingBattle;
			mDefenseItem.IsKingBattle = mIsKingBattle;
			mAttackItem.Data = battle;
			mDefenseItem.Data = battle;

			// The list is cleared before it is refilled, so a reused instance does not keep the
			// rewards of an earlier mail.
			mListReward.Clear();

			// For ids 36010004 and 36010022, the reputation label shows the target name from
			// SetOtherBattleData and akinfo[0].savenum when savenum is above zero; otherwise it
			// starts empty. Bid 5 entries and GetCatchHero below can still replace or extend this
			// text.
			if (xml.id == 36010004 || xml.id == 36010022)
			{
				if (battle.akinfo != null && battle.akinfo[0].savenum > 0)
				{
					mReputation.text = string.Format(XmlModel.GetLanguage("mail_jiuhuoshuliuang"), SetOtherBattleData(battle.type, battle.id), battle.akinfo[0].savenum);
				}
				else
				{
					mReputation.text = string.Empty;
				}
			}
			else
			{
				mReputation.text = string.Empty;
			}

			// King battles hide the resource grid and skip resinfo parsing, so no rewards,
			// resource labels or captured-hero text are filled.
			if (mIsKingBattle)
			{
				mGoResourceGrid.SetActive(false);
			}

			if (!mIsKingBattle)
			{
				if (!string.IsNullOrEmpty(battle.resinfo))
				{
					// resinfo is a '|'-separated list of "bid:id:num" triples, such as
					// "2:0:1500|27:0:300". Each triple has to hold three integers, because
					// int.Parse throws on a missing part or a non-numeric part. An empty or null
					// string skips the whole block.
					string[] resource = battle.resinfo.Split('|');
					foreach (string info in resource)
					{
						string[] rInfo = info.Split(':');
						CommonRewardValue reward = new CommonRewardValue();
						reward.bid = int.Parse(rInfo[0]);
						reward.id = int.Parse(rInfo[1]);
						reward.num = int.Parse(rInfo[2]);

						// Letter types 1015 and 1016 send every entry to the reward list whatever
						// its bid. Otherwise, bid 2 and bids 27 to 30 go to the resource labels,
						// bid 5 goes to the reputation text and every other bid goes to the list.
						if (xml.letter_type == 1015 || xml.letter_type == 1016)
						{
							mListReward.Add(reward);
						}
						else if (reward.bid == 2)
						{
							mLblResources[0].text = GetResourceChange(reward.num, battle.winSide, battle);
						}
						else if (reward.bid >= 27 && reward.bid <= 30)
						{
							// Bids 27 to 30 map to labels 1 to 4; for example, bid 28 writes
							// mLblResources[2].
							mLblResources[int.Parse(rInfo[0]) - 26].text = GetResourceChange(reward.num, battle.winSide, battle);
						}
						else if (reward.bid == 5)
						{
							// A bid 5 entry replaces the reputation text only when the current
							// user is akinfo[0] with winSide 1, or dkinfo[0] with winSide 2; in
							// any other case the entry is dropped.
							XmlResourcesId xmlResource = XmlModel.Get<XmlResourcesId>(reward.bid);							
							if (battle != null && battle.winSide == 1 && battle.akinfo != null && battle.akinfo[0].userinfo != null && battle.akinfo[0].userinfo.userid == GlobalModel.GetUser().id)
							{
								mReputation.text = string.Format(XmlModel.GetLanguage("mail_huodeweiwang"), xmlResource.item_name, reward.num);
							}
							else if (battle != null && battle.winSide == 2 && battle.dkinfo != null && battle.dkinfo[0].userinfo != null && battle.dkinfo[0].userinfo.userid == GlobalModel.GetUser().id)
							{
								mReputation.text = string.Format(XmlModel.GetLanguage("mail_huodeweiwang"), xmlResource.item_name, reward.num);
							}
						}
						else
						{
							mListReward.Add(reward);
						}
					}


					// GetCatchHero runs after all entries are handled, so its separator check sees
					// the final reputation text.
					mReputation.text += GetCatchHero(battle.winSide, mData.emailValue.battle_content);
					// The list widget gets the collection only here, inside the resinfo block.
					mItemContent.DataProvider = mListReward;
				}
			}

			if (xml.letter_type == 1015)
			{
				// For letter type 1015 the tip shows only when no rewards ended up in the list,
				// which is why this check comes after parsing.
				mLblTips.gameObject.SetActive(mListReward.Count == 0);
			}

		}
	}

	/// <summary>
	/// Gets the resource change.
	/// </summary>
	/// <returns>The resource change.</returns>
	/// <param name="num">Number.</param>
	/// <param name="winside">Winside.</param>
	/// <param name="email">Email.</param>
	private string GetResourceChange(int num, int winside, MapEmailValue email)
	{
		// The letter config is looked up again from mData's tid rather than from the email
		// parameter. In the first id group, winSide 1 gives a green plain number and any other
		// winSide a red number with a minus; the second group swaps the two. An amount of zero or
		// less is always white "0". For example, 1500 in the first group with winSide 1 gives
		// "[00ff00]" plus StringHelper.FormatNumber(1500). An id in neither group returns an empty
		// string.
		XmlBigMapLetter xml = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
		string value = string.Empty;
		if (xml.id == 36010001 ||
			xml.id == 36010003 ||
			xml.id == 36010004 || 
			xml.id == 36010005 ||
			xml.id == 36010007 ||
			xml.id == 36010008 ||
			xml.id == 36010010 ||
			xml.id == 36010012 ||
			xml.id == 36010014 ||
			xml.id == 36010016 ||
			xml.id == 36010018 ||
			xml.id == 36010019 ||
			xml.id == 36010023 ||
			xml.id == 36010020 ||
			xml.id == 36010022 ||
			xml.id == 36010024 ||
			xml.id == 36010031 ||
			xml.id == 36010033 ||
			xml.id == 36010035 ||
			xml.id == 36010037 ||
			xml.id == 36010039
		)
		{
			if (winside == 1) 
			{
				value = num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(num);
			}
			else
			{
				value = num <= 0 ? "[ffffff]0" : "[ff0000]-" + StringHelper.FormatNumber(num);
			}
		}
		if (xml.id == 36010002 ||
			xml.id == 36010006 ||
			xml.id == 36010011 ||
			xml.id == 36010013 ||
			xml.id == 36010015 ||
			xml.id == 36010017 ||
			xml.id == 36010021 ||
			xml.id == 36010025 ||
			xml.id == 36010026 ||
			xml.id == 36010027 ||
			xml.id == 36010029
		)
		{
			if (winside == 1) 
			{
				value = num <= 0 ? "[ffffff]0" : "[ff0000]-" + StringHelper.FormatNumber(num);
			}
			else
			{
				value = num <= 0 ? "[ffffff]0" : "[00ff00]" + StringHelper.FormatNumber(num);
			}
		}
		return value;
	}

	/// <summary>
	/// Gets the catch hero.
	/// </summary>
	/// <returns>The catch hero.</returns>
	/// <param name="winside">Winside.</param>
	/// <param name="email">Email.</param>
	private string GetCatchHero(int winside, MapEmailValue email) 
	{
		// Builds the captured-hero text that SetData appends to mReputation, and adds nothing when
		// heroid is 0 or less. 'mail_chenggongfulu' is used for winSide 1 in the first group and
		// for other winSide values in the second; 'mail_beifulu' covers the opposite cases. The
		// text is the key, then a color string from the hero's star, then the hero name, with " ,
		// " in front when the reputation label already has text.
		XmlBigMapLetter xml = XmlModel.Get<XmlBigMapLetter>(mData.emailValue.tid);
		string value = string.Empty;

		if (xml.id == 36010001 ||
			xml.id == 36010003 ||
			xml.id == 36010004 || 
			xml.id == 36010005 ||
			xml.id == 36010007 ||
			xml.id == 36010008 ||
			xml.id == 36010010 ||
			xml.id == 36010012 ||
			xml.id == 36010014 ||
			xml.id == 36010016 ||
			xml.id == 36010018 ||
			xml.id == 36010019 ||
			xml.id == 36010023 ||
			xml.id == 36010020 ||
			xml.id == 36010022 ||
			xml.id == 36010024 ||
			xml.id == 36010031 ||
			xml.id == 36010033 ||
			xml.id == 36010035 ||
			xml.id == 36010037 ||
			xml.id == 36010039
		)
		{
			if (winside == 1) 
			{
				if (email.heroid > 0)
				{
					value += (mReputation.text == string.Empty ? string.Empty : " , ") + XmlModel.GetLanguage("mail_chenggongfulu") + ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(email.heroid).star) + XmlModel.Get<XmlHero>(email.heroid).name;
				}
			}
			else
			{
				if (email.heroid > 0)
				{
					value += (mReputation.text == string.Empty ? string.Empty : " , ") + XmlModel.GetLanguage("mail_beifulu") + ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(email.heroid).star) + XmlModel.Get<XmlHero>(email.heroid).name;
				}
			}
		}
		if (xml.id == 36010002 ||
			xml.id == 36010006 ||
			xml.id == 36010011 ||
			xml.id == 36010013 ||
			xml.id == 36010015 ||
			xml.id == 36010017 ||
			xml.id == 36010021 ||
			xml.id == 36010025 ||
			xml.id == 36010026 ||
			xml.id == 36010027 ||
			xml.id == 36010029
		)
		{
			if (winside == 1) 
			{
				if (email.heroid > 0)
				{
					value += (mReputation.text == string.Empty ? string.Empty : " , ") + XmlModel.GetLanguage("mail_beifulu") + ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(email.heroid).star) + XmlModel.Get<XmlHero>(email.heroid).name;
				}
			}
			else
			{
				if (email.heroid > 0)
				{
					value += (mReputation.text == string.Empty ? string.Empty : " , ") +  XmlModel.GetLanguage("mail_chenggongfulu") + ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(email.heroid).star) + XmlModel.Get<XmlHero>(email.heroid).name;
				}
			}
		}
		return value;
	}

	/// <summary>
	/// Raises the click delete event.
	/// </summary>
	private void OnClickDelete()
	{
		// Delete asks for confirmation first. Only the Ok choice raises "DeleteMail" with the
		// whole EmailData and closes the popup; with a null handler it just closes.
		AudioManager.PlayButtonSound();
		Alert.Show(XmlModel.GetLanguage("mail_shifoushanchuyoujian"), XmlModel.GetLanguage("com_tips"), 
		           AlertCloseButtonStyle.BothCancelAndOk, null, (int select) =>
   			{
				if(select == (int)AlertCloseItem.Ok)
				{
					if (eventHandler != null)
					{
						eventHandler("DeleteMail", mData);
					}

					Close();
				}
			});
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public static void Hide()
	{
		// Lets callers without a reference close the popup; it does nothing if no popup has been
		// created.
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}

	/// <summary>
	/// Raises the click battle detail event.
	/// </summary>
	private void OnClickBattleDetail()
	{
		AudioManager.PlayButtonSound();
		// King battles open a different detail popup; both popups get the battle content and this
		// transform as parent.
		if (!mIsKingBattle)
		{
			MailBigMapBattleDetailPopup.Show(mData.emailValue.battle_content, null, transform, false);
		}
		else
		{
			MailKingBigMapBattleDetailPopup.Show(mData.emailValue.battle_content, null, transform);
		}
	}

	/// <summary>
	/// Ons the click show detail.
	/// </summary>
	private void OnClickShowDetail()
	{
		// Switches to the expanded layout, which also hides the show-detail button.
		ChangeMailView(2);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	private void Close()
	{
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject, true);
	}

	/// <summary>
	/// Show the specified data, handler, parent and isCheckOthers.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="handler">Handler.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="isCheckOthers">If set to <c>true</c> is check others.</param>
	/// <param name="isKingBattle">If set to <c>true</c> is king battle.</param>
	public static void Show(EmailData data, TypeEventHandler handler = null, Transform parent = null, bool isCheckOthers = false, bool isKingBattle = false)
	{
		// Only the first call creates and registers the popup; later calls overwrite data and
		// flags on the same instance and call InvalidNow. The handler is stored after InvalidNow,
		// and SetData never reads eventHandler; only the share and delete clicks do.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("MailBigMapDetailPopup", "Mail");
			GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;

			// The popup is registered with PopupManager under the given parent, which may be null.
			PopupManager.AddPopup(go, true, false, parent);
			mInstance = go.GetComponent<MailBigMapDetailPopup>();
		}
		mInstance.mData = data;
		mInstance.mIsCheckOthers = isCheckOthers;
		mInstance.mIsKingBattle = isKingBattle;
		mInstance.InvalidNow();
		mInstance.eventHandler = handler;
	}

	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	private string GetPosition(int x, int y)
	{
		// The result has a leading space so it can be appended straight to a description, for
		// example " (X:12 Y:40)".
		return " (X:" + x + " Y:" + y + ")";
	}

	/// <summary>
	/// Sets the other battle data.
	/// </summary>
	/// <returns>The other battle data.</returns>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	private string SetOtherBattleData(string type, int id)
	{
		// Types "1", "2" and "3" select three config tables, with the name taken from soldier or
		// enemy_name; any other type returns an empty string.
		string name = string.Empty;
		
		if (type == "1")
		{
			XmlResources monster = XmlModel.Get<XmlResources>(id);
			name = monster.soldier;
		}
		else if (type == "2")
		{
			XmlResourcesMonster monster = XmlModel.Get<XmlResourcesMonster>(id);
			name = monster.enemy_name;
		}
		else if (type == "3") 
		{
			XmlResourcesMonsterSpecial monster = XmlModel.Get<XmlResourcesMonsterSpecial>(id);
			name = monster.enemy_name;
		}

		return name;
	}
}
