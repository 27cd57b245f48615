/*
 * Shows the summary popup when the world boss event ends. It shows the boss level in the title,
 * Kill_name, the player's Hurt_hp and the player's Order_num rank. Show keeps a single instance.
 * On first use it creates the popup from a prefab and registers it with PopupManager; after that
 * it only swaps in new data and calls InvalidNow. Close and Hide clear the static instance before
 * removing the popup.
 */
using System;
using UnityEngine;

public class WorldBossEndOtherPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The one open popup. Show reuses it, and Close sets it back to null.
    /// </summary>
    private static WorldBossEndOtherPopup mInstance;
    private BossEndRewardValue mData;

    private UILabel mLblTitle;
    private UILabel mLblTopTitle;
    private UILabel mLblNameTitle;
    private UILabel mLblAttackTitle;
    private UILabel mLblRankTitle;

    private UILabel mLblName;
    private UILabel mLblAttack;
    private UILabel mLblRank;


    private UILabel mLblOK;
    private UIButton mBtnOK;
    //开始事件
    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblTopTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title");
        mLblNameTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_name");
        mLblAttackTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_attack");
        mLblRankTitle = UnityHelper.GetLabel(transform, "Middle/Top/Title_rank");

        mLblName = UnityHelper.GetLabel(transform, "Middle/Top/name");
        mLblAttack = UnityHelper.GetLabel(transform, "Middle/Top/attack");
        mLblRank = UnityHelper.GetLabel(transform, "Middle/Top/rank");

        mLblOK = UnityHelper.GetLabel(transform, "Btn_ok/Label");

        mLblTopTitle.text = XmlModel.GetLanguage("worldboss_endTopTitle");
        mLblNameTitle.text = XmlModel.GetLanguage("worldboss_endName");
        mLblAttackTitle.text = XmlModel.GetLanguage("worldboss_youendAttack");
        mLblRankTitle.text = XmlModel.GetLanguage("worldboss_youendRank");
        mLblOK.text = XmlModel.GetLanguage("com_confirm");

        mBtnOK = UnityHelper.GetButton(transform, "Btn_ok");

        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        base.Start();
    }

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    /// <summary>
    /// The labels are filled only when data is set; a null payload leaves them as they were.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mLblTitle.text = string.Format(XmlModel.GetLanguage("worldboss_endTitle"), mData.Level);

            mLblName.text = mData.Kill_name;
            mLblAttack.text = mData.Hurt_hp.ToString();
            mLblRank.text = string.Format(XmlModel.GetLanguage("worldboss_rank"), mData.Order_num.ToString());
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    /// <summary>
    /// mInstance is cleared before removal so the next Show creates a new popup instead of touching
    /// this one.
    /// </summary>
    private void Close()
    {
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// The parent is used only on the first call, when the popup is created and opened. Later calls
    /// made while it is open just replace mData before InvalidNow.
    /// </summary>
    public static void Show(BossEndRewardValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("WorldBossEndOtherPopup", "WorldBoss");
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<WorldBossEndOtherPopup>();
            mInstance.Open(parent);
        }

        mInstance.mData = val;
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
