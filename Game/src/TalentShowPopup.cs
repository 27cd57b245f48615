/*
 * Shows the talent just gained, taken from CampModel.newTalent: its icon, plus the name and
 * details from the XmlTalent config, with a pop-in scale animation. Show loads the prefab, adds it
 * to PopupManager and calls InvalidNow. Start caches the labels and routes a click anywhere to
 * OnClose, which shrinks the view and then removes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 天赋升级提示框
/// </summary>
public class TalentShowPopup : Popup
{
	private CampModel mModel;
	private List<string> mData;
	private UILabel mLblTitle1;
	private UILabel mLblTitle2;
	private UILabel mLblName;
	private UILabel mLblDesc;
	private UILabel mLblClick;
	private GameObject mView;
	private UIGeneralsTalentHeadItemRenderer mItem;
	protected override void Start()
	{
		mModel = ModelManager.GetModel<CampModel>();
		mView = UnityHelper.GetObject(transform, "View");
		mLblTitle1 = UnityHelper.GetLabel(mView.transform, "title");
		mLblTitle1.text = XmlModel.GetLanguage("camp_upLevel");
		mLblTitle2 = UnityHelper.GetLabel(mView.transform, "title1");
		mLblTitle2.text = XmlModel.GetLanguage("camp_hasNew");
		mLblName = UnityHelper.GetLabel(mView.transform, "name");
		mLblDesc = UnityHelper.GetLabel(mView.transform, "desc");
		mLblClick = UnityHelper.GetLabel(mView.transform, "label");
		mLblClick.text = XmlModel.GetLanguage("camp_clickClose");
		mItem = UnityHelper.Get<UIGeneralsTalentHeadItemRenderer>(mView.transform, "talent");
		UIEventListener.Get(gameObject).onClick = (GameObject go) =>
		{
			OnClose();
		};
		base.Start();
	}

	private void PlayAnimation()
	{
		// Scales from 0 to 1.2 over 0.2 s, then settles back to 1 over another 0.2 s, giving a
		// small overshoot.
		TweenScale tween = TweenScale.Begin(mView.gameObject, 0.2f, new Vector3(1.2f, 1.2f, 1f));
        tween.from = Vector3.zero;
        tween.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tween.onFinished, () =>
        {
            tween = TweenScale.Begin(mView.gameObject, 0.2f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
	}

	protected override void CommitData()
	{
		// Only the first talent id is used, and it also serves as the icon sprite name. A null
		// list leaves the view empty and skips the animation.
		mData = mModel.newTalent;
		if (mData != null)
		{
			GeneralsTalentHeadData data = new GeneralsTalentHeadData();
			data.spriteName = mData[0].ToString();
			mItem.Data = data;
			XmlTalent talent = XmlModel.Get<XmlTalent>(mData[0]);
			mLblName.text = talent.name;
			mLblDesc.text = talent.details;
			PlayAnimation();
		}
	}

    public static void Show()
    {
        GameObject prefab = AssetManager.LoadAtControls("TalentShowPopup");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, true, null);
        TalentShowPopup popup = go.GetComponent<TalentShowPopup>();
        popup.InvalidNow();
    }

	/// <summary>
	/// Replaces the base close: the popup is removed only after the 0.2 s shrink finishes.
	/// </summary>
	protected override void OnClose()
	{
		TweenScale tween = TweenScale.Begin(mView.gameObject, 0.2f, Vector3.zero);
		EventDelegate.Add(tween.onFinished, () =>
		{
			PopupManager.RemovePopup(gameObject, true);
		}, true);
    }
}
