/*
 * Shows a small popup that names the current family city and offers to go back or to switch the
 * war view. SetData stores a status that OnClickChange uses to choose which event name to pass to
 * eventHandler. Every way out, including a click on the popup's own background, goes through
 * Close. Close drops the handler and unregisters the popup.
 */
using UnityEngine;

public class FamilyCityReportChangePopup : UIAutoCommitBehaviour
{
    private static FamilyCityReportChangePopup mInstance;

    public TypeEventHandler eventHandler;

    private UILabel mLblDesc;
    private UIButton mBtnBack;
    private UIButton mBtnChange;

    private int warStatus;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "MiddleBack/Label");
        mBtnBack = UnityHelper.GetButton(transform, "Btn_back");
        mBtnChange = UnityHelper.GetButton(transform, "Btn_change");
        EventDelegate.Add(mBtnBack.onClick, OnClickClose);
        EventDelegate.Add(mBtnChange.onClick, OnClickChange);
        // A click anywhere on the popup's root object closes it without raising any event.
        UIEventListener.Get(gameObject).onClick = (go =>
        {
            Close();
            return;
        });

        // The description is filled from the building entry for the model's current city id, so it
        // shows that city's name.
        XmlBuild xml = XmlModel.Get<XmlBuild>(ModelManager.GetModel<FamilyModel>().nowCityID);
        mLblDesc.text = string.Format(XmlModel.GetLanguage("family_cityReportNoneInMain"), xml.name);
        base.Start();
    }
    
    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }
    private void OnClickChange()
    {
        // Status 0 raises "changeWar" and status 1 raises "backToCityWar". Any other status raises
        // nothing, and the popup still closes.
        if (warStatus == 0)
        {
            eventHandler("changeWar", null);
        }
        else if (warStatus == 1)
        {
            eventHandler("backToCityWar", null);
        }
        Close();
    }

    protected override void CommitData()
    {
        
    }
    public void SetData(string desc, int status)
    {
        warStatus = status;
        CommitData();
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }
    private void Close()
    {
        // Clears the handler so this popup raises no further events after it closes.
        eventHandler = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    /// <summary>
    /// 隐藏界面
    /// </summary>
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
