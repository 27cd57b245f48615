/*
 * Edits a family's join settings, the minimum join level and an is_check type from 1 to 3, in a
 * single shared dialog. Show instantiates the prefab and registers it with PopupManager only on
 * its first call; each call stores the data and handler and calls InvalidNow. CommitData copies
 * the data into the working fields level and type, which the arrow buttons change within their
 * bounds. OK sends a new FamilySetWinData as "changeSet" and hides the dialog; Cancel hides it
 * without sending. Hide clears the handler and the instance, so the next Show builds a new dialog.
 */
using System;
using UnityEngine;

public class FamilySetPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// The one live dialog; null means Show must instantiate the prefab.
	/// </summary>
	private static FamilySetPopup mInstance;

	private TypeEventHandler eventHandler;

	private FamilySetWinData mData;

	private UILabel mLblTitle;

	private UILabel mLblSetLevel;

	private UILabel mLblLevel;

	private UILabel mLblSetType;

	private UILabel mLblType;

	private UILabel mLblOK;

	private UILabel mLblCancel;

	private UIButton mBtnLevelLeft;

	private UIButton mBtnLevelRight;

	private UIButton mBtnSetLeft;

	private UIButton mBtnSetRight;

	private UIButton mBtnOK;

	private UIButton mBtnCancel;

	/// <summary>
	/// These working copies are edited by the arrows, while mData itself is never changed.
	/// </summary>
	private int level;

	private int type;

	protected override void Start()
	{
		this.mLblTitle = UnityHelper.GetLabel(base.transform, "Title");
		this.mLblSetLevel = UnityHelper.GetLabel(base.transform, "Level/SetLevel");
		this.mLblLevel = UnityHelper.GetLabel(base.transform, "Level/Level");
		this.mLblSetType = UnityHelper.GetLabel(base.transform, "Set/SetType");
		this.mLblType = UnityHelper.GetLabel(base.transform, "Set/Type");
		this.mLblOK = UnityHelper.GetLabel(base.transform, "Btn_OK/Label");
		this.mLblCancel = UnityHelper.GetLabel(base.transform, "Btn_Cancel/Label");
		this.mLblTitle.text = XmlModel.GetLanguage("family_setion");
		this.mLblSetLevel.text = XmlModel.GetLanguage("family_setMinLevel");
		this.mLblSetType.text = XmlModel.GetLanguage("family_setion");
		this.mLblOK.text = XmlModel.GetLanguage("family_ok");
		this.mLblCancel.text = XmlModel.GetLanguage("family_cancel");
		this.mBtnLevelLeft = UnityHelper.GetButton(base.transform, "Level/BtnLeft");
		this.mBtnLevelRight = UnityHelper.GetButton(base.transform, "Level/BtnRight");
		this.mBtnSetLeft = UnityHelper.GetButton(base.transform, "Set/BtnLeft");
		this.mBtnSetRight = UnityHelper.GetButton(base.transform, "Set/BtnRight");
		this.mBtnOK = UnityHelper.GetButton(base.transform, "Btn_OK");
		this.mBtnCancel = UnityHelper.GetButton(base.transform, "Btn_Cancel");
		EventDelegate.Add(this.mBtnLevelLeft.onClick, new EventDelegate.Callback(this.OnClickLevelLeft));
		EventDelegate.Add(this.mBtnLevelRight.onClick, new EventDelegate.Callback(this.OnClickLevelRight));
		EventDelegate.Add(this.mBtnSetLeft.onClick, new EventDelegate.Callback(this.OnClickSetLeft));
		EventDelegate.Add(this.mBtnSetRight.onClick, new EventDelegate.Callback(this.OnClickSetRight));
		EventDelegate.Add(this.mBtnOK.onClick, new EventDelegate.Callback(this.OnClickOK));
		EventDelegate.Add(this.mBtnCancel.onClick, new EventDelegate.Callback(this.OnClickCancel));
		base.Start();
	}

	private void OnClickLevelLeft()
	{
		AudioManager.PlayButtonSound();
		XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(23000002);
		if (xmlBuild != null)
		{
			// The lower bound is the open_point of XmlBuild row 23000002, and the button does
			// nothing when that row is missing. With open_point 10, level 10 shows an alert and
			// level 11 drops to 10.
			if (this.level <= xmlBuild.open_point)
			{
				Alert.Show(string.Format(XmlModel.GetLanguage("family_setMinLevelTips"), xmlBuild.open_point), string.Empty, 1, null, null, null, null, false);
			}
			else
			{
				this.level--;
				this.mLblLevel.text = this.level.ToString();
			}
		}
	}

	private void OnClickLevelRight()
	{
		AudioManager.PlayButtonSound();
		// The upper bound is Config.MaxLevel, and at that bound an alert shows instead.
		if (this.level >= Config.MaxLevel)
		{
			Alert.Show(string.Format(XmlModel.GetLanguage("family_setMaxLevelTips"), Config.MaxLevel), string.Empty, 1, null, null, null, null, false);
		}
		else
		{
			this.level++;
			this.mLblLevel.text = this.level.ToString();
		}
	}

	private void OnClickSetLeft()
	{
		AudioManager.PlayButtonSound();
		// Left cycles the type downward through 1 to 3 and wraps, so 2 goes to 1 and 1 goes to 3.
		if (this.type == 1)
		{
			this.type = 3;
		}
		else
		{
			this.type--;
		}
		this.mLblType.text = XmlModel.GetLanguage("family_set" + this.type.ToString());
	}

	private void OnClickSetRight()
	{
		AudioManager.PlayButtonSound();
		// Right wraps the other way, so 3 goes to 1.
		if (this.type == 3)
		{
			this.type = 1;
		}
		else
		{
			this.type++;
		}
		this.mLblType.text = XmlModel.GetLanguage("family_set" + this.type.ToString());
	}

	private void OnClickOK()
	{
		AudioManager.PlayButtonSound();
		// A new object carries the result, so the caller's FamilySetWinData stays unchanged.
		FamilySetWinData familySetWinData = new FamilySetWinData();
		familySetWinData.is_check = this.type;
		familySetWinData.level = this.level;
		if (this.eventHandler != null)
		{
			this.eventHandler("changeSet", familySetWinData);
		}
		// Hide runs after the handler call because Close clears eventHandler.
		FamilySetPopup.Hide();
	}

	private void OnClickCancel()
	{
		AudioManager.PlayButtonSound();
		FamilySetPopup.Hide();
	}

	protected override void CommitData()
	{
		// With null data the working values and labels keep whatever they held before.
		if (this.mData != null)
		{
			this.level = this.mData.level;
			this.type = this.mData.is_check;
			this.mLblLevel.text = this.mData.level.ToString();
			this.mLblType.text = XmlModel.GetLanguage("family_set" + this.mData.is_check.ToString());
		}
	}

	private void Open(Transform parent = null)
	{
		// This is called once, when Show creates the dialog; later Show calls only refresh the
		// data.
		PopupManager.AddPopup(base.gameObject, true, true, parent);
	}

	private void Close()
	{
		this.eventHandler = null;
		// Clearing the instance makes the next Show load the prefab again.
		FamilySetPopup.mInstance = null;
		PopupManager.RemovePopup(base.gameObject, true);
	}

	public static void Show(FamilySetWinData data, TypeEventHandler handler = null, Transform parent = null)
	{
		if (FamilySetPopup.mInstance == null)
		{
			GameObject gameObject = AssetManager.LoadAtModule("FamilySetPopup", "Family");
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			FamilySetPopup.mInstance = gameObject2.GetComponent<FamilySetPopup>();
			// The dialog is registered before its data is set; InvalidNow below then applies the
			// data.
			FamilySetPopup.mInstance.Open(parent);
		}
		FamilySetPopup.mInstance.mData = data;
		FamilySetPopup.mInstance.eventHandler = handler;
		FamilySetPopup.mInstance.InvalidNow();
	}

	public static void Hide()
	{
		if (FamilySetPopup.mInstance != null)
		{
			FamilySetPopup.mInstance.Close();
		}
	}

	protected void OnDestroy()
	{
	}
}
