/*
 * Shows a single popup with the world boss rules and a reward table for four level tiers, chosen
 * by clickable tabs. The status field, from 1 to 4, selects the tier. A tab click sets status and
 * calls changeStatus, which greys every tab, whitens the selected one and rebuilds the reward list
 * through changeAward. Show stores the requested status and calls InvalidNow. CommitData then runs
 * changeStatus, so a status passed to Show is applied even when the popup is already open. Close
 * clears the static instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//泰坦冲刺规则奖励
public class WorldBossRulePopup : UIAutoCommitBehaviour
{
    public static WorldBossRulePopup mInstance = null;

    private UILabel mLblRuleTitle = null;
    private UILabel mLblRule = null;
    private UILabel mLblAwardTitle = null;
    private UILabel mLblLevel60 = null;
    private UILabel mLblLevel80 = null;
    private UILabel mLblLevel90 = null;
    private UILabel mLblLevel100 = null;

    private UIButton mBtnClose = null;
    private UISprite mTabLevel60 = null;
    private UISprite mTabLevel80 = null;
    private UISprite mTabLevel90 = null;
    private UISprite mTabLevel100 = null;
    private UIListContent mList = null;

    /// <summary>
    /// The switch in changeStatus highlights a tab only for 1 to 4. Any other value leaves all tabs
    /// grey while the list is still filled with that value as the level.
    /// </summary>
    public int status = 1;//1:60级  2:80级  3:90级  4:100级
    protected override void Start()
    {
        mLblRuleTitle = UnityHelper.GetLabel(transform, "Lbl_ruleTitle");
        mLblRule = UnityHelper.GetLabel(transform, "Lbl_rule");
        mLblAwardTitle = UnityHelper.GetLabel(transform, "Lbl_awardTitle");
        mLblLevel60 = UnityHelper.GetLabel(transform, "Tab_level60/Label");
        mLblLevel80 = UnityHelper.GetLabel(transform, "Tab_level80/Label");
        mLblLevel90 = UnityHelper.GetLabel(transform, "Tab_level90/Label");
        mLblLevel100 = UnityHelper.GetLabel(transform, "Tab_level100/Label");

        mLblRuleTitle.text = XmlModel.GetLanguage("worldboss_bossRuleTitle");
        // The localized rule text holds line breaks as a literal backslash-n pair. Replace turns
        // them into real newlines.
        mLblRule.text = XmlModel.GetLanguage("worldboss_bossRule").Replace("\\n", "\n");
        mLblAwardTitle.text = XmlModel.GetLanguage("worldboss_bossAwardTitle");
        mLblLevel60.text = XmlModel.GetLanguage("worldboss_bossAward60");
        mLblLevel80.text = XmlModel.GetLanguage("worldboss_bossAward80");
        mLblLevel90.text = XmlModel.GetLanguage("worldboss_bossAward90");
        mLblLevel100.text = XmlModel.GetLanguage("worldboss_bossAward100");

        mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
        mTabLevel60 = UnityHelper.GetSprite(transform, "Tab_level60");
        mTabLevel80 = UnityHelper.GetSprite(transform, "Tab_level80");
        mTabLevel90 = UnityHelper.GetSprite(transform, "Tab_level90");
        mTabLevel100 = UnityHelper.GetSprite(transform, "Tab_level100");
        mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossAwardItemRenderer", "WorldBoss");
        mList.DataProvider = new ListCollection();

        // The close button calls Close directly, so the close sound comes from Close itself.
        EventDelegate.Add(mBtnClose.onClick, Close);
        // Assigning onClick replaces any handler already set on that tab object.
        UIEventListener.Get(mTabLevel60.gameObject).onClick = OnClick60;
        UIEventListener.Get(mTabLevel80.gameObject).onClick = OnClick80;
        UIEventListener.Get(mTabLevel90.gameObject).onClick = OnClick90;
        UIEventListener.Get(mTabLevel100.gameObject).onClick = OnClick100;

        base.Start();
    }

    private void OnClick60(GameObject go)
    {
        // A click on the tab that is already selected returns early and skips the rebuild.
        if (status == 1) return;
        status = 1;
        changeStatus();
    }
    private void OnClick80(GameObject go)
    {
        if (status == 2) return;
        status = 2;
        changeStatus();
    }
    private void OnClick90(GameObject go)
    {
        if (status == 3) return;
        status = 3;
        changeStatus();
    }
    private void OnClick100(GameObject go)
    {
        if (status == 4) return;
        status = 4;
        changeStatus();
    }

    private void changeStatus()
    {
        // All tabs are greyed first, so exactly one tab is white after the switch for a status
        // from 1 to 4.
        mTabLevel60.color = Color.gray;
        mTabLevel80.color = Color.gray;
        mTabLevel90.color = Color.gray;
        mTabLevel100.color = Color.gray;
        // The list is cleared here and again in changeAward, which clears it on its own when
        // called.
        mList.DataProvider.Clear();

        switch (status)
        {
            case 1:
                mTabLevel60.color = Color.white;
                break;
            case 2:
                mTabLevel80.color = Color.white;
                break;
            case 3:
                mTabLevel90.color = Color.white;
                break;
            case 4:
                mTabLevel100.color = Color.white;
                break;
        }
        changeAward();
    }

    private void changeAward()
    {
        mList.DataProvider.Clear();
        mList.childrenCount = 11;

        // Six rows are built from reward entries 1 to 6. Each row carries the current status as
        // its level, so switching tabs changes only that field.
        for (int i = 0; i < 6; i++)
        {
            WorldBossRewardItemValue val = new WorldBossRewardItemValue();
            val.xml = XmlModel.Get<XmlWorldBossReward>(i + 1);
            val.level = status;
            mList.DataProvider.Add(val);
        }
    }

	protected override void CommitData()
	{
        // Every refresh goes through changeStatus, which recolors the tabs and rebuilds the
        // rewards for the current status.
        changeStatus();
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject, true, true, parent);
	}

	private void Close()
	{
        AudioManager.PlayCloseSound();
		// Clearing mInstance before removal makes the next Show build a new popup.
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject, true);
	}

	/// <summary>
	/// The status argument is applied to both a new and an already open popup before the refresh.
	/// </summary>
	public static void Show(int status, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("WorldBossRulePopup", "WorldBoss");
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			mInstance = obj.GetComponent<WorldBossRulePopup>();
			mInstance.Open(parent);
		}
		mInstance.status = status;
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
