/*
 * UIBattleTeam variant whose Initialize creates empty soldier, position, buff and hidden-team
 * collections. It also finds its soldier and effect panels and loads the BattleAlert prefab.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIFightTeam : UIBattleTeam
{

    public UIFightTeam()
        : base()
    {
    }

    /// <summary>
    /// Each call builds new collections, so calling it again discards the soldiers and buffs stored
    /// so far.
    /// </summary>
    protected override void Initialize()
    {
        // 实例化UI部队资源数据存储对象
        mSoldiers = new Dictionary<int, UIActionAnimation>();
        // 实例化UI部队坐标位置的数据存储对象
        mSoldierPositions = new Dictionary<int, Vector3>();
        mBuffBout = new Dictionary<string, int>();
        mBuffs = new Dictionary<string, GameObject>();
        mTeamHide = new List<XmlTeamHide>();

        mSoldierPanel = UnityHelper.GetObject(transform, "SoldierPanel");

        mEffectPanel = UnityHelper.Get<UIPanel>(transform, "EffectPanel");
        mLabelPrefab = AssetManager.LoadAtModule("BattleAlert", "Battle");

        // 记录自身初始位置
        mStartPosition = localPosition;

        // 部队放置完成
        mIsInitialize = true;
    }

}
