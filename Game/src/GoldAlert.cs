/*
 * Confirm dialog for spending gold. It is built like Alert, but from its own prefab, with a tip
 * and a toggle. Show skips the dialog when isGold is false and a handler is given: it answers YES
 * to the handler at once and returns null. Confirming stores the inverse of the toggle under
 * SettingConfig.CurGoldKey, then closes with YES.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoldAlert : Alert
{
    /// <summary>
    /// Button flags for Show, as an enum: hasCancel shows OK and cancel.
    /// </summary>
    public enum Type
    {
        hasCancel = 2,
    }

    private static int mCount;
    UIToggle mToggle;
    /// <summary>
    /// Static, so one callback is created and the same instance is added to every dialog's toggle.
    /// </summary>
    static EventDelegate.Callback mToggleSound;
    protected override void Start()
    {
        mCount++;
        base.Start();
        UnityHelper.GetLabel(transform, "Tips/lbTips").text = XmlModel.GetLanguage("com_no_gold_tip");
        mToggle = UnityHelper.Get<UIToggle>(transform, "Tips/Toggle");
        mToggle.value = false;
        List<EventDelegate> onChange = mToggle.onChange;
        if (mToggleSound == null)
        {
            mToggleSound=new EventDelegate.Callback(() =>
            {
                AudioManager.PlaySound("other");
            });
        }
        EventDelegate.Add(onChange, mToggleSound);
    }

    /// <summary>
    /// This is separate from Alert's private Close. The no button uses the inherited OnClickNo,
    /// which calls Alert's own version.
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

    public void OnClickYes()
    {
        AudioManager.PlayButtonSound();
        // A checked toggle stores false and an unchecked one stores true.
        SettingConfig.changeSet(SettingConfig.CurGoldKey, !mToggle.value);
        Close(YES);
    }

    public static GoldAlert Show(bool isGold, string text = "", string title = "", int flag = YES, Transform parent = null, CloseEventHandler closeHandler = null)
    {
        GameObject prefab = AssetManager.LoadAtCommon("GoldAlert");
        if (prefab == null)
        {
            return null;
        }
        if (!isGold && closeHandler != null)
        {
            closeHandler(1);
            return null;
        }
        GameObject agent = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(agent, true, true, parent);

        UIPanel panel = agent.GetComponent<UIPanel>();
        panel.depth = 888 + mCount;

        GoldAlert alert = agent.GetComponent<GoldAlert>();
        alert.closeHandler = closeHandler;

        alert.text.text = text;
        alert.title.text = title;
        alert.btnYes.SetActive(flag > NO);
        alert.btnNo.SetActive(flag > YES);
        alert.grid.enabled = true;
        alert.grid.Reposition();
        
        // Unlike Alert.Show, the labels come straight from the localized strings, with no
        // fallback.
        alert.lbYes.text = XmlModel.GetLanguage("com_confirm");
        
        alert.lbNo.text = XmlModel.GetLanguage("com_cancel");

        return alert;
    }

}
