/*
 * Shows a talent's name and details for a GeneralsTalentHeadData. The data's spriteName is parsed
 * as an integer id to look up the XmlTalent entry. A tap anywhere on the popup closes it. The
 * display button opens FightShowPopup for the same talent and then closes this popup.
 */
using UnityEngine;

public class GeneralsTalentDescPopup : Popup
{
	private GeneralsTalentHeadData mData;

	//特技名称
	private UILabel mLblName;

	//特技展示
	private UILabel mLblShow;

	//展示特技按钮
	private UIButton mBtnDisplay;

	//头像
	private UIGeneralsTalentHeadItemRenderer mTalent;

	protected override void Start()
	{
		mTalent = UnityHelper.Get<UIGeneralsTalentHeadItemRenderer>(transform, "Talent");
		mLblName = UnityHelper.GetLabel(transform, "name");
		mLblShow = UnityHelper.GetLabel(transform, "show");
		mBtnDisplay = UnityHelper.GetButton(transform, "Display");
		EventDelegate.Add(mBtnDisplay.onClick, OnClickDisplay);
		UnityHelper.GetLabel(mBtnDisplay.transform, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_skillLook");
		// The click handler on the popup's root object means any tap on it closes the popup.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
		{
			OnClose();
		};
		base.Start();
	}

	protected override void CommitData()
	{
		// Nothing is drawn when no data was set, leaving the labels as they are.
		if (mData != null)
		{
			mTalent.Data = mData;
			XmlTalent xmlTalent = XmlModel.Get<XmlTalent>(int.Parse(mData.spriteName));
			mLblName.text = xmlTalent.name;
			mLblShow.text = xmlTalent.details;
		}
	}

	private void OnClickDisplay()
	{
		AudioManager.PlayButtonSound();
		if (mTalent != null && mTalent.Data != null)
		{
			// The talent is looked up again from the renderer's data, which CommitData set to
			// mData.
			XmlTalent xmlTalent = XmlModel.Get<XmlTalent>(int.Parse((mTalent.Data as GeneralsTalentHeadData).spriteName));
			FightShowPopup.Show(xmlTalent);
			OnClose();
		}
	}

	public static void Show(GeneralsTalentHeadData data)
	{
		GameObject GeneralsTalentDescPopup = AssetManager.LoadAtModule("GeneralsTalentDescPopup", "Generals");
		GameObject go = GameObject.Instantiate(GeneralsTalentDescPopup) as GameObject;
		GeneralsTalentDescPopup popup = go.GetComponent<GeneralsTalentDescPopup>();
		PopupManager.AddPopup(go, true,true,null);
		// mData is set after AddPopup and before InvalidNow, so the next CommitData has the data
		// to draw.
		popup.mData = data;
		popup.InvalidNow();
	}
}
