/*
 * Shows a notice fetched from BigMapModel, lets the user edit and resubmit it when allowed, and
 * switches between the text and a translation from ChatModel. Start requests the notice, and
 * OnGetNoticeSucceed fills the label. The label itself carries the UIInput, so edits land in
 * mText, and Confirm sends that text when it differs from the stored content. The first translate
 * click sends a request; later clicks swap the two texts without asking again.
 */
using System;
using UnityEngine;

/// <summary>
/// 国王公告
/// </summary>
public class BigMapPalaceNoticePopup : UIScriptBehaviour
{
	private UILabel mTitle;
	private UILabel mText;
	private UIInput mInput;
	private BoxCollider mInputBox;
	private UIButton mEdit;
	private UIButton mConfirm;
	private UILabel mTranslate;
	/// <summary>
	/// Holds whichever text is not on screen, the original or the translation; it stays null until
	/// a translation arrives, which tells OnClickTranslate to request one.
	/// </summary>
	private string mTextBackup;
	private BigMapModel mModel;
	private ChatModel mChatModel;
	/// <summary>
	/// 1 while the original is shown and 2 while the translation is; it is also the suffix of the
	/// translate label's language key.
	/// </summary>
	private int mTranslateType = 1;

    /// <summary>
    /// 模块启动时调用
    /// </summary>
	override protected void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Title/Label");
		mTitle.text = XmlModel.GetLanguage("bigmap_guowanggonggao");
		mText = UnityHelper.GetLabel(transform, "Text/Label");
		mInput = mText.GetComponent<UIInput>();
		mInputBox = mText.GetComponent<BoxCollider>();
		mEdit = UnityHelper.GetButton(transform, "Edit");
		mConfirm = UnityHelper.GetButton(transform, "Confirm");
		mTranslate = UnityHelper.GetLabel(transform, "Translate");
		mTranslate.text = XmlModel.GetLanguage("city_chat_translate1");
		UnityHelper.SetLabelText(mEdit.transform, "Label", "bigmap_bianji");
		UnityHelper.SetLabelText(mConfirm.transform, "Label", "bigmap_queding");

		UIButton close = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(mEdit.onClick, OnClickEdit);
		EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(close.onClick, OnClickClose);
		UIEventListener.Get(mTranslate.gameObject).onClick = OnClickTranslate;

		mModel = ModelManager.GetModel<BigMapModel>();
		mModel.AddObserver("GetNoticeSucceed", OnGetNoticeSucceed);
		mModel.AddObserver("UpdateNoticeSucceed", OnUpdateNoticeSucceed);
		mModel.DoGetNotice();
		mChatModel = ModelManager.GetModel<ChatModel>();
		mChatModel.AddObserver("MessageTranslateSucceed", OnTranslateSucceed);

		base.Start();
	}

    /// <summary>
    /// 当对象销毁时调用
    /// </summary>
	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetNoticeSucceed", OnGetNoticeSucceed);
			mModel.RemoveObserver("UpdateNoticeSucceed", OnUpdateNoticeSucceed);
			mChatModel.RemoveObserver("MessageTranslateSucceed", OnTranslateSucceed);
		}
	}

    /// <summary>
    /// 获取国王公告成功事件
    /// </summary>
    /// <param name="data"></param>
    private void OnGetNoticeSucceed(object data)
    {
        mData = data;
        BigMapWangChengNoticeValue val = data as BigMapWangChengNoticeValue;
        // Literal backslash-n sequences become line breaks, and null content shows as empty text;
        // Edit appears only for status 1.
        mText.text = val.content == null ? string.Empty : val.content.Replace("\\n", "\n");
        mEdit.gameObject.SetActive(val.status == 1);
    }

    /// <summary>
    /// 更新信息成功事件
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateNoticeSucceed(object data)
    {
        Alert.Show(XmlModel.GetLanguage("bigmap_xiugaichenggong"), string.Empty, 1);
        // After a save, editing is locked and the translation state is reset, so the next
        // translate click requests a translation of the saved text.
        mInputBox.enabled = false;
        mConfirm.gameObject.SetActive(false);
        mEdit.gameObject.SetActive(true);
        mTranslate.gameObject.SetActive(true);
        mTranslateType = 1;
        mTextBackup = null;
        mTranslate.text = XmlModel.GetLanguage("city_chat_translate1");
    }

    /// <summary>
    /// 翻译成功事件
    /// </summary>
    /// <param name="data"></param>
    private void OnTranslateSucceed(object data)
    {
        mTranslateType = 2;
        mTextBackup = mText.text;
        // "#" in the reply turns back into line breaks, mirroring the encoding in
        // OnClickTranslate.
        mText.text = data.ToString().Replace("#", "\n");
        mTranslate.text = XmlModel.GetLanguage("city_chat_translate2");
    }

	private void OnClickEdit()
	{
		AudioManager.PlayButtonSound();
		// Enabling the collider lets the label's UIInput take clicks; translate is hidden while
		// editing.
		mInputBox.enabled = true;
		mConfirm.gameObject.SetActive(true);
		mEdit.gameObject.SetActive(false);
		mTranslate.gameObject.SetActive(false);
		// If the translation is on screen, the original from mTextBackup is loaded for editing
		// instead.
		mInput.value = mTranslateType != 1 ? mTextBackup : mText.text;
		mInput.isSelected = true;
	}

	private void OnClickConfirm()
	{
		AudioManager.PlayButtonSound();
		BigMapWangChengNoticeValue val = mData as BigMapWangChengNoticeValue;
		// The update is sent only when the text differs from the content last received.
		if (mText.text != val.content)
		{
			mModel.DoUpdateNotice(mText.text);
		}
	}

	private void OnClickTranslate(GameObject go)
	{
		if (mTextBackup == null)
		{
			// Line breaks are sent as "#" and restored in OnTranslateSucceed.
			string context = mText.text.Replace("\n", "#");
			mChatModel.DoMessageTranslate(context);
		}
		else
		{
			string tempText = mText.text;
			mText.text = mTextBackup;
			mTextBackup = tempText;
			// Toggles between 1 and 2; for example, 2 becomes 1 and the label uses
			// city_chat_translate1.
			mTranslateType = mTranslateType == 2 ? 1 : 2;
			mTranslate.text = XmlModel.GetLanguage("city_chat_translate" + mTranslateType);
		}
	}

    /// <summary>
    /// 关闭模块
    /// </summary>
	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
        // Destroying the object runs OnDestroy, which removes the observers.
        GameObject.Destroy(gameObject);
	}
}
