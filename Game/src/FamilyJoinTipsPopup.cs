/*
 * Shows the family introduction as a singleton popup whose confirm button closes it and opens the
 * Family window. CommitData builds one label per XmlGuildIntroduce entry and stacks them down the
 * scroll list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FamilyJoinTipsPopup : Popup 
{
    private static FamilyJoinTipsPopup mInstance;

    private UILabel mLblTips;
    private Transform mParent;
    private GameObject mPrefab;
    private UIPanel mDescPanel;
    /// <summary>
    /// Running vertical offset for the next label, starting at one padding.
    /// </summary>
    private float mHeight;
    protected UIScrollView mDescScroll;
    private float mPadding = 15;

    protected override void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Confirm").onClick, OnClickConfirm);
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Background/Close").onClick, OnClickClose);

        UnityHelper.GetLabel(this.transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_lianmengshuoming");

        UnityHelper.GetLabel(this.transform, "Confirm/Label").text = XmlModel.GetLanguage("com_confirm");



        mParent = UnityHelper.GetObject(this.transform, "ScrollView/List").transform;
        mPrefab = AssetManager.LoadAtControls("LabelScrollItem");

        mDescScroll = UnityHelper.Get<UIScrollView>(this.transform, "ScrollView");
        base.Start();
    }
    

    private void OnClickClose()
    {
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    private void OnClickConfirm()
    {
        OnClickClose();
        Window.Show("Family", 0);
    }

    protected override void CommitData()
    {
        List<XmlGuildIntroduce> arr = XmlModel.GetAll<XmlGuildIntroduce>();
        // Each label sits at minus the current offset, then the offset grows by its height plus
        // padding: with padding 15 and a first label 44 high, labels go at y -15 and -74.
        mHeight = 0 + mPadding;
        for (int i = 0; i < arr.Count; i++)
        {
            GameObject text = GameObject.Instantiate(mPrefab) as GameObject;
            text.transform.parent = mParent;
            text.transform.localScale = Vector3.one;
            text.transform.localPosition = new Vector3(0, -mHeight);

            UILabel desc = text.GetComponent<UILabel>();
            // Literal backslash-n sequences in the entry text become real line breaks.
            desc.text = arr[i].text.Replace("\\n", "\n");
            desc.fontSize = 22;
            desc.width = 560;
            desc.MakePixelPerfect();
            mHeight += (desc.height + mPadding);
        }
    }
    
    /// <summary>
    /// 显示
    /// </summary>
    public static void Show()
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyJoinTipsPopup", "Family");
            GameObject obj = GameObject.Instantiate(go) as GameObject;
            PopupManager.AddPopup(obj, true, false, null);
            mInstance = obj.GetComponent<FamilyJoinTipsPopup>();
        }
        // Runs on every call, including when the popup already exists.
        mInstance.InvalidNow();
    }
}
