/*
 * Popup for claiming the family temple box. Show sets a state code and a count, and CommitData
 * turns them into the claim button's enabled state and text plus the two reward amounts. The claim
 * button only sends RequestGetTempleBox to the FamilyModel. The view itself changes only when Show
 * is called again.
 */
using UnityEngine;

public class FamilyTempleBoxPopup : UIAutoCommitBehaviour
{
    #region 控件定义

    private static FamilyTempleBoxPopup mInstance;
    /// <summary>
    /// State code: only 1 enables claiming, 2 switches the button text to the claimed text, and 0
    /// and 3 leave the button disabled with the normal text.
    /// </summary>
    private int state;
    /// <summary>
    /// Count that scales both rewards.
    /// </summary>
    private int num;

    private GameObject mGoGX;
    private GameObject mGoGOLD;
    private UIButton mBtnClose;
    private UIButton mBtnGet;

    private UILabel mLblTitle;
    private UILabel mLblGX;
    private UILabel mLblGXName;
    private UILabel mLblGOLD;
    private UILabel mLblGOLDName;
    private UILabel mLblGet;
    private UILabel mLblDesc;
    #endregion
    #region MONO

    protected override void Start()
    {
        mGoGX = UnityHelper.GetObject(transform, "GX");
        mGoGOLD = UnityHelper.GetObject(transform, "GOLD");
        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mBtnGet = UnityHelper.GetButton(transform, "Btn");

        EventDelegate.Add(mBtnClose.onClick, Close);
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);

        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblGX = UnityHelper.GetLabel(transform, "GX/Num");
        mLblGXName = UnityHelper.GetLabel(transform, "GX/Name");
        mLblGOLD = UnityHelper.GetLabel(transform, "GOLD/Num");
        mLblGOLDName = UnityHelper.GetLabel(transform, "GOLD/Name");
        mLblGet = UnityHelper.GetLabel(transform, "Btn/Label");
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");

        mLblGXName.text = XmlModel.GetLanguage("family_templeBoxAwardGX");
        mLblGOLDName.text = XmlModel.GetLanguage("family_templeBoxAwardGold");
        mLblTitle.text = XmlModel.GetLanguage("family_templeBoxTitle");
        mLblDesc.text = XmlModel.GetLanguage("family_templeBoxDesc");
        base.Start();
    }

    /// <summary>
    /// Sends the claim request and leaves the view as it is until Show supplies a new state.
    /// </summary>
    private void OnClickGet()
    {
        AudioManager.PlayButtonSound();
        ModelManager.GetModel<FamilyModel>().RequestGetTempleBox();
    }

    #endregion

    protected override void CommitData()
    {
        switch (state)
        {
            case 0:
                mBtnGet.isEnabled = false;
                mLblGet.text = XmlModel.GetLanguage("family_templeBoxGet");
                break;
            case 1:
                mBtnGet.isEnabled = true;
                mLblGet.text = XmlModel.GetLanguage("family_templeBoxGet");
                break;
            case 2:
                mBtnGet.isEnabled = false;
                mLblGet.text = XmlModel.GetLanguage("family_templeBoxGeted");
                break;
            case 3:
                mBtnGet.isEnabled = false;
                mLblGet.text = XmlModel.GetLanguage("family_templeBoxGet");
                break;

        }

        // Both rewards are linear in num: num 3 shows 300 and 3000.
        mLblGX.text = (num * 100).ToString();
        mLblGOLD.text = (num * 1000).ToString();

        // When num is 0 or the state is 3, the reward rows are hidden and the description is shown
        // instead.
        if (num == 0 || state == 3)
        {
            mGoGX.SetActive(false);
            mGoGOLD.SetActive(false);
            mLblDesc.gameObject.SetActive(true);
        }
        else
        {
            mGoGX.SetActive(true);
            mGoGOLD.SetActive(true);
            mLblDesc.gameObject.SetActive(false);
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// Plays the close sound, then clears the singleton so that the next Show rebuilds the popup.
    /// </summary>
    private void Close()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// The popup is opened once; after that, each call stores the new state and count and redraws.
    /// </summary>
    public static void Show(int State, int Num, Transform parent = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("FamilyTempleBoxPopup", "Family");
            var obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyTempleBoxPopup>();
            mInstance.Open(parent);
        }
        mInstance.state = State;
        mInstance.num = Num;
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
