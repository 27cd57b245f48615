/*
 * Renders one message on the family diplomacy board from an AllFamilyBoardValue. CommitData shows
 * either a family sender with emblem and place flag or a plain sender; an index of -1 turns the
 * row into a refresh-only entry with no collider. The Original button switches between msg and a
 * translation, using a cached newMsg or asking the listener with MessageTranslate. Name and icon
 * clicks open the player and family popups.
 */
using System;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
using LitJson;

public class UIFamilyDiplomaticMessageItemRenderer : UIItemRenderer
{
	private GameObject mGoIcon;
	private UISprite mSprIcon1;
	private UISprite mSprIcon2;
	private UISprite mSprIcon3;
	private UILabel mLblFamilyName;
	private UISprite mLblPlaceFlag;
	private UISprite mSprBackground;
	private UILabel mLblMessage;
	private UIButton mBtnOriginal;
	private UILabel mLblOriginal;
	private UIButton mBtnRefresh;
	private BoxCollider mBox;
	
	protected override void Start()
	{
		mGoIcon = UnityHelper.GetObject(transform,"Icon");
		UIEventListener.Get(mGoIcon).onClick = OnClickFamilyIcon;
		mSprIcon1 = UnityHelper.GetSprite(transform, "Icon/icon1");
		mSprIcon2 = UnityHelper.GetSprite(transform, "Icon/icon2");
		mSprIcon3 = UnityHelper.GetSprite(transform, "Icon/icon3");
		
		mLblFamilyName = UnityHelper.GetLabel(transform, "FamilyName");
		UIEventListener.Get(mLblFamilyName.gameObject).onClick = OnClickName;
		mLblPlaceFlag = UnityHelper.GetSprite(transform, "PlaceFlag");
		
		mSprBackground = UnityHelper.GetSprite(transform, "Background");
		
		mLblMessage = UnityHelper.GetLabel(transform, "Message");
		
		mBtnOriginal = UnityHelper.GetButton(transform, "Original");
		EventDelegate.Add(mBtnOriginal.onClick, OnClickOriginal);
		mLblOriginal = UnityHelper.GetLabel(mBtnOriginal, "Label");
		mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
		
		mBtnRefresh = UnityHelper.GetButton(transform, "Refresh");
		EventDelegate.Add(mBtnRefresh.onClick, OnClickRefresh);

		mBox = this.gameObject.GetComponent<BoxCollider>();
		
		base.Start();
	}

	private void OnClickName(GameObject go = null)
	{
		AllFamilyBoardValue value = mData as AllFamilyBoardValue;
		if (value != null)
		{
			PlayerInfoPopup.Show(value.user_id, false ,null);
		}
	}

	/// <summary>
	/// Only senders with a family open the family popup; the listener is then told to close the
	/// message view with CloseDiplomaticMessage.
	/// </summary>
	private void OnClickFamilyIcon(GameObject go = null)
	{
		AllFamilyBoardValue value = mData as AllFamilyBoardValue;
		if (value != null && value.family_id > 0)
		{
			FamilyPublicInformationPopup.Show(null,null,2, value.family_id, null);
			if(eventHandler != null)
				eventHandler("CloseDiplomaticMessage", mData);
		}
	}
	
	private void OnClickOriginal()
	{
		AudioManager.PlayButtonSound();
		// An empty msg has nothing to translate, so an alert is shown and the caption stays
		// unchanged.
		if ((mData as AllFamilyBoardValue).msg == string.Empty)
		{
			LabelAlert.Show(XmlModel.GetLanguage("family_meiyoufanyi"));
			return;
		}
		// The button caption holds the toggle state: the translate caption means the original text
		// is on screen.
		if (mLblOriginal.text == XmlModel.GetLanguage("family_fanyi"))
		{
			mLblOriginal.text = XmlModel.GetLanguage("family_yuanwen");
			// A cached translation is shown at once; if there is none, the listener is asked, and
			// since the caption has already switched, the message keeps its original text until
			// something updates it.
			if((mData as AllFamilyBoardValue).newMsg != null && (mData as AllFamilyBoardValue).newMsg != string.Empty)
			{
				mLblMessage.text = (mData as AllFamilyBoardValue).newMsg;
			}
			else
			{
				if(eventHandler != null)
					eventHandler("MessageTranslate",mData);
			}
		}
		else
		{
			mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
			mLblMessage.text = (mData as AllFamilyBoardValue).msg;
		}
	}
	
	private void OnClickRefresh()
	{
		if (eventHandler != null)
			eventHandler("RefreshMessageList", null);
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			AllFamilyBoardValue value = mData as AllFamilyBoardValue;
			if (value.family_id != 0)
			{
				mSprIcon1.gameObject.SetActive(true);
				mSprIcon2.gameObject.SetActive(true);
				mSprIcon3.gameObject.SetActive(true);
				// huid uses the same three-part comma format as the emblem layers, e.g. "4,2,7"
				// gives 1_4, 2_2 and 3_7.
				string[] iconArray = value.huid.Split(',');
				mSprIcon1.spriteName = "1_" + iconArray[0];
				mSprIcon2.spriteName = "2_" + iconArray[1];
				mSprIcon3.spriteName = "3_" + iconArray[2];
				// The family name sits in square brackets and the nickname follows in red.
				mLblFamilyName.text = "[" + value.pnam + "]"+"  [FF0000]"+value.nickname;
				mLblPlaceFlag.spriteName = "place_" + value.family_place;
				mLblPlaceFlag.gameObject.SetActive(true);
			}
			else
			{
				mSprIcon1.gameObject.SetActive(false);
				mSprIcon2.gameObject.SetActive(false);
				mSprIcon3.gameObject.SetActive(false);
				mLblPlaceFlag.gameObject.SetActive(false);
				mLblFamilyName.text = "[FF0000]" + value.nickname;
			}
			// An index of -1 marks the refresh row: only the refresh button stays visible and the
			// collider is off, so the row itself takes no clicks.
			mGoIcon.SetActive(value.index == -1 ? false:true);
			mLblFamilyName.gameObject.SetActive(value.index == -1 ? false:true);
			mBtnRefresh.gameObject.SetActive(value.index == -1 ? true:false);
			mLblMessage.gameObject.SetActive(value.index == -1 ? false:true);
			// This overrides the branch above, so the flag shows only for normal rows with a
			// family.
			mLblPlaceFlag.gameObject.SetActive(value.index == -1 ? false:value.family_id != 0);
			mBtnOriginal.gameObject.SetActive(value.index == -1 ? false:true);
			mBox.enabled = value.index == -1 ? false:true;
			mSprBackground.gameObject.SetActive(value.isShowBg);
			// isNeedShowNewMsg is used up here: it is cleared after one display, so later redraws
			// of the same data show msg again.
			if(value.isNeedShowNewMsg)
			{
				mLblMessage.text = value.newMsg;
				value.isNeedShowNewMsg = false;
			}
			else
			{
				mLblMessage.text = value.msg;
			}
		}
	}
}
