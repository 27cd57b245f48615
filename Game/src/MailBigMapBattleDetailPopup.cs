/*
 * Shows the detail view of a big-map battle report. Show keeps one static popup instance, stores
 * the report and the hero-challenge flag on it and requests a refresh. Start binds the title, the
 * close button and two item renderers, one for the attacker and one for the defender, then runs
 * CommitData. CommitData works out a power number for each side and gives each side's first entry,
 * carrying both numbers, to its renderer. For report types 1 to 3 it fills in the defender as an
 * NPC from configuration tables keyed by the report id.
 */
using UnityEngine;

/// <summary>
/// 大地图战斗军情详情
/// </summary>
public class MailBigMapBattleDetailPopup : Popup
{
    /// <summary>
    /// 实例
    /// </summary>
    private static MailBigMapBattleDetailPopup mInstance;
    /// <summary>
    /// 数据
    /// </summary>
    private MapEmailValue mData;
    /// <summary>
    /// 进攻信息
    /// </summary>
    private UIMailBigMapBattleDetailItemRenderer mAttackInfo;
    /// <summary>
    /// 防守信息页面
    /// </summary>
    private UIMailBigMapBattleDetailItemRenderer mDefenseInfo;
    /// <summary>
    /// 是否魂武者挑战
    /// </summary>
    private bool mIsHeroChallenge;
    public TypeEventHandler eventHandler;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Bg/Title").text = XmlModel.GetLanguage("mail_zhandouxiangxi");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Bg/Close").onClick, Close);
        mAttackInfo = UnityHelper.Get<UIMailBigMapBattleDetailItemRenderer>(transform, "ScrollView/AkInfo");
        mDefenseInfo = UnityHelper.Get<UIMailBigMapBattleDetailItemRenderer>(transform, "ScrollView/DfInfo");
        // CommitData runs only after both renderers are found, because it assigns their Data.
        CommitData();
        base.Start();
    }

    protected override void CommitData()
    {
        // Only index 0 of akinfo and dkinfo is read, so both arrays need at least one element
        // whenever data is present.
        if (mData != null)
        {
            //玩家进攻信息
            mData.akinfo[0].isNpc = false;
            // The attacker is marked as a player just above, so its power is the sum of btn over
            // its heroes, and it stays 0 when it has no heroes. For example, heroes with btn 1200
            // and 800 give 2000.
            int akNum = 0;
            if (mData.akinfo[0].isNpc == false)
            {
                if (mData.akinfo[0].herovo != null && mData.akinfo[0].herovo.Length > 0)
                {
                    foreach (var item in mData.akinfo[0].herovo)
                    {
                        akNum += item.btn;
                    }
                }
            }
            else
            {
                akNum = mData.akinfo[0].battle_num;
            }

            //如果是打防守方，那么设置为NPC
            if (mData.type == "1" || mData.type == "2" || mData.type == "3")
            {
                // Types 1, 2 and 3 mark the defender as an NPC, so its power is taken from
                // battle_num below rather than summed from its heroes.
                mData.dkinfo[0].isNpc = true;

                if (mData.type == "1")
                {
                    // Type 1 reads two tables: the resource row gives soldier_id, and that id
                    // selects the army row that holds power_num.
                    XmlResources xmlResources = XmlModel.Get<XmlResources>(mData.id);
                    XmlBigMapArmy xmlBigMapArmy = XmlModel.Get<XmlBigMapArmy>(xmlResources.soldier_id);
                    mData.dkinfo[0].battle_num = xmlBigMapArmy.power_num;
                    mData.dkinfo[0].npcName = xmlResources.soldier;
                }
                else if (mData.type == "2")
                {
                    XmlResourcesMonster xmlResourcesMonster = XmlModel.Get<XmlResourcesMonster>(mData.id);

                    mData.dkinfo[0].battle_num = xmlResourcesMonster.power_num;
                    mData.dkinfo[0].npcName = xmlResourcesMonster.enemy_name;
                }
                else if (mData.type == "3")
                {
                    XmlResourcesMonsterSpecial xmlResourcesMonster = XmlModel.Get<XmlResourcesMonsterSpecial>(mData.id);

                    // Type 3 sets the NPC power to 0 and takes only the name from the special
                    // monster row.
                    mData.dkinfo[0].battle_num = 0;
                    mData.dkinfo[0].npcName = xmlResourcesMonster.enemy_name;
                }
            }
            int dkNum = 0;
            if (mData.dkinfo[0].isNpc == false)
            {
                if (mData.dkinfo[0].herovo != null && mData.dkinfo[0].herovo.Length > 0)
                {
                    foreach (var item in mData.dkinfo[0].herovo)
                    {
                        dkNum += item.btn;
                    }
                }
            }
            else
            {
                dkNum = mData.dkinfo[0].battle_num;
            }
            // Both entries receive the same pair of numbers, so each renderer has the attacker and
            // defender powers side by side.
            mData.akinfo[0].akHeroPower = akNum;
            mData.akinfo[0].dfHeroPower = dkNum;
            mAttackInfo.Data = mData.akinfo[0];
            mData.dkinfo[0].akHeroPower = akNum;
            mData.dkinfo[0].dfHeroPower = dkNum;
            // The hero-challenge flag is passed only to the defender renderer.
            mDefenseInfo.IsHeroChallenge = mIsHeroChallenge;
            mDefenseInfo.Data = mData.dkinfo[0];


        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void Close()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// 展示界面
    /// </summary>
    /// <param name="data">展示数据</param>
    /// <param name="handler">事件函数</param>
    /// <param name="parent">父控件</param>
    /// <param name="IsHeroChallenge">是魂武者挑战</param>
    public static void Show(MapEmailValue data, TypeEventHandler handler, Transform parent, bool IsHeroChallenge = false)
    {
        // The prefab is loaded and added under the given parent only when no instance exists.
        // Later calls reuse that instance and replace its data.
        if (mInstance == null)
        {
            var popupPrefab = AssetManager.LoadAtModule("MailBigMapBattleDetailPopup", "Mail");
            var popup = GameObject.Instantiate(popupPrefab) as GameObject;
            PopupManager.AddPopup(popup, true, true, parent);
            mInstance = popup.GetComponent<MailBigMapBattleDetailPopup>();
        }
        mInstance.mData = data;
        mInstance.mIsHeroChallenge = IsHeroChallenge;
        // mData and the flag are assigned before this call, so the requested refresh works on the
        // new report.
        mInstance.InvalidNow();
        mInstance.eventHandler = handler;
    }
}
