/*
 * Shows the login user-protocol popup. Show loads the ProtocolWindow prefab from the Login module
 * and adds it as a popup. Start then fills the title, protocol text and button caption from
 * language strings and wires the button, which notifies the login model's observers with
 * ContinueGame and then removes the popup.
 */
using UnityEngine;

public class ProtocolController : MonoBehaviour 
{
    private UILabel mLbTitle;
    private UILabel mLbProtocol;
    private UILabel mLbAgree;
    private LoginModel mModel;
        
	void Start () 
    {
        mLbTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLbTitle.text = XmlModel.GetLanguage("login_userprotocol");
        mLbProtocol = UnityHelper.GetLabel(transform, "ScrollView/Label");
        mLbProtocol.text = XmlModel.GetLanguage("login_protocol");
        mModel = ModelManager.GetModel<LoginModel>();
        UIButton btn = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(btn.onClick, OnContinue);
        mLbAgree = UnityHelper.GetLabel(btn, "Label");
        mLbAgree.text = XmlModel.GetLanguage("login_agree");
	}

    void OnContinue()
    {
        mModel.NotifyAnObserver("ContinueGame", null);
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtModule("ProtocolWindow", "Login");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, true, parent);
    }
}
