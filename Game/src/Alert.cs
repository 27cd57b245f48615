/*
 * Shows a modal confirm dialog built from the common Alert prefab. Show instantiates it, registers
 * it as a popup, fills in the text and title, picks the visible buttons from a numeric flag and
 * returns the component. The yes and no buttons go through Close, which passes YES or NO to
 * closeHandler and then destroys the dialog. The optional close button destroys it without calling
 * the handler. The static mCount goes up in Start and down on every close path, so later dialogs
 * are stacked above earlier ones by panel depth.
 */
using UnityEngine;

public delegate void CloseEventHandler(int detail);

public class Alert : DisableBehaviour
{
    public const int CLOSE = -1;
    public const int NO = 0;
    public const int YES = 1;

    /// <summary>
    /// The other names callers give the button flags of Show (2 shows OK and cancel) and the
    /// button that closed the alert (YES).
    /// </summary>
    public const int ALERT_TWO_BUTTON = 2;
    public const int YELLOW_OKANDCANCEL = 2;
    public const int RIGHT = YES;

    public enum AlertType
    {
        COM_YES_NO = 2,
    }

    public enum ButtonFlags
    {
        OK = YES,
        OKCancel = 2,
    }

    public class ButtonStyle
    {
        public const int YesNo = 2;
    }

    public class eAlertType
    {
        public const int OkCancel = 2;
    }

    public class ALERTTYPE
    {
        public const int ALERT_DOUBLE = 2;
    }

    public class eCloseDetail
    {
        public const int Ok = YES;
    }

    public class AlertDetail
    {
        public const int Confirm = YES;
    }

    public enum CloseEvent
    {
        YES = Alert.YES,
    }

    public enum ALERT_TYPE
    {
        YES = Alert.YES,
        YES_NO = 2,
    }

    public class AlertButtonType
    {
        public const int OK = YES;
    }

    public CloseEventHandler closeHandler;

    public UIGrid grid;
    public GameObject btnYes;
    public UILabel lbYes;
    public GameObject btnNo;
    public UILabel lbNo;
    public UILabel title;
    public UILabel text;
    public GameObject btnClose;

    /// <summary>
    /// Counts alerts that have started and not yet closed. Show adds it to 888 for the panel depth,
    /// so with two alerts open the next one gets depth 890.
    /// </summary>
    private static int mCount = 0;

    protected override void Start()
    {
        mCount++;
        base.Start();
    }

    /// <summary>
    /// The handler runs before Destroy, and Unity destroys the object only at the end of the frame,
    /// so the handler can still read this alert.
    /// </summary>
    private void Close(int detail)
    {
        if (closeHandler != null)
        {
            closeHandler(detail);
        }
        Destroy(gameObject);
        mCount--;
    }

    /// <summary>
    /// closeHandler is not called here, so a caller waiting for YES or NO gets no callback when the
    /// dialog is dismissed this way.
    /// </summary>
    public void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        Destroy(gameObject);
        mCount--;
    }

    public void OnClickYes()
    {
        AudioManager.PlayButtonSound();
        Close(YES);
    }

    public void OnClickNo()
    {
        AudioManager.PlayCloseSound();
        Close(NO);
    }

    public string LabelYes
    {
        set
        {
            lbYes.text = value;
        }
    }

    public string LabelNo
    {
        set
        {
            lbNo.text = value;
        }
    }


    public static Alert Show(string text = "", string title = "", int flag = YES, Transform parent = null, CloseEventHandler closeHandler = null, string okLb = null, string noLb = null, bool visitableClose = false)
    {
        GameObject prefab = AssetManager.LoadAtCommon("Alert");
        if (prefab == null)
        {
            return null;
        }
        GameObject agent = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(agent, true, true, parent);

        UIPanel panel = agent.GetComponent<UIPanel>();
        panel.depth = 888 + mCount;

        Alert alert = agent.GetComponent<Alert>();
        alert.closeHandler = closeHandler;

        alert.text.text = text;
        alert.title.text = title;
        // flag 1 shows only the yes button, 2 or more shows both, and 0 or CLOSE shows neither.
        alert.btnYes.SetActive(flag > NO);
        alert.btnNo.SetActive(flag > YES);
        // The grid is repositioned after the buttons are switched, so its layout is rebuilt for
        // the chosen set.
        alert.grid.enabled = true;
        alert.grid.Reposition();

        // Each label uses the caller's text first, then the localized string, then the built-in
        // English fallback.
        if (XmlModel.GetLanguage("com_confirm") != null)
        {
            okLb = okLb != null ? okLb : XmlModel.GetLanguage("com_confirm");
        }
        else
        {
            okLb = okLb != null ? okLb : "OK";
        }
        if (XmlModel.GetLanguage("com_cancel") != null)
        {
            noLb = noLb != null ? noLb : XmlModel.GetLanguage("com_cancel");
        }
        else
        {
            noLb = noLb != null ? noLb : "Cancel";
        }
        alert.lbYes.text = okLb;
        alert.lbNo.text = noLb;

        alert.btnClose.SetActive(visitableClose);

        return alert;
    }
}
