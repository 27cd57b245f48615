/*
 * Shows a singleton text-entry popup, either for creating a family or for changing the family
 * description. On first Show the prefab is chosen by comparing the label with the localized
 * family_changeDescTips text. Show stores the label, handler, mode and default text and calls
 * InvalidNow, and CommitData copies them into the widgets. OK passes non-empty input to the stored
 * handler and closes, while Cancel just closes.
 */
using System;
using UnityEngine;


public class FamilyCreatePopup : UIAutoCommitBehaviour
{
    private static FamilyCreatePopup mInstance;
    private string strLabel;


    private UILabel mLblTitle;

    private UILabel mLblDesc;

    private UILabel mLblCost;

    private UIInput mInput;

    private UIButton mBtnOK;

    private UIButton mBtnCancel;

    private UILabel mLblOK;

    private UILabel mLblCancel;

    private UIButton mBtnRandomName;

    private bool isCreateFamily;

    private UILabel mLblInput;

    private UILabel mLblShow;

    private string mDefalutDesc;

    private EventHandler mHandler;

    protected override void Start()
    {
        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        mBtnOK = UnityHelper.GetButton(transform, "BtnOK");
        mBtnCancel = UnityHelper.GetButton(transform, "BtnCancel");
        mBtnRandomName = UnityHelper.GetButton(transform, "Btn_random");
        // The random-name button stays hidden in every mode.
        mBtnRandomName.gameObject.SetActive(false);
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblDesc = UnityHelper.GetLabel(transform, "LblDesc");
        mLblCost = UnityHelper.GetLabel(transform, "LblCost");
        mLblOK = UnityHelper.GetLabel(transform, "BtnOK/Label");
        mLblCancel = UnityHelper.GetLabel(transform, "BtnCancel/Label");
        mLblTitle.text = XmlModel.GetLanguage("family_hint");
        mLblOK.text = XmlModel.GetLanguage("family_ok");
        mLblCancel.text = XmlModel.GetLanguage("family_cancel");

        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);

        EventDelegate.Add(mInput.onSubmit, OnOutKeyBord);
        mLblInput = UnityHelper.GetLabel(transform, "Input/Label");
        mLblShow = UnityHelper.GetLabel(transform, "Label");
        // The input's own label is hidden, and the separate Label widget shows the text, which
        // OnOutKeyBord updates on submit.
        mLblInput.gameObject.SetActive(false);
        mLblShow.gameObject.SetActive(true);

        base.Start();
    }

    protected override void CommitData()
    {
        // An empty label leaves the prefab's description text as it is. The input is always reset
        // to the default text, which Show sets to "" when none is passed.
        if (strLabel != string.Empty)
        {
            mLblDesc.text = strLabel;
        }
        mInput.value = mDefalutDesc;
        if (isCreateFamily)
        {
            mBtnRandomName.gameObject.SetActive(false);
            mLblCost.text = XmlModel.GetLanguage("family_create_cost");
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        // Clearing these fields and mInstance means the next Show creates a new instance with
        // default values.
        strLabel = string.Empty;
        isCreateFamily = false;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(string label, EventHandler handler = null, Transform parent = null, bool isCreateFamily = false, string defalutDesc = "")
    {
        if (mInstance == null)
        {
            // The prefab is chosen only when a new instance is created, so a Show while one is
            // open reuses its prefab whatever the label.
            if (label == XmlModel.GetLanguage("family_changeDescTips"))
            {
                var go = AssetManager.LoadAtModule("FamilyChangeDescPopup", "Family");
                var prefab = GameObject.Instantiate(go);
                mInstance = prefab.GetComponent<FamilyCreatePopup>();
            }
            else
            {
                var go = AssetManager.LoadAtModule("FamilyCreatePopup", "Family");
                var prefab = GameObject.Instantiate(go);
                mInstance = prefab.GetComponent<FamilyCreatePopup>();
            }
         
            mInstance.Open(parent);
        }
        mInstance.isCreateFamily = isCreateFamily;
        mInstance.strLabel = label;
        mInstance.mHandler = handler;
        mInstance.mDefalutDesc = defalutDesc;

        mInstance.InvalidNow();
    }

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        var val = mInput.value;
       
        // Empty input shows an alert and keeps the popup open. Any other text closes the popup
        // after the handler, if it is set and the popup is not in create mode, receives the raw
        // text.
        if (val == string.Empty)
        {
            Alert.Show(XmlModel.GetLanguage("family_none_tips"));
        }
        else
        {
            if (isCreateFamily)
            {
            }
            else
            {
                if (mHandler != null)
                {
                    mHandler(val);
                }
            }
            Hide();
        }
    }

    private void OnClickCancel()
    {
        AudioManager.PlayButtonSound();
        Hide();
    }


    private void OnOutKeyBord()
    {
        // Copies the submitted text into the visible label, because the input's own label is
        // hidden.
        mLblShow.text = mInput.value;
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    protected void OnDestroy()
    {
    }
}
