/*
 * Shows a simple popup with a title and a description. Show stores both strings on the new
 * instance, registers it with PopupManager and calls InvalidNow; CommitData then copies the
 * strings into the labels, and the close button removes the popup.
 */
using UnityEngine;
using Message = LitJson.JsonData;

public class GeneralsShowPopup : UIAutoCommitBehaviour
{
	private string title;

	private string desc;

	private UILabel mLblTitle;
	private UILabel mLblDesc;
	private UIButton mBtnClose;

	protected override void Start()
	{
		mLblTitle = UnityHelper.GetLabel(transform, "title");
		mLblDesc = UnityHelper.GetLabel(transform, "desc");
		mBtnClose = UnityHelper.GetButton(transform, "btnClose");
		EventDelegate.Add(mBtnClose.onClick, Close);
		base.Start();
	}

	protected override void CommitData()
	{
		mLblTitle.text = title;
		mLblDesc.text = desc;
	}

	public static void Show(string title, string desc, Transform parent)
	{
		GameObject talentShow = AssetManager.LoadAtModule("GeneralsShowPopup", "Generals");
		GameObject go = GameObject.Instantiate(talentShow) as GameObject;
		GeneralsShowPopup popup = go.GetComponent<GeneralsShowPopup>();
		popup.title = title;
		popup.desc = desc;
		PopupManager.AddPopup(go,true,false,parent);
		popup.InvalidNow();
	}

	private void Close()
	{
		PopupManager.RemovePopup(gameObject,true);
	}
}
