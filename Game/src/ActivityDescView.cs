/*
 * Shows an activity's description and time range from the tab data. For activity ids listed in ID
 * (only 37), it also adds a button that opens the ForceCollection window.
 */
using System;
using UnityEngine;

public class ActivityDescView : ActivityCommonView
{
    private int mActivityID;
    /// <summary>
    /// Activity ids that get a jump button; these are checked against the tab id in Start.
    /// </summary>
    private int[] ID = new int[]{37};
    private const int BTN_OFFSET = -180;

    private enum ActivityID
    {
        ForceCollect = 37
    }

    protected override void Start()
    {
        base.Start();
        ActTabData Adata = mTabData as ActTabData;
        mActivityID = Adata.id;
        // Turns literal backslash-n sequences from the data into real line breaks.
        mLbTips.text = Adata.desc.Replace("\\n", "\n");
        // The format gets start time, end time and an empty third argument, with line breaks
        // converted the same way.
        UnityHelper.GetLabel(transform, "TipsScrollView/lbTime").text = string.Format(XmlModel.GetLanguage("activity_slot_time"),Adata.stime, Adata.etime,string.Empty).Replace("\\n", "\n");

        for (int i = 0; i < ID.Length; i++)
        {
            if (ID[i] == mActivityID)
            {
                SetJumpButton();
                break;
            }
        }
    }

    private void SetJumpButton()
    {
        // Loads the shared button prefab from Resources and parents it to this view. BTN_OFFSET is
        // used for both x and y, which puts it at (-180, -180).
        GameObject obj = Resources.Load("Control/Button") as GameObject;
        GameObject go = GameObject.Instantiate(obj) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(BTN_OFFSET, BTN_OFFSET, 0);
        UnityHelper.GetLabel(go,"Label").text = XmlModel.GetLanguage("sevenday_getbtn0");
        UIEventListener.Get(go).onClick = OnJumpBtnClick;        
    }

    private void OnJumpBtnClick(GameObject go)
    {
        int id = mActivityID;
        // Only the ForceCollect id opens a window; any other id does nothing.
        switch (id)
        {
            case (int)ActivityID.ForceCollect:
                Window.Show("ForceCollection");
                break;
            default:
                break;
        }
        return;
    }

}
