/*
 * Shows a single popup with the results of a finished boss fight: a title with the boss level, the
 * killer's name, the damage dealt, the player's rank and a list of rewards. Show builds the popup
 * from the WorldBoss module prefab the first time it is called and reuses it while it stays open.
 * It then stores the reward data in mData and calls InvalidNow. Start resolves child widgets by
 * path and sets the fixed captions. CommitData copies mData into the labels and the list. Close
 * clears the static instance, so the next Show builds a fresh popup.
 */
using System.Collections.Generic;
using UnityEngine;

//泰坦冲刺结束
public class WorldBossEndPopup : UIAutoCommitBehaviour
{
	//窗口实例
	public static WorldBossEndPopup mInstance = null;

    //数据
    public BossEndRewardValue mData = null;

    /// <summary>
    /// Each widget is looked up by child path in Start, so these fields stay null until Start runs.
    /// </summary>
    private UILabel mLblTitle = null;
    private UILabel mLblTopTitle = null;
    private UILabel mLblNameTitle = null;
    private UILabel mLblAttackTitle = null;
    private UILabel mLblRankTitle = null;
    private UILabel mLblName = null;
    private UILabel mLblAttack = null;
    private UILabel mLblRank = null;
    private UILabel mLblBottomTitle = null;
    private UILabel mLblOK = null;
    private UILabel mLblTips = null;
    private UIButton mBtnOK = null;

	private UIListContent mList = null;

    /// <summary>
    /// The paths must match the prefab hierarchy, because the fields filled here are written
    /// without null checks. base.Start is called only after every widget is found.
    /// </summary>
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
        mLblBottomTitle = UnityHelper.GetLabel(transform, "Middle/Bottom/Title");
        mLblOK = UnityHelper.GetLabel(transform, "Btn_ok/Label");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");

        mLblTopTitle.text = XmlModel.GetLanguage("worldboss_endTopTitle");
        mLblNameTitle.text = XmlModel.GetLanguage("worldboss_endName");
        mLblAttackTitle.text = XmlModel.GetLanguage("worldboss_endAttack");
        mLblRankTitle.text = XmlModel.GetLanguage("worldboss_endRank");
        mLblBottomTitle.text = XmlModel.GetLanguage("worldboss_endBottomTitle");
        mLblOK.text = XmlModel.GetLanguage("com_confirm");
        mLblTips.text = XmlModel.GetLanguage("worldboss_endTips");

        mBtnOK = UnityHelper.GetButton(transform, "Btn_ok");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        mList = UnityHelper.Get<UIListContent>(transform, "Middle/Bottom/ListAward/List");
        // List rows are built from the WorldBossEndItemRenderer prefab. The provider starts empty
        // and is filled in CommitData.
        mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossEndItemRenderer", "WorldBoss");
        mList.DataProvider = new ListCollection();

		base.Start();
	}

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        // Close also clears mInstance, so the OK button fully dismisses the popup.
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The worldboss_endTitle template receives the boss level as its first argument.
            mLblTitle.text = string.Format(XmlModel.GetLanguage("worldboss_endTitle"),mData.Level);
            mLblName.text = mData.Kill_name;
            mLblAttack.text = mData.Hurt_hp.ToString();
            // The rank number is passed to the worldboss_rank template as a string.
            mLblRank.text = string.Format(XmlModel.GetLanguage("worldboss_rank"), mData.Order_num.ToString());

            // When Reward is null or empty, the list is not cleared, so it keeps whatever it
            // showed before (nothing on a first show).
            if (mData.Reward != null && mData.Reward.Length > 0)
            {
                mList.DataProvider.Clear();
                for (int i = 0; i < mData.Reward.Length; i++)
                {
                    // Each reward is flattened to "bid,id,num" text. For example, bid 1, id 2001
                    // and num 5 give "1,2001,5", and that string is the row's data.
                    string value = mData.Reward[i].bid.ToString() + "," + mData.Reward[i].id.ToString() + "," + mData.Reward[i].num.ToString();
                    mList.DataProvider.Add(value);
                }
            }
        }
    }

    /// <summary>
    /// Registers the popup with PopupManager, optionally under the given parent transform.
    /// </summary>
    private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject, true, true, parent);
	}

	private void Close()
	{
		// mInstance is cleared before removal, so a later Show instantiates a new popup instead of
		// touching this one.
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject, true);
	}

    public static void Show(BossEndRewardValue val = null, TypeEventHandler handler = null, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("WorldBossEndPopup", "WorldBoss");
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<WorldBossEndPopup>();
            mInstance.Open(parent);
		}
	    // This runs for both a new and an already open popup, so a second Show only replaces the
	    // data and requests a refresh.
	    mInstance.mData = val;
		mInstance.InvalidNow();
	}

	/// <summary>
	/// Does nothing when no popup is open.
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
