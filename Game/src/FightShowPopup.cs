/*
 * Plays a scripted demonstration of one skill or talent inside a popup, using the FightController
 * chain. Show finds the XmlSkillShow row and instantiates the popup; PlaySkill then collects the
 * prefabs both teams need, turns the row's result string into courses and loads the prefabs one at
 * a time. When the queue is empty, CreateArmys builds every unit at TEAMHP and starts the chain.
 * When the courses run out, the UIPanel with close and replay appears. Replay revives every unit
 * and runs the same courses again. Start only wires that panel, so the demo's own state does not
 * depend on Start running first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightShowPopup : FightController
{
    /// <summary>
    /// Every demo unit starts at this HP, and each entry's currentHp is derived from it as TEAMHP -
    /// showNum.
    /// </summary>
    protected const int TEAMHP = 1000;
    protected GlobalModel mGlobalModel;
    /// <summary>
    /// Armry entries to load, without duplicates; StartLoadHero empties it one entry per load
    /// callback.
    /// </summary>
    protected Queue<string> mNeedLoadPrefabs;
    /// <summary>
    /// Keys are "0-0-" plus the unit's tid, matching the "0" server and user ids that GenerateData
    /// writes.
    /// </summary>
    protected Dictionary<string, UIFightTeam> mAllTeam;
    protected GameObject mTeamPrefab;
    protected Transform mOwnerPanel;
    protected Transform mEnemyPanel;
    protected Transform mBattlePanel;
    protected BattleShaker mShaker;
    protected FightingCourseValue[] mFightDatas;
    protected string[] mOwnerIds;
    protected string[] mEnemyIds;
    /// <summary>
    /// Read position in mFightDatas, advanced by GetNextCourse and reset by Replay and
    /// GenerateData.
    /// </summary>
    protected int mIndex;
    protected UILabel mLbTips; // 文本提示
    protected GameObject mUIPanel;

    protected override void Start()
    {
        // Switched back off in OnDestroy.
        UICamera.currentCamera.orthographic = true;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mUIPanel = UnityHelper.GetObject(transform, "UIPanel");
        mUIPanel.SetActive(false);
        var topBtn = UnityHelper.GetButton(mUIPanel.transform, "btnCloseTop");
        EventDelegate.Add(topBtn.onClick, OnClose);
        var closeBtn = UnityHelper.GetButton(mUIPanel.transform, "btnClose");
        EventDelegate.Add(closeBtn.onClick, OnClose);
        UnityHelper.GetLabel(closeBtn.transform, "Label").text = XmlModel.GetLanguage("com_close");
        var replayBtn = UnityHelper.GetButton(mUIPanel.transform, "btnPlay");
        EventDelegate.Add(replayBtn.onClick, Replay);
        UnityHelper.GetLabel(replayBtn.transform, "Label").text = XmlModel.GetLanguage("com_play");
    }

    protected void OnDestroy()
    {
        // Also drops the hero and effect caches that the loading step filled.
        UICamera.currentCamera.orthographic = false;

        AssetManager.ClearHeroCaches();
        AssetManager.ClearEffectCaches();
    }

    /// <summary>
    /// 改变英雄的血量
    /// </summary>
    /// <param name="num">血量值</param>
    /// <param name="isOwn">是否是己方英雄血量</param>
    protected override void ChangeHP(int num, bool isOwn)
    {
    }

    /// <summary>
    /// 演示兵法
    /// </summary>
    /// <param name="xml"></param>
    public void PlaySkill(XmlSkillShow xml, string desc = "", string title = "")
    {
        // The state is built here and not in Start because Show calls this right after
        // Instantiate, before Unity has called Start.
        mNeedLoadPrefabs = new Queue<string>();
        mAllTeam = new Dictionary<string, UIFightTeam>();
        mBattlePanel = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel/DragPanel").transform;
        mOwnerPanel = UnityHelper.GetObject(mBattlePanel, "OwnerPanel").transform;
        mEnemyPanel = UnityHelper.GetObject(mBattlePanel, "EnemyPanel").transform;
        mLbTips = UnityHelper.GetLabel(transform, "BackPanel/Tips/Label");
        mShaker = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel").GetComponent<BattleShaker>();

        mTeamPrefab = AssetManager.LoadAtModule("FightTeam", "Battle");

        // The position in each array sets the unit's slot; CreateArmy skips empty and "0" entries
        // but keeps counting the index.
        mOwnerIds = xml.owner_team.Split('|');
        mEnemyIds = xml.enemy_team.Split('|');
        mLbTips.text = desc;
        UnityHelper.GetLabel(transform, "BackPanel/Title/Label").text = title;

        foreach (string id in mOwnerIds)
        {
            // int.Parse throws on an empty id, so an empty slot is skipped here, as CreateArmy
            // skips it.
            if (id == string.Empty) continue;
            CollectNeedLoadPrefab(int.Parse(id));
        }

        foreach (string id in mEnemyIds)
        {
            if (id == string.Empty) continue;
            CollectNeedLoadPrefab(int.Parse(id));
        }

        // Courses are built before loading starts, so they are ready when CreateArmys starts the
        // chain.
        GenerateData(xml);

        StartLoadHero();
    }

    protected void Replay()
    {
        mIndex = 0;
        mUIPanel.SetActive(false);
        // Each unit is revived to full HP rather than rebuilt, so the keys in mAllTeam stay the
        // same.
        foreach (var team in mAllTeam.Values) team.Rebirth(TEAMHP);
        // mUIPanel.SetActive(false) above must happen before the chain starts again, because
        // reaching the end of the courses shows the panel once more.
        UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1);
    }

    protected UIBattleTeam GetTeam(string server, string id, int tid)
    {
        var key = server + "-" + id;
        key = key + "-" + tid;
        return GetTeam(key);
    }

    /// <summary>
    /// 获取战报状态的英雄
    /// </summary>
    /// <param name="key">服务器－玩家ID（0－NPCID)-站位ID</param>
    /// <returns></returns>
    protected override UIBattleTeam GetTeam(string key)
    {
        // Returns null for an unknown key; the FightController parsers skip such entries.
        if (mAllTeam.ContainsKey(key)) return mAllTeam[key];
        return null;
    }

    /// <summary>
    /// 生成战斗数据
    /// </summary>
    protected void GenerateData(XmlSkillShow xml)
    {
        mIndex = 0;
        List<FightingCourseValue> list = new List<FightingCourseValue>();
        FightingCourseValue course = new FightingCourseValue();
        FightKillValue data = null;
        string[] lines = xml.result.Split('|');
        // Any id above 18010000 marks a talent demo, so bare sub-action ids count as talent
        // sub-actions.
        bool isTalent = xml.id > 18010000;
        for (int i = 0; i < lines.Length; i++)
        {
            string[] single = lines[i].Split(',');
            // Each '|' record must have exactly six comma fields: skill, action, buff, tid,
            // '_'-separated affected tids and showNum; other records are skipped, but a
            // non-numeric number field throws.
            if (single.Length != 6) continue;
            int skill, action, showNum, tid;
            string buff;
            skill = int.Parse(single[0]);
            action = int.Parse(single[1]);
            buff = single[2];
            tid = int.Parse(single[3]);
            string[] strings = single[4].Split(new char[] { '_' });
            showNum = int.Parse(single[5]);

            course = new FightingCourseValue();
            course.action = action;
            course.operServerid = "0";
            course.operId = "0";
            course.operTidAct = tid;
            // For example, 18000005 is not above 18010000 but is above 18000000, so it becomes
            // operSkillId; a small id becomes a talent or skill sub-action depending on isTalent.
            if (skill > 18010000) course.operTalentId = skill;
            else if (skill > 18000000) course.operSkillId = skill;
            else if (isTalent) course.operTalentLittle = skill;
            else course.operSkillLittle = skill;
            // An empty fifth field leaves operKillerUpdate null, and GetNextCourse later swaps it
            // for an empty array.
            if (strings[0] != string.Empty)
            {
                course.operKillerUpdate = new FightKillValue[strings.Length];
                for (int j = 0; j < strings.Length; j++)
                {
                    data = new FightKillValue();
                    data.serverid = "0";
                    data.userid = "0";
                    data.tid = int.Parse(strings[j]);
                    data.action = action;
                    data.buff = buff;
                    data.showNum = showNum;
                    // For example, showNum 300 gives currentHp 700.
                    data.currentHp = TEAMHP - showNum;
                    course.operKillerUpdate[j] = data;
                }
            }

            list.Add(course);
        }
        mFightDatas = new FightingCourseValue[list.Count];
        for (int i = 0; i < list.Count; i++) mFightDatas[i] = list[i];
    }

    /// <summary>
    /// 收集需要Load el_prefab 的model id
    /// </summary>
    /// <param name="id">英雄，敌人）model id</param>
    protected void CollectNeedLoadPrefab(int id)
    {
        XmlTeamModel model = null;
        // Ranges are tested from the top down: above 30000000 and 11010001–26000000 use
        // XmlNpcHero, 26000001–30000000 uses XmlEnemy, and 1–11010000 uses XmlHero; 0 or below
        // loads nothing.
        if (id > 30000000)
        {
            XmlNpcHero npc = XmlModel.Get<XmlNpcHero>(id);
            if (npc != null) model = XmlModel.Get<XmlTeamModel>(npc.model_id);
        }
        else if (id > 26000000)
        {
            XmlEnemy enemy = XmlModel.Get<XmlEnemy>(id);
            if (enemy != null) model = XmlModel.Get<XmlTeamModel>(enemy.model_id);
        }
        else if (id > 11010000)
        {
            XmlNpcHero hero = XmlModel.Get<XmlNpcHero>(id);
            if (hero != null) model = XmlModel.Get<XmlTeamModel>(hero.model_id);
        }
        else if (id > 11000000)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(id);
            if (hero != null) model = XmlModel.Get<XmlTeamModel>(hero.model_id);
        }
        else if (id > 0)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(id);
            if (hero != null) model = XmlModel.Get<XmlTeamModel>(hero.model_id);
        }
        if (model != null)
        {
            foreach (var str in model.armry.Split('|'))
            {
                // Empty entries, "0" entries and names already queued are skipped, so each prefab
                // loads once.
                if (str != string.Empty && str != "0" && !mNeedLoadPrefabs.Contains(str))
                {
                    mNeedLoadPrefabs.Enqueue(str);
                }
            }
        }
    }

    /// <summary>
    /// 载入英雄
    /// </summary>
    protected void StartLoadHero(object data = null)
    {
        // Also covers a demo with nothing to load, which goes straight to building the units.
        if (mNeedLoadPrefabs.Count <= 0)
        {
            CreateArmys();
            return;
        }
        // Passes itself as the load callback, so loads run one after another until the queue is
        // empty.
        AssetManager.LoadHeroPrefab(mNeedLoadPrefabs.Dequeue(), StartLoadHero, UIActionAnimation.Dire.RIGHTUP);
    }

    /// <summary>
    /// 创建并始化英雄的状态信息
    /// </summary>
    protected virtual void CreateArmys()
    {
        CreateArmy(mOwnerIds, true);
        CreateArmy(mEnemyIds, false);
        // Courses start one delay unit after the units are placed.
        UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1f);
    }

    /// <summary>
    /// 创建英雄
    /// </summary>
    /// <param name="armys">ID组</param>
    /// <param name="isOwn">是否是己方部队</param>
    protected void CreateArmy(string[] armys, bool isOwn)
    {
        for (int i = 0; i < armys.Length; i++)
        {
            if (armys[i] == "0" || armys[i] == string.Empty) continue;
            var vo = new ArmyInfoValue();
            vo.pos = i + 1;
            // Own units get tids from 1 and enemy units from 11; for example, enemy index 2 gives
            // pos 3, tid 13 and key "0-0-13".
            vo.tid = (isOwn ? 1 : 11) + i;
            vo.hpCur = TEAMHP;
            vo.hpMax = TEAMHP;
            vo.heroId = int.Parse(armys[i]);
            var team = CreateTeam(vo, isOwn);
            // Lets each unit find other units by the same keys the controller uses.
            team.getTeamHandler = GetTeam;
        }
    }

    /// <summary>
    /// 创建英雄战斗状态
    /// </summary>
    protected UIFightTeam CreateTeam(ArmyInfoValue vo, bool isOwn)
    {
        GameObject instance = GameObject.Instantiate(mTeamPrefab) as GameObject;
        instance.name = "Team" + vo.pos;
        instance.transform.parent = isOwn ? mOwnerPanel : mEnemyPanel;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = BattleController.GetVectorByPos(vo.pos, 140, 56, isOwn);
        UIFightTeam team = instance.GetComponent<UIFightTeam>();
        team.InitData(vo, 200, mShaker, isOwn, mBattlePanel, vo.tid.ToString());
        // Dictionary.Add throws on a repeated key, so each tid must be created only once.
        mAllTeam.Add("0-0-" + vo.tid, team);
        return team;
    }

    /// <summary>
    /// 执行下一个动作
    /// </summary>
    protected override void ExecuteNextCourse()
    {
        FightingCourseValue vo = GetNextCourse();
        if (vo != null)
        {
            ExecuteCourse(vo);
        }
        else
        {
            // With no course left, the close and replay buttons are shown.
            mUIPanel.SetActive(true);
            if (GlobalModel.GetInstance().isInGuide)
            {
                // During the guide, the guide model is told that the demo has finished.
                ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenFightShow", null);
            }
        }
    }

    /// <summary>
    /// 获取下一个行动数据
    /// </summary>
    protected FightingCourseValue GetNextCourse()
    {
        FightingCourseValue course = null;
        if (mFightDatas != null && mFightDatas.Length > mIndex)
        {
            course = mFightDatas[mIndex++];
            // Missing lists become empty arrays so the parsers can loop without null checks.
            if (course != null && course.operKillerUpdate == null) course.operKillerUpdate = new FightKillValue[0];
            if (course != null && course.targetKillerUpdate == null) course.targetKillerUpdate = new FightKillValue[0];
        }
        return course;
    }

    public static void Show(int skill_lv, XmlSkill skill)
    {
        // The demo row is keyed by skill_type_id; if there is none, an alert is shown and no popup
        // is created.
        XmlSkillShow showxml = XmlModel.Get<XmlSkillShow>(skill.skill_type_id);
        if (showxml == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("battle_nofight"));
            return;
        }
        GameObject prefab = AssetManager.LoadAtModule("FightShowPopup", "Battle");
        GameObject instance = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(instance, true,true,null);
        var showPopup = instance.GetComponent<FightShowPopup>();
        string desc = string.Empty;
        // Levels 4 to 6 share client_4; any other level leaves desc empty.
        switch (skill_lv)
        {
            case 1:
                desc = skill.name + " : " + string.Format(skill.details, skill.client_1 / 10);
                break;
            case 2:
                desc = skill.name + " : " + string.Format(skill.details, skill.client_2 / 10);
                break;
            case 3:
                desc = skill.name + " : " + string.Format(skill.details, skill.client_3 / 10);
                break;
            case 4:
            case 5:
            case 6:
                desc = skill.name + " : " + string.Format(skill.details, skill.client_4 / 10);
                break;
        }
        showPopup.PlaySkill(showxml, desc, XmlModel.GetLanguage("battle_fight"));
    }

    public static void Show(XmlTalent talent)
    {
        // For talents, the demo row is keyed by the talent's own id.
        XmlSkillShow showxml = XmlModel.Get<XmlSkillShow>(talent.id);
        if (showxml == null)
        {
            LabelAlert.Show(XmlModel.GetLanguage("battle_nofight"));
            return;
        }
        GameObject prefab = AssetManager.LoadAtModule("FightShowPopup", "Battle");
        GameObject instance = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(instance, true, true, null);
        var showPopup = instance.GetComponent<FightShowPopup>();
        string desc = talent.name + " : " + talent.details;
        showPopup.PlaySkill(showxml, desc, XmlModel.GetLanguage("battle_talent_show"));
    }
}
