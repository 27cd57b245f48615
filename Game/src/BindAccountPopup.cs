/*
 * Shows a popup for linking the account to an outside login and for claiming the linked reward.
 * Show loads and instantiates the prefab, registers it with PopupManager and calls SetView at
 * once, which is before Unity runs Start. SetView looks up every widget it touches by itself, so
 * it does not depend on anything Start sets. Start fills the tip text and wires the confirm,
 * reward and close buttons to their handlers.
 */
using UnityEngine;

public class BindAccountPopup : UIAutoCommitBehaviour
{
    public const int NotBind = 0;
    public const int Binded = 1;

    private int mBindState;
    private UIButton mBtnConfirm;
    private UIButton mBtnGetReward;

    public static void Show(Transform parent, int bindState)
    {
        GameObject obj = AssetManager.LoadAtModule("BindAccountPopup", "Setting/Part");
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        BindAccountPopup bindController = go.GetComponent<BindAccountPopup>();
        PopupManager.AddPopup(go, hasAction: false, parent: parent);
        bindController.SetView(bindState);
    }

	#region Mono
    protected override void Start()
    {
        UILabel lb = UnityHelper.GetLabel(transform, "lbGetTip");
        lb.text = XmlModel.GetLanguage("set_getgemtip");
        UIButton button = UnityHelper.GetButton(transform, "btnConfirm");
        EventDelegate.Add(button.onClick, new EventDelegate.Callback(OnBindAccount));
        UIButton getRewardBtn = UnityHelper.GetButton(transform, "btnGetReward");
        EventDelegate.Add(getRewardBtn.onClick, new EventDelegate.Callback(OnGetReward));
        UIButton closeBtn = UnityHelper.GetButton(transform, "btnClose");
        EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(OnClose));
        base.Start();
    }

    /// <summary>
    /// Only NotBind (0) takes the first branch. It shows the tip, labels the confirm button
    /// com_confirm, enables that button and disables the reward button. Any other value, such as
    /// Binded (1), hides the tip, relabels both buttons and enables only the reward button. Each
    /// call looks the buttons up again and stores them in the fields.
    /// </summary>
    public void SetView(int bindState)
    {
        mBindState = bindState;
        bool isBinded = (mBindState == NotBind) ? true : false;
        UnityHelper.GetObject(transform, "lbGetTip").SetActive(isBinded);
        UILabel lb = UnityHelper.GetLabel(transform, "btnConfirm/lbName");
        lb.text = XmlModel.GetLanguage(isBinded ? "com_confirm" : "set_isbinded");
        UILabel lb2 = UnityHelper.GetLabel(transform, "btnGetReward/lbName");
        lb2.text = XmlModel.GetLanguage(isBinded ? "set_notbind" : "activity_canget");
        mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
        mBtnConfirm.isEnabled = isBinded;
        mBtnGetReward = UnityHelper.GetButton(transform, "btnGetReward");
        mBtnGetReward.isEnabled = !isBinded;
    }
        
    public void OnClose()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(gameObject);
    }

    public void OnBindAccount()
    {
        AudioManager.PlayButtonSound();
        // The toggles are checked in order, so if both are on, only the Facebook branch runs. With
        // neither on, the player gets the not-selected alert.
        if (UnityHelper.Get<UIToggle>(transform,"btnFacebook").value)
        {
            Logger.Log("Facebook Login");
        }
        else if (UnityHelper.Get<UIToggle>(transform, "btnGoolePlay").value)
        {
            Logger.Log("GoolePlay Login");
        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("set_notselecttip"));
        }
    }

    public void OnGetReward()
    {
        AudioManager.PlayButtonSound();
        Logger.Log("OnGetReward");
    }
	#endregion
}
