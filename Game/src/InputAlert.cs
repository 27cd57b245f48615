/*
 * Text-entry dialog. Show instantiates the InputAlert prefab as a popup and sets the handler.
 * SetData then fills in the title, the localized button labels, the placeholder text and the
 * character limit.
 */
using UnityEngine;

public class InputAlert : MonoBehaviour
{
    public UILabel Title;
    public UIInput Input;
    public UIButton Confirm;
    public UIButton Cancel;

    public UILabel ConfirmLabel;
    public UILabel CancelLabel;

    private EventHandler mEventHandler;

    public void SetData(string title, string defaultText, int count)
    {
        Title.text = title;
        ConfirmLabel.text = XmlModel.GetLanguage("com_confirm");
        CancelLabel.text = XmlModel.GetLanguage("com_cancel");

        Input.defaultText = defaultText;
        Input.characterLimit = count;
    }

    /// <summary>
    /// The dialog is destroyed after every confirm. This includes empty input, which only brings up
    /// the com_qingshuru toast for 1.5 s at depth 888. With no handler set, confirm just closes the
    /// dialog.
    /// </summary>
    public void OnConfirm()
    {
        if (mEventHandler != null)
        {
            if (Input.value == string.Empty)
            {
                LabelAlert.Show(XmlModel.GetLanguage("com_qingshuru"), null, 1.5f, 888);
            }
            else
            {
                mEventHandler(Input.value);
            }
        }
        OnCancel();
    }

    public void OnCancel()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Write-only. On confirm, the stored handler receives the entered text.
    /// </summary>
    public EventHandler EventHandler
    {
        set
        {
            mEventHandler = value;
        }
    }

    public static void Show(string title = "", string defaultText = "", EventHandler eventHandler = null, int count = 0, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtCommon("InputAlert");
        if (prefab == null)
        {
            return;
        }
        GameObject agent = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(agent, true, false, parent);

        var alert = agent.GetComponent<InputAlert>();
        alert.EventHandler = eventHandler;
        alert.SetData(title, defaultText, count);
    }
}
