/*
 * Shows the legion settings menu as one shared popup. Show creates it once, then stores the
 * caller's handler and the family data. Start labels the grid buttons from language keys and wires
 * their clicks. CommitData relabels the last button by the user's family_place. Buttons check that
 * rank where required, then either report a named event through the handler and close, or open a
 * follow-up dialog whose result leads to the same report-and-close path.
 */
using UnityEngine;

/// <summary>
/// 军团-军团设置弹窗
/// </summary>
public class FamilySettingPopup : Popup
{
	/// <summary>
	/// Only one popup lives at a time; closing clears this so the next Show builds a new one.
	/// </summary>
	private static FamilySettingPopup mInstance;

	//回调事件
	private TypeEventHandler mHandler;
	//模型
	private FamilyListValue mData;

	//列表显示组
	private GameObject mGoButtonGrid;
	//背景
	private GameObject mGoBackground;

	//按钮控制器
	private UIButton[] mBtnControls;
	//按钮文本
	private UILabel[] mLblControls;

	/// <summary>
	/// When true, button index 4 takes the sixth text and CommitData writes to index 4 instead of
	/// 5.
	/// </summary>
	private bool mIsHideLanguageSet = false;//是否隐藏 语言设置 功能

	protected override void Start()
	{
		mGoBackground = UnityHelper.GetObject(this.transform, "Background");

		mGoButtonGrid = UnityHelper.GetObject(this.transform, "ButtonGrid");

		// Buttons and labels are paired by index, so the grid needs at least as many labels as
		// buttons, in the same child order.
		mBtnControls = mGoButtonGrid.GetComponentsInChildren<UIButton>();

		mLblControls = mGoButtonGrid.GetComponentsInChildren<UILabel>();

		for (int i = 0; i < mBtnControls.Length; i++)
		{
			UIEventListener.Get(mBtnControls[i].gameObject).onClick = OnClickControl;

			// With the flag set, index 4 reads key family_setting_control_6. Otherwise index i
			// reads key i+1, so index 0 shows family_setting_control_1.
			if (mIsHideLanguageSet && i == 4)
			{
				mLblControls[i].text = XmlModel.GetLanguage("family_setting_control_" + (i + 2));
			}
			else
			{
				mLblControls[i].text = XmlModel.GetLanguage("family_setting_control_" + (i + 1));
			}
		}


		UnityHelper.GetLabel(transform, "Background/CloseTips").text = XmlModel.GetLanguage("generals_dianjiguanbi");

		// A click on the popup's own object closes it.
		UIEventListener.Get(gameObject).onClick = OnClickClose;

		TweenScale.Begin(mGoButtonGrid, 0.2f, Vector3.one);

		TweenScale.Begin(mGoBackground, 0.2f, Vector3.one);

		base.Start();
	}

	protected override void CommitData()
	{
		// The final button's text depends on rank: family_place 1 gets family_setting_control_6
		// and any other place gets family_member_set_6. The leave confirmation later formats this
		// text.
		if (mData != null)
		{
			if (mIsHideLanguageSet)
			{
				mLblControls[4].text = GlobalModel.GetUser().family_place == 1 ? XmlModel.GetLanguage("family_setting_control_6") : XmlModel.GetLanguage("family_member_set_6");
			}
			else
			{
				mLblControls[5].text = GlobalModel.GetUser().family_place == 1 ? XmlModel.GetLanguage("family_setting_control_6") : XmlModel.GetLanguage("family_member_set_6");
			}
		}
	}

	//点击按钮
	public void OnClickControl(GameObject go)
	{
		AudioManager.PlayButtonSound();

		//申请条件设置 盟长 和 副盟长
		if (go.name == "Button1")
		{
			//判断是否可以执行
			if (GlobalModel.GetUser().family_place != 1 && GlobalModel.GetUser().family_place != 2)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_mengzhuhezhanglaoshezhi"), UnityHelper.GetLabel(go, "Label").text), null, 1.5f, 888);
				return;
			}

			if (mHandler != null)
				mHandler("OpenApplyWin", null);

			OnClickClose();
		}

		//设置内部宣言 盟长
		else if (go.name == "Button2")
		{
			//判断是否可以执行
			if (GlobalModel.GetUser().family_place != 1)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_mengzhushezhi"), UnityHelper.GetLabel(go, "Label").text), null, 1.5f, 888);
				return;
			}

			// This branch does not close the popup. FamilyCreatePopup is prefilled with the
			// current description, and its result goes to ChangeInnerDesc, which closes it.
			FamilyCreatePopup.Show(XmlModel.GetLanguage("family_changeDescTips"), ChangeInnerDesc, null, false, mData.familyVO.Desc);
		}

		//设置加入方式 盟长 和 副盟长
		else if (go.name == "Button3")
		{
			//判断是否可以执行
			if (GlobalModel.GetUser().family_place != 1 && GlobalModel.GetUser().family_place != 2)
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_mengzhuhezhanglaoshezhi"), UnityHelper.GetLabel(go, "Label").text), null, 1.5f, 888);
				return;
			}

			if (mHandler != null)
				mHandler("OpenSetWin", null);
			OnClickClose();
		}

		//群发消息
		else if (go.name == "Button4")
		{
			if (mHandler != null)
				mHandler("SendFamilyMail", null);

			OnClickClose();
		}

		//语言设置
		else if (go.name == "Button5")
		{
			if (mHandler != null)
				mHandler("ChangeLan", null);
			OnClickClose();
		}

		//离开军团
		else if (go.name == "Button6")
		{
			// The confirmation embeds the sixth label as set in CommitData. The callback sends
			// LeaveFamily only when detail is 1, and closes the popup for any answer.
			Alert.Show(string.Format(XmlModel.GetLanguage("family_qurenlikailianmen"), mLblControls[5].text), XmlModel.GetLanguage("com_tips"), 2, null, (int detail) =>
			{
				//是否离开 军团-1 否-2
				if (detail == 1)
				{
					if (mHandler != null)
						mHandler("LeaveFamily", null);
				}
				OnClickClose();
			}, null, null, false);
		}
	}

	//设置内部描述
	private void ChangeInnerDesc(object data)
	{
		// The text from the description dialog becomes the payload of the ChangeInnerDesc event.
		string desc = data.ToString();
		if (mHandler != null)
			mHandler("ChangeInnerDesc", desc);

		OnClickClose();
	}

	//点击关闭面板
	private void OnClickClose(GameObject go = null)
	{
		// Handler and instance are cleared before removal, so no stale callback fires and the next
		// Show instantiates a fresh prefab.
		mHandler = null;
		mInstance = null;

		PopupManager.RemovePopup(gameObject, true);
	}

	//打开界面
	public static void Show(FamilyListValue data, TypeEventHandler handler = null, Transform parent = null)
	{
		// An existing popup is reused. Only a new one is loaded, added to PopupManager and reset
		// to its parent's origin at unit scale.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("FamilySettingPopup", "Family");
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(instance, true, true, parent);

			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale = Vector3.one;

			mInstance = instance.GetComponent<FamilySettingPopup>();
		}

		// Handler and data are replaced on every call, before InvalidNow, so whatever that call
		// triggers sees the new values.
		mInstance.mHandler = handler;
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
}
