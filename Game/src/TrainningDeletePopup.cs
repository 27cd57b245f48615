/*
 * Lets the player pick how many units of one soldier type to dismiss, from zero up to the owned
 * count, and sends that count to the training model on confirm. Show sets soldierData before Start
 * reads it. The +/- buttons and the slider keep mSliderNum and the slider in step, and the confirm
 * button stays disabled while the count is zero.
 */
using UnityEngine;
using System;

public class TrainningDeletePopup : Popup
{
    private const int DEFAULT_CHANGE = 1;
    [SerializeField][Tooltip("解雇士兵拖动条")]
    private UISlider mDeleteSlider;
    [SerializeField][Tooltip("解雇士兵拖动条标签")]
    private UILabel mLbSlider;
    [SerializeField][Tooltip("确认解雇按钮")]
    private UIButton mBtnYes;

    private ArenaTrainSoldierValue soldierData;
    /// <summary>
    /// Units chosen for dismissal, kept within 0 to soldierData.data.num.
    /// </summary>
    private int mSliderNum;
    private TrainingModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TrainingModel>();

        UIButton btnClose = UnityHelper.GetButton(this.transform, "btnClose");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIEventListener.Get(this.gameObject).onClick = (go) => { OnClose(); };

        UILabel lbTitle = UnityHelper.GetLabel(this.transform, "lbTitle");
        lbTitle.text = XmlModel.GetLanguage("com_tips");

        UILabel lbText = UnityHelper.GetLabel(this.transform, "lbText");
        lbText.text = FormatString("arena_delete_text", soldierData.xml.name);

        EventDelegate.Add(mDeleteSlider.onChange, OnSliderChange);
        UIButton btnAddSlider = UnityHelper.GetButton(mDeleteSlider, "btnAdd");
        EventDelegate.Add(btnAddSlider.onClick, () => { OnChangeSlider(DEFAULT_CHANGE); });
        UIButton btnSubSlider = UnityHelper.GetButton(mDeleteSlider, "btnSub");
        EventDelegate.Add(btnSubSlider.onClick, () => { OnChangeSlider(-DEFAULT_CHANGE); });
        // The slider starts at 0 and the confirm button starts disabled, so confirming needs an
        // explicit choice.
        mDeleteSlider.value = 0;

        UIButton btnNo = UnityHelper.GetButton(this.transform, "btnNo");
        EventDelegate.Add(btnNo.onClick, OnClose);
        UILabel lbNo = UnityHelper.GetLabel(btnNo, "Label");
        lbNo.text = XmlModel.GetLanguage("com_cancel");

        mBtnYes.isEnabled = false;
        EventDelegate.Add(mBtnYes.onClick, () =>
        {
            // The chosen count is sent and the popup closes without waiting for a result.
            mModel.DeleteSoldier(soldierData.id, mSliderNum);
            OnClose();
        });
        UILabel lbYes = UnityHelper.GetLabel(mBtnYes, "Label");
        lbYes.text = XmlModel.GetLanguage("com_confirm");
    }

    private string FormatString(string xml, string arg1, string arg2 = null)
    {
        if (arg2 == null)
        {
            return String.Format(XmlModel.GetLanguage(xml), arg1);
        }
        return String.Format(XmlModel.GetLanguage(xml), arg1, arg2);
    }

    /// <summary>
    /// Clamps the step to 0..owned count and sets mSliderNum before moving the slider, so
    /// OnSliderChange keeps the exact integer.
    /// </summary>
    private void OnChangeSlider(int num)
    {
        AudioManager.PlayButtonSound();
        int newNum = mSliderNum + num;
        if (0 > newNum)
        {
            newNum = 0;
        }
        if (soldierData.data.num < newNum)
        {
            newNum = soldierData.data.num;
        }

        mSliderNum = newNum;
        mDeleteSlider.value = (float)newNum / soldierData.data.num;
        mBtnYes.isEnabled = !(0 == mSliderNum);
    }

    private void OnSliderChange()
    {
        // As in the training popup, the count is only replaced on a change of at least 1 or at
        // zero, which guards button-set values against float rounding.
        float num = mDeleteSlider.value * soldierData.data.num;
        if (Math.Abs(num - mSliderNum) >= 1f || num == 0)
        {
            mSliderNum = (int)num;
        }

        mLbSlider.text = FormatString("arena_format", mSliderNum.ToString(), soldierData.data.num.ToString());
        mBtnYes.isEnabled = !(0 == mSliderNum);
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
    }

    /// <summary>
    /// The soldier is assigned after Instantiate and before Start runs; the popup is skipped if the
    /// template is missing.
    /// </summary>
    public static void Show(ArenaTrainSoldierValue soldierData)
    {
        GameObject goTemplate = AssetManager.LoadAtModule("TrainningDeletePopup", "Training");
        if (null == goTemplate)
        {
            return;
        }
        GameObject goPopup = UnityEngine.Object.Instantiate(goTemplate) as GameObject;
        PopupManager.AddPopup(goPopup, true, true);
        TrainningDeletePopup popup = goPopup.GetComponent<TrainningDeletePopup>();
        popup.soldierData = soldierData;
    }
}
