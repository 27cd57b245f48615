/*
 * Renders one saved map bookmark with an icon by mark type, a name, and its coordinates. Delete
 * and Goto buttons pass the bookmark to eventHandler, leaving the removing and moving to whoever
 * handles those events.
 */
using UnityEngine;

public class UIBigMapMarkRender : UIItemRenderer
{
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mPosition;
	
	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		mPosition = UnityHelper.GetLabel(transform, "Position");
		UIButton btnDelete = UnityHelper.GetButton(transform, "Delete");
		UIButton btnGoto = UnityHelper.GetButton(transform, "Goto");
		
		EventDelegate.Add(btnDelete.onClick, OnClickDelete);
		EventDelegate.Add(btnGoto.onClick, OnClickGoto);
		
		UnityHelper.SetLabelText(transform, "Delete/Label", "bigmap_shanchu");
		UnityHelper.SetLabelText(transform, "Goto/Label", "bigmap_qianwang");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		BigMapMarkValue mark = mData as BigMapMarkValue;
		mIcon.spriteName = "mark_" + mark.type;
		
		// The name joins nickname and gname. It gets a bracketed family prefix only when
		// family_name is not the empty string.
		string name = mark.nickname + mark.gname;
		if (mark.family_name != string.Empty)
		{
			name = "[" + mark.family_name + "]" + name;
		}
		
		mName.text = name;
		// The language entry is a format string that takes x and y as its two arguments.
		mPosition.text = string.Format(XmlModel.GetLanguage("bigmap_didian"), mark.x, mark.y);
	}
	
	private void OnClickDelete()
	{
		AudioManager.PlayButtonSound();
		eventHandler(OnTriggerArgs.Delete, mData);
	}
	
	private void OnClickGoto()
	{
		AudioManager.PlayButtonSound();
		eventHandler(OnTriggerArgs.Goto, mData);
	}
}
