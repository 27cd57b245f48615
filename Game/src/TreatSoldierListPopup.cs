/*
 * Lists the soldiers that can be treated, using a list control fed by the ListCollection given to
 * Show and drawn with the TreatSoldierInfoItemRenderer template. The popup closes itself whenever
 * the model sends a HospitalView notification, and it unsubscribes on close.
 */
using System;
using UnityEngine;

public class TreatSoldierListPopup : Popup
{
    /// <summary>
    /// Set by Show before Start, which uses its Count and passes it as the list's data source.
    /// </summary>
    private ListCollection mData;
    private TrainingModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TrainingModel>();
        // A HospitalView notification closes the list, so it does not stay open over the refreshed
        // view.
        mModel.AddObserver("HospitalView", CloseCallback);

        UIButton btnClose = UnityHelper.GetButton(this.transform, "background/btnCloce");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIEventListener.Get(this.gameObject).onClick = (go) => { OnClose(); };

        UILabel lbName = UnityHelper.GetLabel(transform, "background/ListPanel/lbTreatTitle");
        lbName.text = XmlModel.GetLanguage("arena_treat_all_title");

        UIListContent list = UnityHelper.Get<UIListContent>(transform, "background/ListPanel/SoldierPanel/list");
        list.ItemRenderer = AssetManager.LoadAtModule("TreatSoldierInfoItemRenderer", "Training/item");
        list.childrenCount = mData.Count;
        list.DataProvider = mData;
    }

    private void CloseCallback(object obj)
    {
        OnClose();
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.PlayCloseSound();
        if (mModel != null)
        {
            mModel.RemoveObserver("HospitalView", CloseCallback);
        }
    }

    public static void Show(ListCollection data)
    {
        GameObject goTemplate = AssetManager.LoadAtModule("TreatSoldierListPopup", "Training");
        if (null == goTemplate)
        {
            return;
        }
        GameObject goPopup = UnityEngine.Object.Instantiate(goTemplate) as GameObject;
        PopupManager.AddPopup(goPopup, true, true);
        TreatSoldierListPopup popup = goPopup.GetComponent<TreatSoldierListPopup>();
        popup.mData = data;
    }
}
