/*
 * Collects a new family short name from a text input and reports it through the TypeEventHandler
 * that the parent assigns via the Handler property. Confirm shows a localized alert instead of
 * reporting when the entry is empty or holds a square bracket, a comma (ASCII or full-width), a
 * full-width bracket or a space. A valid entry is sent as "ConfirmChangeFamilyShortName" with the
 * text as data. Close clears the input and sends "CloseChangeFamilyShortName" with null data.
 */
using System;
using UnityEngine;

public class FamilyNameSetController : Controller
{
	private TypeEventHandler mHandler;

	private UIInput mInput;

	private UILabel mLblInput;

	protected override void Start()
	{
		this.mInput = UnityHelper.Get<UIInput>(base.transform, "Input");
		this.mLblInput = UnityHelper.GetLabel(base.transform, "Input/Label");
		this.mLblInput.text = XmlModel.GetLanguage("family_shurujiancheng");
		UnityHelper.GetLabel(base.transform, "Title/Label").text = XmlModel.GetLanguage("family_xiugaijiancheng");
		UnityHelper.GetLabel(base.transform, "Confirm/Label").text = XmlModel.GetLanguage("com_confirm");
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Confirm").onClick, new EventDelegate.Callback(this.OnClickConfirm));
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Close").onClick, new EventDelegate.Callback(this.OnClickClose));
		base.Start();
	}

	private void OnClickClose()
	{
		this.mInput.value = string.Empty;
		this.mHandler("CloseChangeFamilyShortName", null);
	}

	private void OnClickConfirm()
	{
		// Without a handler Confirm does nothing at all, not even validation.
		if (this.mHandler != null)
		{
			if (this.mInput.value == string.Empty)
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_xianshurujiancheng"), null, 1.5f, 888);
				return;
			}
			// IndexOfAny gives -1 only when none of the listed characters occurs; for example "AB
			// C" returns 2 (the space) and is rejected.
			int num = this.mInput.value.IndexOfAny(new char[]
			{
				'[',
				']',
				',',
				'，',
				'【',
				'】',
				' '
			});
			if (num != -1)
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_jianchengfeifa"), null, 1.5f, 888);
			}
			else
			{
				this.mHandler("ConfirmChangeFamilyShortName", this.mInput.value);
			}
		}
	}

	public TypeEventHandler Handler
	{
		get
		{
			return this.mHandler;
		}
		set
		{
			this.mHandler = value;
		}
	}
}
