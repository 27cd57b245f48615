/*
 * Shows a popup with quick-start, Facebook, Google Play and close buttons. Start localizes only
 * the quick-start label and wires each button. Every one of the three login handlers just closes
 * the popup, which removes it through PopupManager with false, where ChannelController passes
 * true. Show instantiates FastLoginWindow from the Login module under the given parent.
 */
using UnityEngine;

public class FastLoginController : MonoBehaviour {

    private UIButton mBtnFastStart;
    private UIButton mBtnFacebook;
    private UIButton mBtnGooglePlay;

    protected void Start()
    {
        mBtnFastStart = UnityHelper.GetButton(transform, "btnFastStart");
        UnityHelper.GetLabel(mBtnFastStart.transform, "Label").text = XmlModel.GetLanguage("login_faststart");
        EventDelegate.Add(mBtnFastStart.onClick, new EventDelegate.Callback(OnFastStart));

        mBtnFacebook = UnityHelper.GetButton(transform, "btnFacebook");
        EventDelegate.Add(mBtnFacebook.onClick, new EventDelegate.Callback(OnFacebook));

        mBtnGooglePlay = UnityHelper.GetButton(transform, "btnGooglePlay");
        EventDelegate.Add(mBtnGooglePlay.onClick, new EventDelegate.Callback(OnGooglePlay));

        UIButton close = UnityHelper.GetButton(transform, "Background/btnClose");
        EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClose));
    }

    /// <summary>
    /// Quick start has no action of its own here beyond closing the window.
    /// </summary>
    private void OnFastStart()
    {
        OnClose();
    }

    private void OnFacebook()
    {
        OnClose();
    }

    private void OnGooglePlay()
    {
        OnClose();
    }

    /// <summary> 关闭窗口 </summary>
    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject, false);
    } 

    public static void Show(Transform parent)
    {
        GameObject prefab = AssetManager.LoadAtModule("FastLoginWindow", "Login");
        GameObject window = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(window, true, true, parent);
    }  
}
