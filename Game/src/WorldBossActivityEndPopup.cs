/*
 * Shows a single end-of-activity popup with the player's kill name, damage and rank from a
 * BossEndRewardValue. WorldBossRewardItemValue is a separate holder pairing a shelter level with a
 * reward xml entry. Show is the entry point: the first call loads the "WorldBoss" module prefab,
 * instantiates it and registers it with PopupManager, and later calls reuse that instance and only
 * swap its data. Each Show stores the data and then calls InvalidNow so the labels are refreshed
 * through CommitData. Closing, from the OK button or from Hide, clears the static instance so the
 * next Show builds a new popup.
 */
using UnityEngine;

/// <summary>
/// 奖励值
/// </summary>
public class WorldBossRewardItemValue
{
    /// <summary>
    /// 当前避难所等级
    /// </summary>
    public int level;
    /// <summary>
    /// 世界BOSS奖励xml
    /// </summary>
    public XmlWorldBossReward xml;

}


/// <summary>
/// 活动结束界面
/// </summary>
public class WorldBossActivityEndPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Holds the one live popup; null means none is open.
    /// </summary>
    private static WorldBossActivityEndPopup mInstance;
    private BossEndRewardValue mData;

    #region 组件
    //标题
    UILabel mLblTitle;
    //表头标题
    UILabel mLblTopTitle;
    //名字
    UILabel mLblNameTitle;
    //输出
    UILabel mLblAttackTitle;
    // 排名
    UILabel mLblRankTitle;

    //名字
    UILabel mLblName;
    //输出    
    UILabel mLblAttack;
    // 排名
    UILabel mLblRank;

    //确认
    UILabel mLblOK;
    UIButton mBtnOK;
    #endregion

    #region 初始化
    static WorldBossActivityEndPopup(){}

    /// <summary>
    /// The fixed captions are localized once here, and the value labels are left to CommitData.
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

        mLblOK = UnityHelper.GetLabel(transform, "Btn_ok/Label");

        mLblTitle.text = XmlModel.GetLanguage("worldboss_activityend");// "活动结束";
        mLblTopTitle.text = XmlModel.GetLanguage("worldboss_endTopTitle");//  "你的卓得出色，下面是本次排行";
        mLblNameTitle.text = XmlModel.GetLanguage("worldboss_activityendName"); // "名字---";
        mLblAttackTitle.text = XmlModel.GetLanguage("worldboss_youendAttack"); //  "你的输出----";
        mLblRankTitle.text = XmlModel.GetLanguage("worldboss_youendRank");// "你的排名---";

        mLblOK.text = XmlModel.GetLanguage("com_confirm"); //"确定";

        mBtnOK = UnityHelper.GetButton(transform, "Btn_ok");



        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        base.Start();
    }
    #endregion

    #region 事件

    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    /// <summary>
    /// With null data the three value labels keep whatever text they already had.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mLblName.text = mData.Kill_name;
            mLblAttack.text = mData.Hurt_hp.ToString();
            // Order_num is passed as a string argument to the localized "worldboss_rank" format,
            // so rank 5 is formatted in as "5".
            mLblRank.text = string.Format(XmlModel.GetLanguage("worldboss_rank"), mData.Order_num.ToString());
        }
    }
    #endregion

    #region 公共方法

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    private void Close()
    {
        // The instance is cleared first, so a Show after closing creates a new popup instead of
        // reusing this removed one.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }
    #endregion

    #region 静态方法

    public static void Show(BossEndRewardValue val= null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("WorldBossActivityEndPopup", "WorldBoss");
            var obj = Instantiate(prefab) as GameObject;
            mInstance = obj.GetComponent<WorldBossActivityEndPopup>();
            mInstance.Open(parent);
        }
        // Data is replaced even when an open popup is reused, so a second Show changes what the
        // existing popup displays.
        mInstance.mData = val;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        // Does nothing when no popup is open.
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    #endregion

    protected void OnDestroy()
    {
       
    }
}
