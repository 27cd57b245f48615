/*
 * Shows a single popup with the boss damage ranking and the names of the last killers. Show takes
 * the ranking reply and a second object, which CommitData casts to WorldBossValue to read the
 * player's own rank and the killer list. Both objects are stored and then refreshed together.
 * Start resolves labels, wires the close button and sets up two lists: ranked players and killers.
 * Clicking a ranked row opens that player's info popup. The static instance is reused until Close
 * clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//异次元幻境排行榜
public class WorldBossRankPopup : UIAutoCommitBehaviour
{
    public static WorldBossRankPopup mInstance = null;

    /// <summary>
    /// CommitData does nothing while mData is null.
    /// </summary>
    public FamilyBossTopListValue mData;
    /// <summary>
    /// Expected to hold a WorldBossValue. Any other type makes the cast in CommitData yield null.
    /// </summary>
    public object mValue;

    private UILabel mLblTitle = null;
    private UILabel mLblRank = null;
    private UILabel mLblRankNum = null;
    private UILabel mLblName = null;
    private UILabel mLblPower = null;
    private UILabel mLblHurt = null;

    private UILabel mLblTopPlayerName = null;
    private UILabel mLblTopPlayerDesc = null;

    private UIButton mBtn_close = null;

    private UIListContent mList = null;
    private UIListContent mKillList = null;

    protected override void Start()
    {
        mLblTitle = UnityHelper.GetLabel(transform, "Title");
        mLblRank = UnityHelper.GetLabel(transform, "Top/Left/MyRank");
        mLblRankNum = UnityHelper.GetLabel(transform, "Top/Left/MyRankNum");
        mLblName = UnityHelper.GetLabel(transform, "ListTitle/Name");
        mLblPower = UnityHelper.GetLabel(transform, "ListTitle/Power");
        mLblHurt = UnityHelper.GetLabel(transform, "ListTitle/Hurt");
        mLblTopPlayerName = UnityHelper.GetLabel(transform, "Top/Name");
        mLblTopPlayerDesc = UnityHelper.GetLabel(transform, "Top/Desc");
        mLblTitle.text = XmlModel.GetLanguage("family_bossRankTitle");
        mLblRank.text = XmlModel.GetLanguage("family_bossMyRank");
        mLblName.text = XmlModel.GetLanguage("family_bossRankTitleName");
        mLblPower.text = XmlModel.GetLanguage("family_bossRankTitlePower");
        mLblHurt.text = XmlModel.GetLanguage("family_bossRankTitleHurt");

        mBtn_close = UnityHelper.GetButton(transform, "Btn_close");
        EventDelegate.Add(mBtn_close.onClick, OnClickClose);

        mList = UnityHelper.Get<UIListContent>(transform, "ListRank/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossRankItemRenderer", "WorldBoss");
        mList.DataProvider = new ListCollection();
        // The handler receives each clicked row's data object.
        mList.eventHandler = OnClickItem;
        mKillList = UnityHelper.Get<UIListContent>(transform, "Top/Middle/scrollView/List");
        mKillList.ItemRenderer = AssetManager.LoadAtModule("WorldBossRankNameItemRenderer", "WorldBoss");
        mKillList.DataProvider = new ListCollection();
        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        // The clicked row's data is expected to be a DefianterValue. Its user_id opens the player
        // info popup.
        DefianterValue tempUserData = data as DefianterValue;
        PlayerInfoPopup.Show(tempUserData.user_id, false, null, null);
    }

    /// <summary>
    /// Goes through the static Hide, which only closes the popup if an instance is registered.
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        Hide();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            WorldBossValue value = mValue as WorldBossValue;
            // Element 2 of Self_hurt is shown as the player's own rank, so the array needs at
            // least three entries or indexing throws.
            mLblRankNum.text = value.Self_hurt[2].ToString();
            // The killer list is rebuilt on every commit, so killers from a previous show never
            // remain.
            mKillList.DataProvider.Clear();
            // A null Last_win_name shows the no-killer placeholder texts. A non-null empty array
            // takes the other branch and leaves both labels and the list empty.
            if (value.Last_win_name == null)//无人击杀
            {
                mLblTopPlayerName.text = XmlModel.GetLanguage("family_bossRankNotKiller");
                mLblTopPlayerDesc.text = XmlModel.GetLanguage("family_bossKillPeople");
            }
            else
            {
                mLblTopPlayerDesc.text = string.Empty;
                mLblTopPlayerName.text = string.Empty;
                foreach (FamilyKillBossValue data in value.Last_win_name)
                {
                    // Each killer becomes a name-to-level pair, which is the data its row renderer
                    // receives.
                    KeyValuePair<string, int> pair = new KeyValuePair<string, int>(data.Kname, data.Level);
                    mKillList.DataProvider.Add(pair);
                }
            }
            // Called after either branch, so the refresh also runs when the killer list stays
            // empty.
            mKillList.InvalidAnimateNow(2);


            // A null or empty listVO leaves the previous ranking rows on screen.
            if (mData.listVO != null && mData.listVO.Length > 0)
            {
                mList.DataProvider.Clear();
                for (int i = 0; i < mData.listVO.Length; i++)
                {
                    mList.DataProvider.Add(mData.listVO[i] as System.Object);
                }
                mList.InvalidAnimateNow(2);
            }
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(this.gameObject, true, true, parent);
    }

    /// <summary>
    /// Clearing mInstance lets the next Show build a new popup.
    /// </summary>
    private void Close()
    {
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// An open popup is reused, and both data objects are replaced before the refresh.
    /// </summary>
    public static void Show(FamilyBossTopListValue data, object obj, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("WorldBossRankPopup", "WorldBoss");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<WorldBossRankPopup>();
            mInstance.Open(parent);
        }
        mInstance.mData = data;
        mInstance.mValue = obj;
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
