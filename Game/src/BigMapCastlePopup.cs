/*
 * Info popup for a castle tapped on the big map. Start looks up the widgets, wires the buttons and
 * the title icon clicks, and sets the localized labels. CommitData takes a BigMapInfoListValue and
 * picks the castle sprite from town level. It fills in player info and coordinates, and shows
 * action buttons by relation: the user's own castle, a castle in the user's family, or any other
 * castle. Most action handlers open another big-map view as a sibling under this popup's parent,
 * pass it the same mData and then hide this popup.
 */
using UnityEngine;

public class BigMapCastlePopup : UIScriptBehaviour {

	private UISprite mCastle;
	private UISprite mHead;
	private UILabel mNickname;
	private UILabel mLevel;
	
	private UIFamilyEM mFamilyEM;
	private UILabel mNoFamily;

	private UILabel mAbility;
	private UILabel mPrestige;
	private UILabel mPosition;
	
	private UIGrid mTitleGrid;
	/// <summary>
	/// Fixed set of title slots found under the grid; titles beyond the slot count are not shown.
	/// </summary>
	private UISprite[] mTitle;

	private UIButton mProtect;
	private UIButton mEnter;
	private UIButton mTransport;
	private UIButton mSupport;
	private UIButton mScout;
	private UIButton mAttack;
	private UIButton mMail1;
	private UIButton mMail2;
	private UIButton mInvite;

	protected override void Start()
	{
		mPosition = UnityHelper.GetLabel(transform, "Position");
		mCastle = UnityHelper.GetSprite(transform, "Sprite");
		mHead = UnityHelper.GetSprite(transform, "UserInfo/Sprite");
		mNickname = UnityHelper.GetLabel(transform, "UserInfo/Name");
		mLevel = UnityHelper.GetLabel(transform, "UserInfo/Level");

		mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM");
		mNoFamily = UnityHelper.GetLabel(transform, "NoFamily");
		mNoFamily.text = XmlModel.GetLanguage("bigmap_meiyoulianmeng");

		mAbility = UnityHelper.GetLabel(transform, "Ability/Label");
		mPrestige = UnityHelper.GetLabel(transform, "Prestige/Label");

		mTitleGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		// Passing true includes inactive children, so slots hidden by an earlier CommitData are
		// still found.
		mTitle = mTitleGrid.GetComponentsInChildren<UISprite>(true);

		mProtect = UnityHelper.GetButton(transform, "Protect");
		mEnter = UnityHelper.GetButton(transform, "Enter");
		mTransport = UnityHelper.GetButton(transform, "Transport");
		mSupport = UnityHelper.GetButton(transform, "Support");
		mScout = UnityHelper.GetButton(transform, "Scout");
		mAttack = UnityHelper.GetButton(transform, "Attack");
		mMail1 = UnityHelper.GetButton(transform, "Mail1");
		mMail2 = UnityHelper.GetButton(transform, "Mail2");
		mInvite = UnityHelper.GetButton(transform, "Invite");

		UIButton mClose = UnityHelper.GetButton(transform, "Close");
		UIButton mCollect = UnityHelper.GetButton(transform, "Collect");
		UIButton mChat = UnityHelper.GetButton(transform, "Position/Chat");

		EventDelegate.Add(mProtect.onClick, OnClickProtect);
		EventDelegate.Add(mEnter.onClick, OnClickEnter);
		EventDelegate.Add(mTransport.onClick, OnClickTransport);
		EventDelegate.Add(mSupport.onClick, OnClickSupport);
		EventDelegate.Add(mScout.onClick, OnClickScout);
		EventDelegate.Add(mAttack.onClick, OnClickAttack);
		EventDelegate.Add(mClose.onClick, OnClickClose);
		EventDelegate.Add(mCollect.onClick, OnClickCollect);
		EventDelegate.Add(mChat.onClick, OnClickChat);
		EventDelegate.Add(mMail1.onClick, OnClickMail1);
		EventDelegate.Add(mMail2.onClick, OnClickMail2);
		EventDelegate.Add(mInvite.onClick, OnClickInvite);

		for(int i = 0; i < mTitle.Length; i++)
		{
			// Assigning replaces any earlier click handler on the slot rather than adding one.
			UIEventListener.Get(mTitle[i].gameObject).onClick = OnClickTitle;
		}

		UnityHelper.SetLabelText(mProtect.transform, "Label", "bigmap_baohu");
		UnityHelper.SetLabelText(mEnter.transform, "Label", "bigmap_jinru");
		UnityHelper.SetLabelText(mTransport.transform, "Label", "bigmap_yunshuziyuan");
		UnityHelper.SetLabelText(mSupport.transform, "Label", "bigmap_zengyuan");
		UnityHelper.SetLabelText(mScout.transform, "Label", "bigmap_zhencha");
		UnityHelper.SetLabelText(mAttack.transform, "Label", "bigmap_gongji");
		UnityHelper.SetLabelText(mMail1.transform, "Label", "bigmap_xiexin");
		UnityHelper.SetLabelText(mMail2.transform, "Label", "bigmap_lianximengzhu");
		UnityHelper.SetLabelText(mInvite.transform, "Label", "bigmap_yaoqingrumeng");

		base.Start();
	}

	protected override void CommitData()
	{
		// Data that is not a BigMapInfoListValue leaves the popup unchanged.
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		if(val != null)
		{
			// 按级别显示城堡
			int castleType = 1;
			// Thresholds are checked from the highest down. Town level 45 fails ">= 60", passes
			// ">= 40" and gets "castle_3"; level 19 keeps the default "castle_1".
			if(val.userInfo.town_level >= 60)
			{
				castleType = 4;
			}
			else if(val.userInfo.town_level >= 40)
			{
				castleType = 3;
			}
			else if(val.userInfo.town_level >= 20)
			{
				castleType = 2;
			}

			mCastle.spriteName = "castle_" + castleType;
			// Resizes the sprite to its native size, since the castle sprites differ in size.
			mCastle.MakePixelPerfect();

			mHead.spriteName = "h" + val.userInfo.avatarID;
			mNickname.text = val.userInfo.nickname;
			mLevel.text = "Lv." + val.userInfo.level;

			// val.x and val.y are passed as the first two format arguments of the localized
			// template.
			mPosition.text = string.Format(XmlModel.GetLanguage("bigmap_zuobiao"), val.x, val.y);
			
			// "N0" means no decimals and culture grouping; under en-US, 1234567 shows as
			// "1,234,567".
			mPrestige.text = val.userInfo.prestige.ToString("N0");
			mAbility.text = val.userInfo.power.ToString("N0");

			// The current user decides which button set follows. The invite button is handled
			// separately further down.
			UserValue user = GlobalModel.GetUser();
			// 显示开通按钮
			if(val.userInfo.userId == user.id)
			{
				// Own castle: only protect and enter.
				mProtect.gameObject.SetActive(true);
				mEnter.gameObject.SetActive(true);

				mTransport.gameObject.SetActive(false);
				mSupport.gameObject.SetActive(false);

				mScout.gameObject.SetActive(false);
				mAttack.gameObject.SetActive(false);
				mMail1.gameObject.SetActive(false);
				mMail2.gameObject.SetActive(false);

			}
			else if(user.family_id != 0 && (val.userInfo.familyId == user.family_id))
			{
				// Same family, where the user has one; the family_id != 0 test keeps two
				// family-less players from matching on 0. Shows transport, support and both mail
				// buttons.
				mProtect.gameObject.SetActive(false);
				mEnter.gameObject.SetActive(false);
				mTransport.gameObject.SetActive(true);
				mSupport.gameObject.SetActive(true);

				mScout.gameObject.SetActive(false);
				mAttack.gameObject.SetActive(false);
				mMail1.gameObject.SetActive(true);
				mMail2.gameObject.SetActive(true);
			}
			else
			{
				// Everyone else, including players without a family: scout, attack and both mail
				// buttons.
				mProtect.gameObject.SetActive(false);
				mEnter.gameObject.SetActive(false);
				mTransport.gameObject.SetActive(false);
				mSupport.gameObject.SetActive(false);

				mScout.gameObject.SetActive(true);
				mAttack.gameObject.SetActive(true);
				mMail1.gameObject.SetActive(true);
				mMail2.gameObject.SetActive(true);
			}

			// Shows either the family emblem with the bracketed name or the no-family label, never
			// both.
			if(val.userInfo.familyId != 0)
			{
				mFamilyEM.gameObject.SetActive(true);
				mFamilyEM.SetData(val.userInfo.huid, "[" + val.userInfo.pname + "]");
				mNoFamily.gameObject.SetActive(false);
			}
			else
			{
				mNoFamily.gameObject.SetActive(true);
				mFamilyEM.gameObject.SetActive(false);
			}

			// Invite appears for a family-less target when the user's family_place is 1 or 2.
			// Scout and attack then move from y -145 down to y -177 to make room.
			if(val.userInfo.familyId == 0 && (user.family_place == 1 || user.family_place == 2))
			{
				mInvite.gameObject.SetActive(true);
				mAttack.transform.localPosition = new Vector3(130, -177);
				mScout.transform.localPosition = new Vector3(-130, -177);
			}
			else
			{
				mInvite.gameObject.SetActive(false);
				mAttack.transform.localPosition = new Vector3(130, -145);
				mScout.transform.localPosition = new Vector3(-130, -145);
			}

			// Hidden first so that an empty title string leaves no stale icons from the previous
			// castle.
			mTitleGrid.gameObject.SetActive(false);
			// 称号
			if(!string.IsNullOrEmpty(val.userInfo.userTitle))
			{
				mTitleGrid.gameObject.SetActive(true);
				// Comma-separated title ids. With two ids, slots 0 and 1 are shown and the rest
				// are hidden.
				string[] titles = val.userInfo.userTitle.Split(new char[]{','});
				for(int i = 0; i < mTitle.Length; i++)
				{
					mTitle[i].gameObject.SetActive(i < titles.Length);
					if(i < titles.Length)
					{
						XmlTitle xml = XmlModel.Get<XmlTitle>(titles[i]);
						// An id with no XmlTitle row hides its slot; later titles still use their
						// own indexes.
						if(xml == null)
						{
							mTitle[i].gameObject.SetActive(false);
							continue;
						}

						mTitle[i].spriteName = xml.title_icon;	
						// The object name carries the title id so that OnClickTitle can look it up
						// from go.name.
						mTitle[i].name = xml.title_id.ToString();
					}
				}
				// Makes the grid lay out again around the slots that are now visible.
				mTitleGrid.repositionNow = true;
			}
		}
	}

	private void OnClickProtect()
	{
		AudioManager.PlayButtonSound();
		// Opens the BigMapBuff module and then closes this popup.
		ModuleManager.Show("BigMapBuff", false);
		OnClickClose();
	}

	private void OnClickEnter()
	{
		AudioManager.PlayButtonSound();
		// Unlike most other actions, this one leaves the popup open.
		ModuleManager.Show("Home", false);
	}

	private void OnClickTransport()
	{
		AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapTransportation", "BigMap");
		// Added under the parent rather than this object, so the new view stays active when
		// OnClickClose deactivates this popup.
		GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
		
		UIBigMapTransportation trans = go.GetComponent<UIBigMapTransportation>();
		trans.Data = mData;

		OnClickClose();
	}

	private void OnClickSupport()
	{
		 AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
		GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
		
		UIBigMapExpedition expedition = go.GetComponent<UIBigMapExpedition>();
		// The expedition prefab serves both support and attack; the type field tells them apart.
		expedition.type = UIBigMapExpedition.Type.Support;
		expedition.Data = mData;

		OnClickClose();
	}

	private void OnClickScout()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// While the target's protectTime is later than TimeHelper.ticks, only an alert is shown
		// and the popup stays open.
		if(val.userInfo.protectTime > TimeHelper.ticks)
		{
            Alert.Show(XmlModel.GetLanguage("bigmap_bunengzhencha"), XmlModel.GetLanguage("com_tips"));
			return;
		}
		GameObject prefab = AssetManager.LoadAtModule("BigMapScoutPopup", "BigMap");
		GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
        BigMapScoutPopup popup = go.GetComponent<BigMapScoutPopup>();
        popup.Data = mData;

		OnClickClose();
	}

	private void OnClickAttack()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// Same protection check as scouting, with the attack message.
		if(val.userInfo.protectTime > TimeHelper.ticks)
		{
            Alert.Show(XmlModel.GetLanguage("bigmap_bunenggongji"), XmlModel.GetLanguage("com_tips"));
			return;
		}
		GameObject prefab = AssetManager.LoadAtModule("BigMapExpedition", "BigMap");
        GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
		
		UIBigMapExpedition expedition = go.GetComponent<UIBigMapExpedition>();
		expedition.type = UIBigMapExpedition.Type.Attack;
		expedition.Data = mData;

		OnClickClose();
	}

	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		gameObject.SetActive(false);
	}

	private void OnClickCollect()
	{
		AudioManager.PlayButtonSound();
		GameObject prefab = AssetManager.LoadAtModule("BigMapMarkCreatePopup", "BigMap");
		// Created as a child of this popup, which stays open; deactivating this popup later also
		// hides it.
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		
		BigMapMarkCreatePopup popup = go.GetComponent<BigMapMarkCreatePopup>();
		popup.Data = mData;
	}

	private void OnClickChat()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// Passes the target's nickname and coordinates to the chat, then closes.
		BigMapHelper.ShowChat(val.userInfo.nickname, val.x, val.y);

		OnClickClose();
	}
	
	private void OnClickMail1()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		MailModel model = ModelManager.GetModel<MailModel>();
		// Opens the mail view with the target's nickname, then closes.
		model.OpenView(true, val.userInfo.nickname);
		
		OnClickClose();
	}
	
	private void OnClickMail2()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		// Shows the target's player info and keeps this popup open.
		PlayerInfoPopup.Show(val.userInfo.userId, false, null);
	}
	
	private void OnClickInvite()
	{
		AudioManager.PlayButtonSound();
		BigMapInfoListValue val = mData as BigMapInfoListValue;
		MailModel model = ModelManager.GetModel<MailModel>();
		// Sends the target's user id as a string; the popup stays open.
		model.DoSendFamilyInvite(val.userInfo.userId.ToString());
	}


	private void OnClickTitle(GameObject go)
	{
		AudioManager.PlayButtonSound();
		// This one title id gets a fixed message. Other ids show their XmlTitle name through the
		// template, and unknown ids show nothing.
		if(go.name == "15000001")
		{
			LabelAlert.Show(XmlModel.GetLanguage("city_chat_title1"), null, 1.5f, 888);
		}
		else
		{
			XmlTitle xml = XmlModel.Get<XmlTitle>(go.name);
			if(xml != null)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("city_chat_title2"), xml.name), null, 1.5f, 888);
			}
		}
	}


}
