/*
 * Donation popup for a family tech. A slider plus -/+ buttons pick an amount between 0 and maxNum,
 * and OK passes the whole-number amount to the caller's handler as "techDonate". CommitData works
 * out maxNum from the FamilyModel's daily donation allowance and, for most techs, from the
 * experience still needed to reach the model's tech level. Show reuses a single instance, setting
 * the data and handler before invalidating.
 */
using UnityEngine;

public class FamilyTechPopup : UIAutoCommitBehaviour
{
    #region 控件定义

    private static FamilyTechPopup mInstance;
    private TypeEventHandler eventHandler;
    private FamilyModel mModel;
    private TechValue mData;
    #endregion

    #region 控件定义
    private UILabel mLblTitle;
    private UILabel mLblTodayMax;
    private UILabel mLblCancel;
    private UILabel mLblOK;
    private UILabel mLblTodayMaxNum;
    private UILabel mLblDonateNum;
    private UIButton mBtnSub;
    private UIButton mBtnAdd;
    private UIButton mBtnOK;
    private UIButton mBtnCancel;
    private UISlider mSlider;
    /// <summary>
    /// Upper bound for the amount, set in CommitData.
    /// </summary>
    private int maxNum;
    /// <summary>
    /// The chosen amount is kept as a float because a drag sets it to value * maxNum. It is
    /// truncated to int for display and when sent.
    /// </summary>
    private float coinNum;
    /// <summary>
    /// Set by the -/+ buttons so that the slider change raised by their own value update does not
    /// recompute coinNum.
    /// </summary>
    private bool isClickBtn;
    #endregion
    #region MONO

    protected override void Start()
    {
        mModel = ModelManager.GetModel<FamilyModel>();

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTodayMax = UnityHelper.GetLabel(transform, "Middle/Lbl_todayMax");
        mLblCancel = UnityHelper.GetLabel(transform, "Btn_cancel/Label");
        mLblOK = UnityHelper.GetLabel(transform, "Btn_OK/Label");
        mLblTodayMaxNum = UnityHelper.GetLabel(transform, "Middle/Lbl_todayMaxNum");
        mLblDonateNum = UnityHelper.GetLabel(transform, "Middle/Lbl_donateNum");

        mLblTitle.text = XmlModel.GetLanguage("family_techTitle");
        mLblTodayMax.text = XmlModel.GetLanguage("family_techTodayCan");
        mLblCancel.text = XmlModel.GetLanguage("family_cancel");
        mLblOK.text = XmlModel.GetLanguage("family_ok");
        mBtnSub = UnityHelper.GetButton(transform, "Btn_sub");
        mBtnAdd = UnityHelper.GetButton(transform, "Btn_add");
        mBtnOK = UnityHelper.GetButton(transform, "Btn_OK");
        mBtnCancel = UnityHelper.GetButton(transform, "Btn_cancel");
        EventDelegate.Add(mBtnSub.onClick, OnClickSub);
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
        mSlider = UnityHelper.Get<UISlider>(transform, "coinBar");
        EventDelegate.Add(mSlider.onChange, OnChangeSlider);

        base.Start();
    }
    /// <summary>
    /// On a drag, coinNum = value * maxNum: 0.37 with maxNum 250 gives 92.5, shown as "92/250".
    /// After a button press the flag is consumed instead, and coinNum keeps the exact value the
    /// button set.
    /// </summary>
    private void OnChangeSlider()
    {
        if (isClickBtn)
        {
            isClickBtn = false;
        }
        else
        {  
            coinNum = mSlider.value * maxNum;
        }
        mLblDonateNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }
    /// <summary>
    /// Steps down by one and moves the slider by 1/maxNum to match. It does nothing at 0; Add
    /// mirrors this and stops at maxNum.
    /// </summary>
    private void OnClickSub()
    {
        AudioManager.PlayButtonSound();
        if (coinNum <= 0)
        {
            return;
        }
        isClickBtn = true;
        coinNum--;
        mSlider.value -= 1f / maxNum;
        mLblDonateNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }
    private void OnClickAdd()
    {
        AudioManager.PlayButtonSound();
        if (coinNum >= maxNum)
        {
            return;
        }
        isClickBtn = true;
        coinNum++;
        mSlider.value += 1f / maxNum;
        mLblDonateNum.text = ((int)coinNum).ToString() + "/" + maxNum.ToString();
    }
    /// <summary>
    /// A truncated amount of 0 closes the popup without calling the handler.
    /// </summary>
    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        if ((int)coinNum > 0)
        {
            eventHandler("techDonate", (int)coinNum);
        }
        else
        {
            Close();
        }
    }
    private void OnClickCancel()
    {
        AudioManager.PlayButtonSound();
        Hide();
    }

    #endregion

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Tech id 19000101 is capped only by today's remaining allowance (donateMaxNum -
            // donateCurNum).
            if (mData.tid == 19000101)
            {
                maxNum = mModel.donateMaxNum - mModel.donateCurNum;
            }
            else
            {
                // Otherwise the cap is the experience for levels mData.lv up to levelTechData.lv -
                // 1, minus mData.cur, then limited to the remaining allowance. Example: lv 3 with
                // target 5 and tech_exp 200 and 300, with cur 120, gives 380; with 250 left today,
                // maxNum becomes 250.
                int allExp = 0;
                for (int i = 0; i < mModel.levelTechData.lv-mData.lv; i++)
                {
                    XmlTechExp xml = XmlModel.Get<XmlTechExp>(mData.lv + i);
                    allExp += xml.tech_exp;
                }
                maxNum = allExp-mData.cur;
            
                if (maxNum > mModel.donateMaxNum - mModel.donateCurNum)
                {
                    maxNum = mModel.donateMaxNum - mModel.donateCurNum;
                }
            }
            // Shows the cap against today's remaining allowance, and resets the amount label and
            // the slider to 0.
            mLblTodayMaxNum.text = maxNum.ToString() + "/" + (mModel.donateMaxNum - mModel.donateCurNum).ToString();
            mLblDonateNum.text = "0/" + maxNum.ToString();
            mSlider.value = 0;

        }
    }

    /// <summary>
    /// Drops the handler and the singleton so that the next Show starts fresh.
    /// </summary>
    private void Close()
    {
        eventHandler = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// Unlike the other family popups, this one passes the new object to AddPopup with default
    /// arguments and no parent.
    /// </summary>
    public static void Show(TechValue data, TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("FamilyTechPopup", "Family");
            var obj = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(obj);
            mInstance = obj.GetComponent<FamilyTechPopup>();
        }
        mInstance.mData = data;
        mInstance.eventHandler = handler;
        mInstance.InvalidNow();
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
