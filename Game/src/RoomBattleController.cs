/*
 * Plays back a room battle from the data held by BattleModel. Start wires the UI and calls
 * ParseChannelCourse, which flattens every big process into one ordered course list, a
 * tid-to-max-hp map and a per-pairing user table; it also queues hero prefabs and calls
 * StartBattle. CreateArmys places both sides and schedules PlayNormalCourse. That starts a chain
 * in which ExecuteOneTeamCourse hands each course to PlayAttackAnimation and is passed back as its
 * finish callback, until the list runs out or mIsPause stops it. When the course list is done or
 * skipped, the win or lose popup is shown, and its button code decides between closing and
 * ReplayBattle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomBattleController : BattleController
{
    /// <summary>
    /// Base wait in seconds after an attack before the next course starts; it is also the delay
    /// before the result popup and after a skip.
    /// </summary>
    const float NEXT_TIME = 0.8f;

    UIButton mBtnReport;
    UIScrollView mReportScroll;
    Vector3 mReportPosition;
    Transform mReportPanel;
    GameObject mFightPrefab;
    GameObject mLinePrefab;
    //保存每一回合的对战信息
    List<FightingCourseValue> mOneCourse;

    /// <summary>
    /// Maps a team tid to the hpMax first seen for it in any process; CheckForse fills it, and
    /// GetTeamHp and GetForseByTid read it.
    /// </summary>
    Dictionary<int, int> mAllAmryForse;

    /// <summary>
    /// Report lines added to the scroll list, kept so ReplayBattle can destroy them.
    /// </summary>
    List<Transform> mReportLabelList;

    /// <summary>
    /// Keyed "akUserid-dfUserid" for each big process, holding that process's userInfo array;
    /// PlayAttackAnimation reads only element 0's winning flag.
    /// </summary>
    Dictionary<string, UserInfoValue[]> mProcessUsers;

    BattleMapResultValue mMapResult;

    BattleResult mBattleResult;

    /// <summary>
    /// Running total of stacked report label heights; it is the next label's downward offset and
    /// the scroll lift.
    /// </summary>
    float mHeight;
    /// <summary>
    /// Index of the next entry of mOneCourse to play; reset to 0 by StartBattle.
    /// </summary>
    int mOneIndex;
    /// <summary>
    /// PlayNormalCourse starts a chain only when this is 0; a paused chain decrements it and the
    /// end of the list sets it back to 0.
    /// </summary>
    int mThread; //线程
    /// <summary>
    /// Set once every course has played or a skip was pressed; it stops new chains from starting
    /// and makes the next skip close the module.
    /// </summary>
    bool mOneFinish;
    /// <summary>
    /// Checked at each step of the chain; when true, the chain stops before the next course.
    /// </summary>
    bool mIsPause;

    protected override void Start()
    {
        UICamera.currentCamera.orthographic = true;
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mNeedLoadPrefabs = new Queue<string>();
        mAllTeam = new Dictionary<string, UIBattleTeam>();
        // Both observers are removed again in OnDestroy.
        mBattleModel.AddObserver("Close", OnCloseBattle);
        mBattleModel.AddObserver("Result", OnShowBattle);
        mAllAmryForse = new Dictionary<int, int>();
        mOneCourse = new List<FightingCourseValue>();
        mReportLabelList = new List<Transform>();
        mTeamPrefab = AssetManager.LoadAtModule("TeamBattleTeam", "TeamBattle");
        mProcessUsers = new Dictionary<string, UserInfoValue[]>();
        mUIPanel = UnityHelper.GetObject(transform, "UIPanel").transform;
        mBattlePanel = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel/DragPanel").transform;
        mOwnerPanel = UnityHelper.GetObject(mBattlePanel, "OwnerPanel").transform;
        mEnemyPanel = UnityHelper.GetObject(mBattlePanel, "EnemyPanel").transform;
        UITexture bg = UnityHelper.GetObject(mBattlePanel, "StaticPanel/background").GetComponent<UITexture>();
        // The int overload of Random.Range excludes its maximum, so one of the backgrounds
        // numbered 1 to 8 is picked.
        bg.mainTexture = AssetManager.LoadTexture(AssetURI.GetBackgroundPath("battle" + UnityEngine.Random.Range(1, 9)));
        // Bar width scales with screen width: 1080 gives 300, 1400 gives (320/640+1)*300 = 450,
        // and 1720 gives 600.
        int value = Mathf.RoundToInt(((Config.RealWidth - 1080f) / 640.0f + 1f) * 300f);
        mOwnerHpBar = UnityHelper.Get<UISlider>(mUIPanel, "OwnerInfo/HpBar");
        UnityHelper.GetSprite(mOwnerHpBar.transform, "Background").width = value;
        UnityHelper.GetSprite(mOwnerHpBar.transform, "Foreground").width = value;
        mOwnerHpClip = UnityHelper.Get<UISlider>(mUIPanel, "OwnerInfo/HpClip");
        UnityHelper.GetSprite(mOwnerHpClip.transform, "Foreground").width = value;
        mLbOwnerHp = UnityHelper.GetLabel(mUIPanel, "OwnerInfo/Hp/Label");
        mEnemyHpBar = UnityHelper.Get<UISlider>(mUIPanel, "EnemyInfo/HpBar");
        UnityHelper.GetSprite(mEnemyHpBar.transform, "Background").width = value;
        UnityHelper.GetSprite(mEnemyHpBar.transform, "Foreground").width = value;
        mEnemyHpClip = UnityHelper.Get<UISlider>(mUIPanel, "EnemyInfo/HpClip");
        UnityHelper.GetSprite(mEnemyHpClip.transform, "Foreground").width = value;
        mLbEnemyHp = UnityHelper.GetLabel(mUIPanel, "EnemyInfo/Hp/Label");
        mBtnSkip = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnSkip");
        EventDelegate.Add(mBtnSkip.onClick, OnSkip);
        mBtnReport = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnReport");
        EventDelegate.Add(mBtnReport.onClick, OnReport);
        mReportScroll = UnityHelper.Get<UIScrollView>(mUIPanel, "ButtonPanel/ScrollView");
        // The original scroll position is kept so AddReportLabel can lift the list relative to it
        // and ReplayBattle can return to it.
        mReportPosition = mReportScroll.transform.localPosition;
        mReportPanel = UnityHelper.GetObject(mReportScroll, "List").transform;
        mFightPrefab = AssetManager.LoadAtModule("FightReportLabel", "TeamBattle");
        mLinePrefab = AssetManager.LoadAtModule("RoomLineReportLabel", "RoomBattle");
        mLbReportKey = UnityHelper.GetLabel(mUIPanel, "ReportKey");
        mLbReportKey.text = mBattleModel.RoomReportKey;
        // The report key label is only visible when Config.IsDebug is set.
        mLbReportKey.gameObject.SetActive(Config.IsDebug);
        // Runs before any team exists, because CreateTeam later takes each team's hp from the map
        // this fills, and the header info for both sides is set here.
        ParseChannelCourse(mBattleModel.RoomInfo.battleBigProcess, mOneCourse);
        // Each side's array may be null; only non-null arrays have their hero ids queued for
        // loading.
        if (mBattleModel.RoomInfo.akInfo != null)
        {
            foreach (UserInfoValue info in mBattleModel.RoomInfo.akInfo)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }
        if (mBattleModel.RoomInfo.dfInfo != null)
        {
            foreach (UserInfoValue info in mBattleModel.RoomInfo.dfInfo)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }
        mBattleResult = mBattleModel.Result;
        mMapResult = mBattleModel.battleResult;
        StartBattle();
    }

    /// <summary>
    /// Cancels a pending OnShowResult that TeamCourseFinished may have scheduled, besides removing
    /// the model observers.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Close", OnCloseBattle);
            mBattleModel.RemoveObserver("Result", OnShowBattle);
        }
        UpdateManager.GetInstance().RemoveDelayCall(new VoidEventHandler(OnShowResult));
        base.OnDestroy();
    }


    /// <summary>
    /// Fills the OwnerInfo or EnemyInfo header. The Family widget is always hidden, and a null info
    /// leaves name, head and level unchanged.
    /// </summary>
    protected void RefreshInfo(BattleUserInfoValue info, bool isOwn)
    {
        Transform target = UnityHelper.GetObject(mUIPanel, isOwn ? "OwnerInfo" : "EnemyInfo").transform;
        UIFamilyEM family = UnityHelper.Get<UIFamilyEM>(target, "Family");
        family.gameObject.SetActive(false);
        if (info != null)
        {
            string headIcon, nickName = info.nickName;
            // In a "newerfight" battle each side gets a fixed head icon, whatever headid holds.
            if (mBattleModel.battleType == "newerfight")
            {
                headIcon = isOwn ? "h11000027" : "h30000001";
            }
            else
            {
                // A headid outside 11010000..30000000 gets an "h" prefix, so 30000001 becomes
                // "h30000001", while 20000000 is used as "20000000".
                if (info.headid < 11010000 || info.headid > 30000000)
                {
                    headIcon = "h" + info.headid;
                }
                else
                {
                    headIcon = info.headid.ToString();
                }
                //如果是机器人
                if (info.userid.IndexOf("-") > -1)
                {
                    // The NPC name is looked up by the userid without its first character, so
                    // "-12" is looked up as "12"; if nothing is found, nickName is kept.
                    XmlNpcName node = XmlModel.Get<XmlNpcName>(info.userid.Substring(1));
                    if (node != null)
                    {
                        nickName = node.name;
                    }
                }
            }
            UnityHelper.GetLabel(target, "Name/Label").text = nickName;
            UnityHelper.GetSprite(target, "Head/Sprite").spriteName = headIcon;
            UnityHelper.GetLabel(target, "Level/Label").text = info.level.ToString();
        }
    }

    protected override void StartBattle()
    {
        AudioManager.GetInstance().PlayMusic("battle", false, true);
        // Both counters restart at 0 because CreateTeam adds one for every team it places.
        mOwnerCurHp = mEnemyCurHp = 0;
        mBtnReport.isEnabled = false;
        // Skip is only usable on a replay; the report button unlocks after the 3-unit UIDelayCall.
        mBtnSkip.isEnabled = mIsReplay;
        UIDelayCall.Begin(gameObject, 3, delegate
        {
            mBtnReport.isEnabled = true;
        });
        mOneFinish = false;
        mOneIndex = 0;
        StartLoadHero(null);
    }

    /// <summary>
    /// 放置所有在屏幕上的部队
    /// </summary>
    protected override void CreateArmys()
    {
        // Both sides use channel 2, so teams sit at positions 5, 8, 11, 14 and so on.
        CreateArmy(mBattleModel.RoomInfo.akInfo, 2);
        CreateArmy(mBattleModel.RoomInfo.dfInfo, 2, false);
        // Since each placed team adds 1, the maximum "hp" of a side equals its number of teams,
        // and ChangeHP(1, ...) removes one per death.
        mOwnerMaxHp = mOwnerCurHp;
        mEnemyMaxHp = mEnemyCurHp;
        ChangeHP(0, true);
        ChangeHP(0, false);
        CloudAlert.Hide(null, 0.7f);
        // Course playback starts 2 seconds after the armies are placed.
        UpdateManager.GetInstance().DelayCall(PlayNormalCourse, 2.0f);
    }

    /// <summary>
    /// Also passed to the report popup as its resume callback; it clears the pause and starts a
    /// chain only if none is running and playback has not finished.
    /// </summary>
    void PlayNormalCourse()
    {
        mIsPause = false;
        if (mThread == 0)
        {
            if (!mOneFinish)
            {
                mThread++;
                ExecuteOneTeamCourse();
            }
        }
    }

    /// <summary>
    /// 一对英雄的战斗流程
    /// </summary>
    void ExecuteOneTeamCourse()
    {
        // The chain is left here and mThread is decremented, so PlayNormalCourse can later resume
        // from mOneIndex.
        if (mIsPause)
        {
            mThread--;
            return;
        }
        if (mOneIndex < mOneCourse.Count)
        {
            // Passing this method as onFinish makes the courses play one after another, each after
            // the previous one's animation and waits.
            PlayAttackAnimation(mOneCourse[mOneIndex++], ExecuteOneTeamCourse);
        }
        else
        {
            // The list is exhausted, so mThread is cleared and the finish runs after 0.5 s.
            mThread = 0;
            UpdateManager.GetInstance().DelayCall(OneCourseFinished, 0.5f);
        }

    }

    /// <summary>
    /// Linear search of the attacker or defender array by userid; it returns null when no entry
    /// matches and expects the chosen array to be non-null.
    /// </summary>
    UserInfoValue GetUserByID(string userid, bool isAK)
    {
        UserInfoValue[] tempArray = isAK ? mBattleModel.RoomInfo.akInfo : mBattleModel.RoomInfo.dfInfo;
        for (var i = 0; i < tempArray.Length; i++)
        {
            if (tempArray[i].userid == userid)
            {
                return tempArray[i];
            }
        }
        return null;
    }

    void OneCourseFinished()
    {
        mOneFinish = true;
        TeamCourseFinished();
    }

    /// <summary>
    /// Reached from OneCourseFinished and, after a skip, from OnSkip, which has already set
    /// mOneFinish. It notifies "TeamFinish", locks skip, schedules the result and destroys any open
    /// mPopupPanel.
    /// </summary>
    void TeamCourseFinished()
    {
        if (mOneFinish)
        {
            mBattleModel.NotifyAnObserver("TeamFinish", null);
            mBtnSkip.isEnabled = false;
            UpdateManager.GetInstance().DelayCall(OnShowResult, NEXT_TIME);
            if (mPopupPanel != null && mPopupPanel.transform != null)
            {
                GameObject.Destroy(mPopupPanel.gameObject);
            }
        }
    }

    void OnShowResult()
    {
        // Any result other than Victory shows the lose popup.
        if (mBattleResult == BattleResult.Victory)
        {
            RoomBattleWinPopup.Show(mMapResult, CloseResult, transform);
        }
        else
        {
            RoomBattleLosePopup.Show(mMapResult, CloseResult, transform);
        }
    }

    /// <summary>
    /// The popups pass 0 to close, which hides the module behind the cloud and calls CloseBattle,
    /// or 1 to replay; other values do nothing.
    /// </summary>
    protected override void CloseResult(object type)
    {
        if ((int)type == 0)
        {
            CloudAlert.Show(delegate
            {
                ModuleManager.Hide(gameObject, true);
                mBattleModel.CloseBattle();
            }, true, null, 0.5f);
        }
        else if ((int)type == 1)
        {
            ReplayBattle();
        }
    }

    void PlayAttackAnimation(FightingCourseValue course, VoidEventHandler onFinish)
    {
        // Only the first entry of each update array is used: the target side and the operating
        // side.
        FightKillValue beKiller = course.targetKillerUpdate[0];
        FightKillValue killer = course.operKillerUpdate[0];
        UITeamBattleTeam beKillerTeam = GetTeam(beKiller.tid.ToString()) as UITeamBattleTeam;
        UITeamBattleTeam killerTeam = GetTeam(killer.tid.ToString()) as UITeamBattleTeam;
        // If either team cannot be found, the course is skipped by calling onFinish at once, so
        // the chain keeps going.
        if (beKillerTeam == null || killerTeam == null)
        {
            onFinish();
            return;
        }
        beKillerTeam.PlayAttackAnim(false);
        killerTeam.PlayAttackAnim(false);
        UpdateManager.GetInstance().DelayCall(() =>
        {
            // This runs 0.6 s after the attack animation; hit info is shown only if neither team
            // was already dead by then.
            if (!beKillerTeam.isDie && !killerTeam.isDie)
            {
                ShowHitInfo(beKiller, beKillerTeam.arms);
                ShowHitInfo(killer, killerTeam.arms);
                // The report line puts the survivor first and the dead hero last.
                if (beKiller.isDie == 1 || killer.isDie == 1)
                {
                    if (beKiller.isDie == 1)
                    {
                        AddReportLabel(CreateLineLabel(killerTeam.heroName, XmlModel.GetLanguage("battle_roomreport"), beKillerTeam.heroName));
                    }
                    else if (killer.isDie == 1)
                    {
                        AddReportLabel(CreateLineLabel(beKillerTeam.heroName, XmlModel.GetLanguage("battle_roomreport"), killerTeam.heroName));
                    }
                }
            }
            // Only while courses remain: the process is looked up with the own-side userid first,
            // which matches the akUserid-dfUserid key, and its first user's winning flag of 1
            // calls ChangeForse(0, true) on the own-side team.
            if (mOneIndex < mOneCourse.Count)
            {
                if (killerTeam.isOwn)
                {
                    string akKey = killer.userid + "-" + beKiller.userid;
                    if (mProcessUsers.ContainsKey(akKey))
                    {
                        UserInfoValue userInfo = mProcessUsers[akKey][0];
                        if (userInfo.winning == 1)
                        {
                            killerTeam.ChangeForse(0, true);
                        }
                    }
                }
                else
                {
                    string dfKey = beKiller.userid + "-" + killer.userid;
                    if (mProcessUsers.ContainsKey(dfKey))
                    {
                        UserInfoValue userInfo = mProcessUsers[dfKey][0];
                        if (userInfo.winning == 1)
                        {
                            beKillerTeam.ChangeForse(0, true);
                        }
                    }
                }
            }
            float moveTime = NEXT_TIME;
            if (beKillerTeam.isDie)
            {
                // Living teams behind the dead one on the same side (pos+3 up to 15) get
                // MoveTo(-1, 0.5f); for pos 5, positions 8, 11 and 14 are checked.
                for (int i = beKillerTeam.data.pos + 3; i <= 15; i += 3)
                {
                    UIBattleTeam team = GetTeamByPos(i, beKillerTeam.isOwn);
                    if (team != null)
                    {
                        team.MoveTo(-1, 0.5f);
                    }

                }
                // A death lengthens the wait before the next course from 0.8 s to 1.3 s.
                moveTime = 1.3f;
            }
            if (killerTeam.isDie)
            {
                for (int i = killerTeam.data.pos + 3; i <= 15; i += 3)
                {
                    UIBattleTeam team = GetTeamByPos(i, killerTeam.isOwn);
                    if (team != null)
                    {
                        team.MoveTo(-1, 0.5f);
                    }
                }
                moveTime = 1.3f;

            }
            UpdateManager.GetInstance().DelayCall(onFinish, moveTime);
        }
        , 0.6f);
    }

    /// <summary>
    /// effectId is the arms value of the team being updated.
    /// </summary>
    void ShowHitInfo(FightKillValue killer, int effectId)
    {
        UIBattleTeam killerTeam = GetTeam(killer.tid.ToString());
        if (killerTeam != null)
        {
            // A negative showNum is shown as an Add of its magnitude, so -30 shows Add 30; zero or
            // more is shown as Sub.
            if (killer.showNum < 0)
            {
                killerTeam.ShowLabel(UIBattleAlert.Type.Add, -killer.showNum);
            }
            else
            {
                killerTeam.ShowLabel(UIBattleAlert.Type.Sub, killer.showNum);
            }
            killerTeam.ChangeForse(killer.currentHp, true);
            // On death, force is set to 0 and one unit is taken off that side's counter with
            // ChangeHP(1, side).
            if (killer.isDie == 1)
            {
                killerTeam.ChangeForse(0, true);
                ChangeHP(1, killerTeam.isOwn);
            }
            killerTeam.PlayHitEffect(effectId);
        }

    }

    /// <summary>
    /// 解析战斗战报
    /// </summary>
    /// <param name="processes"></param>
    void ParseChannelCourse(RoomBattleBigProcessValue[] processes, List<FightingCourseValue> channelCourses)
    {
        // With a null array nothing is parsed, so mOneCourse stays empty and playback goes
        // straight to the finish.
        if (processes != null)
        {
            for (int i = 0; i < processes.Length; i++)
            {
                //由于战报中没有玩家id 使用战斗双方角色的
                string processKey = processes[i].battleInfo.akObj.userid + "-" + processes[i].battleInfo.dfObj.userid;
                // Dictionary.Add throws ArgumentException if two processes share the same
                // attacker-defender pair.
                mProcessUsers.Add(processKey, processes[i].userInfo);
                CheckForse(processes[i].battleInfo.akArmy);
                CheckForse(processes[i].battleInfo.dfArmy);
                // Courses are appended in process order, so the playback order is process order
                // followed by course order.
                foreach (FightingCourseValue course in processes[i].battleInfo.result)
                {
                    channelCourses.Add(course);
                }
                // The header shows the two users of the first process only.
                if (i == 0)
                {
                    RefreshInfo(processes[0].battleInfo.akObj, true);
                    RefreshInfo(processes[0].battleInfo.dfObj, false);
                }
            }
        }
    }


    void CheckForse(ArmyInfoValue[] armys)
    {
        foreach (ArmyInfoValue army in armys)
        {
            // The first hpMax seen for a tid is kept; later processes listing the same tid do not
            // overwrite it.
            if (!mAllAmryForse.ContainsKey(army.tid))
            {
                mAllAmryForse.Add(army.tid, army.hpMax);
            }
        }
    }

    /// <summary>
    /// Returns 0 for an unknown tid, while GetTeamHp returns 5.
    /// </summary>
    int GetForseByTid(int tid)
    {
        if (mAllAmryForse.ContainsKey(tid))
        {
            return mAllAmryForse[tid];
        }
        return 0;
    }

    void CreateArmy(UserInfoValue[] armys, int channel, bool isOwn = true)
    {
        if (armys != null)
        {
            for (int i = 0; i < armys.Length; i++)
            {
                // The position is (i+1)*3+channel; with channel 2 the indices 0..3 give 5, 8, 11
                // and 14, in the same +3 steps PlayAttackAnimation walks.
                CreateTeam(armys[i], (i + 1) * 3 + channel, isOwn);
            }
        }
    }

    /// <summary>
    /// 创建部队
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="pos"></param>
    /// <param name="isOwn"></param>
    UIBattleTeam CreateTeam(UserInfoValue vo, int pos, bool isOwn)
    {
        // A null entry or a tid of 0 or less places nothing and does not add to the side's
        // counter.
        if (vo == null || vo.tid <= 0)
            return null;
        UITeamBattleTeam team;
        string teamID = vo.tid.ToString();
        // On a replay the team that already exists is reused: it is repositioned and reborn with
        // its stored hp instead of being cloned again.
        if (mAllTeam.ContainsKey(teamID))
        {
            team = mAllTeam[teamID] as UITeamBattleTeam;
            team.pos = pos;
            team.Rebirth(GetTeamHp(vo.tid));
            team.transform.localPosition = GetVectorByPos(pos, isOwn, 3, 0f);
        }
        else
        {

            ArmyInfoValue data = new ArmyInfoValue();
            data.pos = pos;
            data.tid = vo.tid;
            data.heroId = vo.heroId;
            // Current and maximum hp both start at the parsed hpMax, or 5 when the tid is not in
            // the map.
            data.hpCur = data.hpMax = GetTeamHp(vo.tid);
            GameObject clone = UnityEngine.Object.Instantiate(mTeamPrefab) as GameObject;
            clone.name = "Team" + pos;
            clone.transform.parent = isOwn ? mOwnerPanel : mEnemyPanel;
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = GetVectorByPos(pos, isOwn, 3, 0f);
            team = clone.GetComponent<UITeamBattleTeam>();
            team.InitData(data, 110, mShaker, isOwn, mBattlePanel, string.Empty);
            team.heroName = vo.nickName;
            if (!isOwn)
            {
                // Enemy team names come from an XmlNpcName lookup by accountid when one exists.
                XmlNpcName node = XmlModel.Get<XmlNpcName>(vo.accountid);
                if (node != null)
                {
                    team.heroName = node.name;
                }
            }
            mAllTeam.Add(vo.tid.ToString(), team);
        }
        // The counter grows for every team placed, new or reused.
        if (isOwn)
        {
            mOwnerCurHp++;
        }
        else
        {
            mEnemyCurHp++;
        }
        return team;
    }

    protected UIBattleTeam GetTeamByPos(int pos, bool isOwn = true)
    {
        foreach (UIBattleTeam team in mAllTeam.Values)
        {
            // Only living teams (curHp > 0) on the requested side match, and the first match is
            // returned.
            if (team.curHp > 0 && team.isOwn == isOwn && team.data.pos == pos)
            {
                return team;
            }
        }
        return null;
    }

    protected int GetTeamHp(int tid)
    {
        if (mAllAmryForse.ContainsKey(tid))
        {
            return mAllAmryForse[tid];
        }
        return 5;
    }

    void OnReport()
    {
        // Pausing stops the chain before its next course; the popup gets PlayNormalCourse as its
        // callback to resume.
        mIsPause = true;
        TeamReportPopup.Show(mBattleModel.RoomInfo.battleRoundInfo, PlayNormalCourse, transform);
    }

    protected override void OnSkip()
    {
        // A second skip after the finish closes the module; the first one marks the playback
        // finished, pauses it and shows the result after NEXT_TIME.
        if (mOneFinish)
        {
            CloudAlert.Show(delegate
            {
            ModuleManager.Hide(gameObject, true);
            }, true, null, 0.5f);
        }
        else
        {
            mOneFinish = true;
            mIsPause = true;
            UpdateManager.GetInstance().DelayCall(TeamCourseFinished, NEXT_TIME);
        }

    }

    protected override void ReplayBattle()
    {
        // Clears the report list and scrolls it back before the new run, because AddReportLabel
        // offsets from mHeight.
        foreach (Transform trans in mReportLabelList)
        {
            Destroy(trans.gameObject);
        }
        mReportLabelList.Clear();
        SpringPanel.Begin(mReportScroll.gameObject, new Vector3(mReportPosition.x, mReportPosition.y), 10);
        mHeight = 0;
        // The replay flag is what lets StartBattle enable skip.
        mIsReplay = true;
        mBattleModel.ActionIndex = 0;
        CloudAlert.Show(StartBattle, false, null, 0.7f);
    }

    Transform CreateLineLabel(string info1, string info2, string info3)
    {
        GameObject go = UnityEngine.Object.Instantiate(mLinePrefab) as GameObject;
        UIRoomLineReportLabel label = go.GetComponent<UIRoomLineReportLabel>();
        label.SetData(info1, info2, info3);
        return go.transform;
    }

    Transform CreateFightLabel(string huid1, string name1, string huid2, string name2, string battlekey)
    {
        GameObject go = UnityEngine.Object.Instantiate(mFightPrefab) as GameObject;
        UIFightReportLabel label = go.GetComponent<UIFightReportLabel>();
        label.SetData(huid1, name1, huid2, name2, battlekey);
        label.eventHandler = OnClickFightLabel;
        return go.transform;
    }

    void AddReportLabel(Transform label)
    {
        label.parent = mReportPanel;
        label.localScale = Vector3.one;
        // Labels stack downward. With two labels 40 high, the second sits at y -40 and the scroll
        // moves to the original y plus 80, which keeps the newest line in view.
        label.localPosition = new Vector3(0, -mHeight);
        mReportLabelList.Add(label);
        mHeight += NGUIMath.CalculateRelativeWidgetBounds(label).size.y;
        SpringPanel.Begin(mReportScroll.gameObject, new Vector3(mReportPosition.x, mReportPosition.y + mHeight), 10f);
    }

    string GetBattleKey(string akKey, string dfKey)
    {
        return string.Empty;
    }

    void OnClickFightLabel(object data)
    {
        string key = data.ToString();
        // An empty key is ignored; otherwise playback pauses and this object is hidden while the
        // report is shown.
        if (key != string.Empty)
        {
            mIsPause = true;
            CloudAlert.Show(delegate
            {
                gameObject.SetActive(false);
                BattleController.ShowReport(key, false);
            }, false, null, 0.7f);
        }
    }

    /// <summary>
    /// A "Close" notification shows this object again.
    /// </summary>
    void OnCloseBattle(object data)
    {
        gameObject.SetActive(true);
    }

    void OnShowBattle(object data)
    {
        // A "Result" notification hides this object after 0.6.
        UIDelayCall.Begin(gameObject, 0.6f, delegate
        {
            gameObject.SetActive(false);
        });
    }
}
