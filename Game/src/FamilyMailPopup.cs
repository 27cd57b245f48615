/*
 * Lets the player compose a family mail in a singleton popup. Start fills the labels from language
 * entries and wires the buttons; OK sends the title and body through MailModel and closes, or
 * shows an alert when either field is empty. Show builds the popup from its prefab on first use,
 * and Close or Hide clear the singleton so a later Show creates a fresh one.
 */
using UnityEngine;

public class FamilyMailPopup : UIAutoCommitBehaviour
{
    private static FamilyMailPopup mInstance;
    private MailModel mMailModel;

    private UILabel mLblTitle;
    private UILabel mLblMailTitle;
    private UILabel mLblTarget;
    private UILabel mLblMainTitle;
    private UILabel mLblCancel;
    private UILabel mLblOK;
    private UIInput mInputTitle;
    private UIInput mInputDesc;
    private UIButton mBtnCancel;
    private UIButton mBtnOK;


    protected override void Start()
    {
        mMailModel = ModelManager.GetModel<MailModel>();

        mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
        mLblMailTitle = UnityHelper.GetLabel(this.transform, "MailTitle");
        mLblTarget = UnityHelper.GetLabel(this.transform, "Target");
        mLblMainTitle= UnityHelper.GetLabel(this.transform, "MainTitle");
        mLblCancel = UnityHelper.GetLabel(this.transform, "Btn_cancel/Label");
        mLblOK = UnityHelper.GetLabel(this.transform, "Btn_OK/Label");
        mLblTitle.text = XmlModel.GetLanguage("family_mailTopTitle");
        mLblMailTitle.text = XmlModel.GetLanguage("family_mailTitle");
        mLblTarget.text = XmlModel.GetLanguage("family_mailTarget");
        mLblMainTitle.text = XmlModel.GetLanguage("family_mainTitle");
        mLblCancel.text = XmlModel.GetLanguage("family_cancel");
        mLblOK.text = XmlModel.GetLanguage("family_ok");

        mInputTitle = UnityHelper.Get<UIInput>(this.transform, "InputTitle");
        mInputDesc = UnityHelper.Get<UIInput>(this.transform, "InputDesc");
        mBtnCancel = UnityHelper.GetButton(this.transform, "Btn_cancel");
        mBtnOK = UnityHelper.GetButton(this.transform, "Btn_OK");

        EventDelegate.Add(mBtnCancel.onClick, OnClickClose);
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();

        // Both fields must be non-empty; the popup stays open with an alert otherwise.
        if (mInputTitle.value != string.Empty && mInputDesc.value != string.Empty)
        {
            mMailModel.ResquestGetFamilyEmail(mInputTitle.value, mInputDesc.value);
            // Hide closes the instance held in mInstance, which is this popup while it is open.
            Hide();
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("family_none_tips"), string.Empty, 1, null, null, null, null, false);
        }
    }

    /// <summary>
    /// Nothing to commit; the popup holds no data beyond its inputs.
    /// </summary>
    protected override void CommitData()
    {
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        // Cleared before removal so the next Show builds a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyMailPopup", "Family");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            mInstance = obj.GetComponent<FamilyMailPopup>();
            mInstance.Open(parent);
        }

        // Called on every Show, including when the popup is already open.
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
            mInstance.Close();
    }

    protected void OnDestroy()
    {
    }
}
