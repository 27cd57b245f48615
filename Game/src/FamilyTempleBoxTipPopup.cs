/*
 * Informational popup about getting the temple box. Start sets the title and the names of three
 * activities read from XmlActivityOpen records 2, 4 and 7, and CommitData picks a subtitle from
 * the server clock. Show invalidates on every call, so the subtitle follows the current server
 * time.
 */
using System;
using UnityEngine;

public class FamilyTempleBoxTipPopup : UIAutoCommitBehaviour
{
    #region 控件定义

    private static FamilyTempleBoxTipPopup mInstance;

    private UILabel mLblTitle;
    private UILabel mLblTitle2;
    private UILabel mLblActivity1;
    private UILabel mLblActivity2;
    private UILabel mLblActivity3;
    private UIButton mBtnClose;
    #endregion
    #region MONO

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTitle2 = UnityHelper.GetLabel(transform, "Title2");
        mLblActivity1 = UnityHelper.GetLabel(transform, "Bottom/Activity1/Label");
        mLblActivity2 = UnityHelper.GetLabel(transform, "Bottom/Activity2/Label");
        mLblActivity3 = UnityHelper.GetLabel(transform, "Bottom/Activity3/Label");

        mLblTitle.text = XmlModel.GetLanguage("family_templeGetBoxTipTitle");
        mLblActivity1.text = XmlModel.Get<XmlActivityOpen>(2).activity_name;
        mLblActivity2.text = XmlModel.Get<XmlActivityOpen>(4).activity_name;
        mLblActivity3.text = XmlModel.Get<XmlActivityOpen>(7).activity_name;

        mBtnClose = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtnClose.onClick, Close);
        base.Start();
    }

    #endregion

    protected override void CommitData()
    {
        DateTime now = TimeHelper.GetServerTime();
        // Tip 2 covers server hours 12 through 15, from 12:00 up to 15:59. A time of 16:00 or
        // 11:59 falls back to tip 1.
        if (now.Hour >= 12 && now.Hour < 16)
        {
            mLblTitle2.text = XmlModel.GetLanguage("family_templeGetBoxTip2");
        }
        else
        {
            mLblTitle2.text = XmlModel.GetLanguage("family_templeGetBoxTip1");
        } 
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// Clears the singleton so that the next Show builds a fresh popup.
    /// </summary>
    private void Close()
    {
        AudioManager.PlayCloseSound();
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// Repeated calls on an open popup only re-evaluate the subtitle.
    /// </summary>
    public static void Show(Transform parent = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("FamilyTempleBoxTipPopup", "Family");
            var obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<FamilyTempleBoxTipPopup>();
            mInstance.Open(parent);
        }
        mInstance.InvalidNow();
    }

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
