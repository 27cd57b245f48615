/*
 * Shows a popup for choosing how many coins, from zero up to a cap, to give to the family's
 * current city. Show creates or reuses the single instance and sets the cap. CommitData presets
 * the choice to 1. The slider and the add/subtract buttons then keep the float coinNum, the slider
 * position and the "n/max" label in step. Confirm sends the truncated amount to the family model
 * and closes the popup.
 */
using UnityEngine;

/// <summary>
///   龙城赠送铜钱弹出框
/// </summary>
public class FamilyCityGiveTokenPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The one open popup, or null; Close clears it so the next Show builds a new object.
    /// </summary>
    private static FamilyCityGiveTokenPopup mInstance;

    private FamilyModel mModel = null;

    private UILabel mLblTitle;
    private UILabel mLblNumTitle;
    private UILabel mLblNum;
    private UILabel mLblOK;
    private UILabel mLblCancel;
    private UIButton mBtnSub;
    private UIButton mBtnAdd;
    private UIButton mBtnOK;
    private UIButton mBtnCancel;

    private UISlider mSlider;

    /// <summary>
    /// The cap passed to Show; each button press moves the slider by 1/maxNum.
    /// </summary>
    private int maxNum;
    /// <summary>
    /// The chosen amount, held as a float because the slider sets it as value × maxNum; it is cast
    /// to int wherever it is shown or sent.
    /// </summary>
    private float coinNum;

    /// <summary>
    /// Set by the add/subtract handlers just before they move the slider, so the change handler
    /// keeps their exact count instead of deriving it again from the slider value.
    /// </summary>
    private bool isClickBtn;

    public FamilyCityGiveTokenPopup() { }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblNumTitle = UnityHelper.GetLabel(transform, "NumTitle");
        mLblNum = UnityHelper.GetLabel(transform, "Num");

        mLblOK = UnityHelper.GetLabel(transform, "Btn_give/Label");
        mLblCancel = UnityHelper.GetLabel(transform, "Btn_cancel/Label");

        mLblTitle.text = XmlModel.GetLanguage("family_cityWarMainGiveToken");
        mLblNumTitle.text = XmlModel.GetLanguage("family_cityWarMainGiveTokenTitle");
        mLblOK.text = XmlModel.GetLanguage("com_confirm");
        mLblCancel.text = XmlModel.GetLanguage("com_cancel");

        mBtnSub = UnityHelper.GetButton(transform, "Btn_sub");
        mBtnAdd = UnityHelper.GetButton(transform, "Btn_add");
        mBtnOK = UnityHelper.GetButton(transform, "Btn_give");
        mBtnCancel = UnityHelper.GetButton(transform, "Btn_cancel");

        EventDelegate.Add(mBtnSub.onClick, OnClickSub);
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);

        mSlider = UnityHelper.Get<UISlider>(transform, "ProgressBar");
        EventDelegate.Add(mSlider.onChange, OnChangeSlider);

        base.Start();
    }

    #region 数据更新
    private void OnChangeSlider()
    {
        // Button path: clear the flag and keep coinNum. Drag path: scale the slider, e.g. 0.5 × 40
        // = 20 coins.
        if (isClickBtn)
            isClickBtn = false;
        else
            coinNum = mSlider.value * maxNum;
        mLblNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }
    #endregion

    #region UI响应事件
    private void OnClickSub()
    {
        AudioManager.PlayButtonSound();
        // Stops at zero, so no step goes below the slider's lower end.
        if (coinNum <= 0)
            return;
        isClickBtn = true;
        coinNum--;
        // Moves the slider one step to match; the flag set above keeps the change handler from
        // overwriting coinNum.
        mSlider.value -= 1.0f / maxNum;
        mLblNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }

    private void OnClickAdd()
    {
        AudioManager.PlayButtonSound();
        // Stops at the cap, so coinNum never exceeds maxNum through the buttons.
        if (coinNum >= maxNum)
            return;
        isClickBtn = true;
        coinNum++;
        mSlider.value += 1.0f / maxNum;
        mLblNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        // A drag can leave a fraction such as 0.6, which truncates to 0 and shows the alert
        // instead of sending a request.
        if ((int)coinNum > 0)
        {
            mModel.RequestGiveToken(mModel.nowCityID, (int)coinNum);
            Close();
        }
        else
            Alert.Show(XmlModel.GetLanguage("family_cityWarMainTokenCantNull"));
    }

    private void OnClickCancel()
    {
        AudioManager.PlayButtonSound();
        Close();
    }
    #endregion

    protected override void CommitData()
    {
        // Presets the choice to 1. The label is written directly, and coinNum follows from the
        // slider change handler, e.g. 1/50 × 50 = 1.
        mLblNum.text = "1/" + maxNum.ToString();
        mSlider.value = 1.0f / maxNum;
    }

    #region 界面初始化
    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// 添加显示
    /// </summary>
    public static void Show(int num, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyCityGiveTokenPopup", "Family");
            GameObject res = (GameObject)GameObject.Instantiate(go);
            mInstance = res.GetComponent<FamilyCityGiveTokenPopup>();
            mInstance.Open(parent);
        }
        
        // The cap is set on every call, including one that reuses an open popup, and the display
        // is invalidated so it picks up the new value.
        mInstance.maxNum = num;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// 隐藏显示
    /// </summary>
    public static void Hide()
    {
        if (mInstance != null)
            mInstance.Close();
    }
    #endregion

    protected void OnDestroy()
    {
    }
}
