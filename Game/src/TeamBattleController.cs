/*
 * Replays a three-channel team battle from the server data in BattleModel.TeamInfo and keeps a
 * scrolling battle report beside it. Start parses each channel's fight records into four queues,
 * records every army's starting strength, queues hero prefabs and calls StartBattle. CreateArmys
 * then places both sides, plays the special queue first, and after a fixed timeline of effects
 * starts channels one to three side by side. Each channel advances one record at a time through
 * PlayAttackAnimation, whose completion callback calls the channel's step method again, so the
 * channel's index field is its only cursor. When all three finish flags are set, the final winner
 * line and result popup follow; Skip, Report, Replay and fight-label clicks pause or jump this
 * flow through the shared isPause flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamBattleController : BattleController
{
    /// <summary>
    /// Seconds waited after an ordinary exchange before the next record plays, and before the
    /// result popup once all channels are done.
    /// </summary>
    private const float NEXT_TIME = 0.8f;

    private UILabel mLbSkip;				// Skip

    private UIButton mBtnReport;			// Report
    private UIScrollView mReportScroll;		// 战斗回顾
    /// <summary>
    /// Rest position of the scroll view, captured in Start; replay and every new label spring the
    /// scroll view relative to it.
    /// </summary>
    private Vector3 mReportPosition;
    private Transform mReportPanel;

    private GameObject mFightPrefab;
    private GameObject mLinePrefab;

    /// <summary>
    /// Fight records per channel, filled once in Start by ParseChannelCourse and replayed by index;
    /// the special queue plays first and alone.
    /// </summary>
    private List<FightingCourseValue> mSpeCourse;	// 特殊队回和
    private List<FightingCourseValue> mOneCourse;
    private List<FightingCourseValue> mTwoCourse;
    private List<FightingCourseValue> mThreeCourse;

    /// <summary>
    /// Starting strength per army tid, taken from hpMax the first time the tid appears; later
    /// entries for the same tid are ignored. GetTeamHp and CopyCourse read it, so parsing has to
    /// happen before armies are created.
    /// </summary>
    private Dictionary<int, int> mAllAmryForse;

    private UIFamilyEM[] mResults;				// 结果Em
    /// <summary>
    /// Rest local positions of the result emblems; ShowResultEm tweens each emblem to its slot from
    /// the winning team's position.
    /// </summary>
    private Vector3[] mResultsPos;

    /// <summary>
    /// Report labels added so far, kept so a replay can destroy them all.
    /// </summary>
    private List<Transform> mReportLabelList;
    /// <summary>
    /// Total height of the stacked report labels; the next label is placed at -mHeight.
    /// </summary>
    private float mHeight;

    /// <summary>
    /// Index of the next record in each queue; StartBattle resets them to zero, while pauses leave
    /// them unchanged so playback resumes where it stopped.
    /// </summary>
    private int mSpeIndex;
    private int mOneIndex;
    private int mTwoIndex;
    private int mThreeIndex;

    /// <summary>
    /// Set when a channel has played out or when Skip forces the end; TeamCourseFinished acts only
    /// when all three are true.
    /// </summary>
    private bool mOneFinish;
    private bool mTwoFinish;
    private bool mThreeFinish;

    /// <summary>
    /// True while the special queue is playing; deaths then neither pass 1 to ChangeHP nor shift
    /// the teams behind the dead one.
    /// </summary>
    private bool mIsSpeCourse;

    #region Unity event

    protected override void Start()
    {
        UICamera.currentCamera.orthographic = true;

        mBattleModel = ModelManager.GetModel<BattleModel>();
        mBattleModel.AddObserver("Close", new NotificationObserver(OnCloseBattle));
        mBattleModel.AddObserver("Result", new NotificationObserver(OnShowBattle));

        mNeedLoadPrefabs = new Queue<string>();
        mAllTeam = new Dictionary<string, UIBattleTeam>();
        mAllAmryForse = new Dictionary<int, int>();

        // Both sides start from 15; CreateTeam counts teams up in mOwnerCurHp and mEnemyCurHp, and
        // each death outside the special round passes 1 to ChangeHP.
        mEnemyMaxHp = mOwnerMaxHp = 15;

        mSpeCourse = new List<FightingCourseValue>();
        mOneCourse = new List<FightingCourseValue>();
        mTwoCourse = new List<FightingCourseValue>();
        mThreeCourse = new List<FightingCourseValue>();

        mReportLabelList = new List<Transform>();

        mTeamPrefab = AssetManager.LoadAtModule("TeamBattleTeam", "TeamBattle");

        mUIPanel = UnityHelper.GetObject(transform, "UIPanel").transform;
        mBattlePanel = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel/DragPanel").transform;
        mOwnerPanel = UnityHelper.GetObject(mBattlePanel, "OwnerPanel").transform;
        mEnemyPanel = UnityHelper.GetObject(mBattlePanel, "EnemyPanel").transform;

        // Bar width scales linearly with screen width: 1080 gives 300, 1720 gives 600, and
        // narrower screens go below 300.
        int width = Mathf.RoundToInt((Config.RealWidth - 1080F) / 640F * 300F + 300F);
        mOwnerHpBar = UnityHelper.Get<UISlider>(mUIPanel, "OwnerInfo/HpBar");
        UnityHelper.GetSprite(mOwnerHpBar.transform, "Background").width = width;
        UnityHelper.GetSprite(mOwnerHpBar.transform, "Foreground").width = width;
        mOwnerHpClip = UnityHelper.Get<UISlider>(mUIPanel, "OwnerInfo/HpClip");
        UnityHelper.GetSprite(mOwnerHpClip.transform, "Foreground").width = width;
        mLbOwnerHp = UnityHelper.GetLabel(mUIPanel, "OwnerInfo/Hp/Label");

        mEnemyHpBar = UnityHelper.Get<UISlider>(mUIPanel, "EnemyInfo/HpBar");
        UnityHelper.GetSprite(mEnemyHpBar.transform, "Background").width = width;
        UnityHelper.GetSprite(mEnemyHpBar.transform, "Foreground").width = width;
        mEnemyHpClip = UnityHelper.Get<UISlider>(mUIPanel, "EnemyInfo/HpClip");
        UnityHelper.GetSprite(mEnemyHpClip.transform, "Foreground").width = width;
        mLbEnemyHp = UnityHelper.GetLabel(mUIPanel, "EnemyInfo/Hp/Label");

        mBtnSkip = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnSkip");
        EventDelegate.Add(mBtnSkip.onClick, OnSkip);

        mBtnSpeed = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnSpeed");
        EventDelegate.Add(mBtnSpeed.onClick, OnSpeed);
        mLbSpeed = UnityHelper.GetLabel(mBtnSpeed.transform, "Label");
        mLbSpeed.text = "X" + mBattleModel.TimeStep;

        // Passing true includes inactive emblems, which StartBattle hides; array indices 0 to 2
        // serve channels one to three.
        mResults = UnityHelper.GetObject(mUIPanel, "Time/Result").GetComponentsInChildren<UIFamilyEM>(true);
        mResultsPos = new Vector3[mResults.Length];
        for (int i = 0; i < mResults.Length; i++)
        {
            mResultsPos[i] = mResults[i].transform.localPosition;
        }

        UnityHelper.Get<UIFamilyEM>(mUIPanel, "OwnerInfo/FamilyEM").SetData(mBattleModel.TeamInfo.akFamilyHuId, mBattleModel.TeamInfo.akUnionName);
        UnityHelper.Get<UIFamilyEM>(mUIPanel, "EnemyInfo/FamilyEM").SetData(mBattleModel.TeamInfo.dfFamilyHuId, mBattleModel.TeamInfo.dfUnionName);

        mBtnReport = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnReport");
        EventDelegate.Add(mBtnReport.onClick, OnReport);

        mReportScroll = UnityHelper.Get<UIScrollView>(mUIPanel, "ButtonPanel/ScrollView");
        mReportPosition = mReportScroll.transform.localPosition;
        mReportPanel = UnityHelper.GetObject(mReportScroll, "List").transform;

		mLbSkip = UnityHelper.GetLabel (mBtnSkip.transform, "Label");

        mFightPrefab = AssetManager.LoadAtModule("FightReportLabel", "TeamBattle");
        mLinePrefab = AssetManager.LoadAtModule("LineReportLabel", "TeamBattle");

        // The speed button acts as a replay button here (OnSpeed restarts the battle), so its
        // label ends up as "Replay" and the speed text set above does not remain.
        mLbSpeed.text = "Replay";

        mLbReportKey = UnityHelper.GetLabel(mUIPanel, "ReportKey");
        mLbReportKey.text = mBattleModel.TeamReportKey;
        // The report key is visible only when Config.IsDebug is set.
        mLbReportKey.gameObject.SetActive(Config.IsDebug);

        // Parsing fills mAllAmryForse as well as the queues, so it comes before the armies are
        // created in CreateArmys, which take their strength from it.
        ParseChannelCourse(mBattleModel.TeamInfo.channelSpecial, mSpeCourse);
        ParseChannelCourse(mBattleModel.TeamInfo.channelOne, mOneCourse);
        ParseChannelCourse(mBattleModel.TeamInfo.channelTwo, mTwoCourse);
        ParseChannelCourse(mBattleModel.TeamInfo.channelThree, mThreeCourse);

        // Only a positive hero id counts as a present special team; null channel arrays are
        // skipped.
        if (mBattleModel.TeamInfo.akSpecial.heroId > 0)
        {
            CollectNeedLoadPrefab(mBattleModel.TeamInfo.akSpecial.heroId);
        }

        if (mBattleModel.TeamInfo.akInfoOne != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.akInfoOne)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        if (mBattleModel.TeamInfo.akInfoTwo != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.akInfoTwo)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        if (mBattleModel.TeamInfo.akInfoThree != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.akInfoThree)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        if (mBattleModel.TeamInfo.dfSpecial.heroId > 0)
        {
            CollectNeedLoadPrefab(mBattleModel.TeamInfo.dfSpecial.heroId);
        }

        if (mBattleModel.TeamInfo.dfInfoOne != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.dfInfoOne)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        if (mBattleModel.TeamInfo.dfInfoTwo != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.dfInfoTwo)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        if (mBattleModel.TeamInfo.dfInfoThree != null)
        {
            foreach (UserInfoValue info in mBattleModel.TeamInfo.dfInfoThree)
            {
                CollectNeedLoadPrefab(info.heroId);
            }
        }

        StartBattle();
    }

    protected override void OnDestroy()
    {
        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Close", new NotificationObserver(OnCloseBattle));
            mBattleModel.RemoveObserver("Result", new NotificationObserver(OnShowBattle));
        }

        // Cancels a pending result popup call so it does not run after this object is gone.
        UpdateManager.GetInstance().RemoveDelayCall(OnShowResult);

        base.OnDestroy();
    }

    #endregion

    #region StartBattle

    protected override void StartBattle()
    {
        AudioManager.GetInstance().PlayMusic("battle", false, true);

        mLbSkip.text = "Skip";

        // Team counts start at zero and CreateTeam adds one per team.
        mOwnerCurHp = 0;
        mEnemyCurHp = 0;

        // The report button stays disabled for the first five seconds.
        mBtnReport.isEnabled = false;

        UIDelayCall.Begin(gameObject, 5F, () => { mBtnReport.isEnabled = true; });
        mBtnSkip.isEnabled = true;

        mBtnSpeed.isEnabled = false;

        mOneFinish = false;
        mTwoFinish = false;
        mThreeFinish = false;

        mSpeIndex = 0;
        mOneIndex = 0;
        mTwoIndex = 0;
        mThreeIndex = 0;

        // Hides emblems left from a previous run so a replay starts without them.
        for (int i = 0; i < mResults.Length; i++)
        {
            mResults[i].gameObject.SetActive(false);
        }

        StartLoadHero(null);
    }

    protected override void CreateArmys()
    {
        // Each side's special team takes position 2; channel armies take (i + 1) * 3 + channel, so
        // channel 1 fills 4, 7, 10, 13 and channel 3 fills 6, 9, 12, 15, putting each channel on
        // positions 3 apart.
        CreateTeam(mBattleModel.TeamInfo.akSpecial, 2, true);
        CreateArmy(mBattleModel.TeamInfo.akInfoOne, 1);
        CreateArmy(mBattleModel.TeamInfo.akInfoTwo, 2);
        CreateArmy(mBattleModel.TeamInfo.akInfoThree, 3);

        CreateTeam(mBattleModel.TeamInfo.dfSpecial, 2, false);
        CreateArmy(mBattleModel.TeamInfo.dfInfoOne, 1, false);
        CreateArmy(mBattleModel.TeamInfo.dfInfoTwo, 2, false);
        CreateArmy(mBattleModel.TeamInfo.dfInfoThree, 3, false);

        ChangeHP(0, true);
        ChangeHP(0, false);

        // The special round is flagged before its delayed start so its deaths are not counted.
        mIsSpeCourse = true;
        CloudAlert.Hide(null, 0.7F);
        UpdateManager.GetInstance().DelayCall(ExecuteSpeTeamCourse, 2F);
    }

    private void ExecuteSpeTeamCourse()
    {
        // Each record's completion callback re-enters this method, so records play one after
        // another; unlike the channel queues, this one does not check isPause.
        if (mSpeIndex < mSpeCourse.Count)
        {
            PlayAttackAnimation(mSpeCourse[mSpeIndex++], ExecuteSpeTeamCourse);
        }
        else
        {
            // After the last record the timeline is fixed: at 0.5 s the special winner's effect
            // (winSpecial 1 for the owner side, 2 for the enemy side, any other value none), at 1
            // s both special teams drop to zero strength, at 1.5 s every team moves, and at 2 s
            // the three channels start.
            UpdateManager.GetInstance().DelayCall(() =>
            {
                if (mBattleModel.TeamInfo.winSpecial == 1)
                {
                    UIBattleTeam sp = GetTeamByPos(2);
                    if (sp != null)
                    {
                        UIBattleTeam[] teams = mOwnerPanel.GetComponentsInChildren<UIBattleTeam>();
                        foreach (UIBattleTeam team in teams)
                        {
                            // Effects fly from the special team to every UIBattleTeam under that
                            // side's panel, the special team among them; the report line and hit
                            // effect follow 0.5 s later.
                            sp.PlayFlyEffect(0, team, team.effectPosition, 1F);
                        }

                        UpdateManager.GetInstance().DelayCall(() =>
                        {
                            AddReportLabel(CreateLineLabel(mBattleModel.TeamInfo.akFamilyHuId, mBattleModel.TeamInfo.akUnionName + XmlModel.GetLanguage("battle_gongjijiacheng")));
                            foreach (UIBattleTeam team in teams)
                            {
                                team.PlayHitEffect(32020006);
                            }

                        }, 0.5F);
                    }
                }
                else if (mBattleModel.TeamInfo.winSpecial == 2)
                {
                    UIBattleTeam sp = GetTeamByPos(2, false);
                    if (sp != null)
                    {
                        UIBattleTeam[] teams = mEnemyPanel.GetComponentsInChildren<UIBattleTeam>();
                        foreach (UIBattleTeam team in teams)
                        {
                            sp.PlayFlyEffect(0, team, team.effectPosition, 1F);
                        }

                        UpdateManager.GetInstance().DelayCall(() =>
                        {
                            AddReportLabel(CreateLineLabel(mBattleModel.TeamInfo.dfFamilyHuId, mBattleModel.TeamInfo.dfUnionName + XmlModel.GetLanguage("battle_gongjijiacheng")));
                            foreach (UIBattleTeam team in teams)
                            {
                                team.PlayHitEffect(32020006);
                            }

                        }, 0.5F);
                    }
                }
            }, 0.5F);

            UpdateManager.GetInstance().DelayCall(() =>
            {
                UIBattleTeam ownersp = GetTeamByPos(2);
                if (ownersp != null)
                {
                    // Both special teams are set to zero strength whatever the special round's
                    // outcome.
                    ownersp.ChangeForse(0, true);
                }
                UIBattleTeam enemysp = GetTeamByPos(2, false);
                if (enemysp != null)
                {
                    enemysp.ChangeForse(0, true);
                }
            }, 1F);

            UpdateManager.GetInstance().DelayCall(() =>
            {
                foreach (UIBattleTeam team in mAllTeam.Values)
                {
                    team.MoveTo(-1, 0.5F);
                }
            }, 1.5F);

            UpdateManager.GetInstance().DelayCall(PlayNormalCourse, 2F);
        }
    }

    private void PlayNormalCourse()
    {
        // Clearing the pause here is what resumes playback after Report or a fight-report visit;
        // each channel continues from its stored index and finished channels are left alone.
        mBattleModel.isPause = false;
        mIsSpeCourse = false;

        // The three channels run side by side, each with its own callback chain.
        if (!mOneFinish)
        {
            ExecuteOneTeamCourse();
        }

        if (!mTwoFinish)
        {
            ExecuteTwoTeamCourse();
        }

        if (!mThreeFinish)
        {
            ExecuteThreeTeamCourse();
        }
    }

    private void ExecuteOneTeamCourse()
    {
        // A paused channel ends its chain here without advancing; PlayNormalCourse later restarts
        // it at the same index.
        if (mBattleModel.isPause)
        {
            return;
        }

        if (mOneIndex < mOneCourse.Count)
        {
            PlayAttackAnimation(mOneCourse[mOneIndex++], ExecuteOneTeamCourse);
        }
        else
        {
            // The channel counts as finished 0.5 s after its last record.
            UpdateManager.GetInstance().DelayCall(OneCourseFinished, 0.5F);
        }
    }

    private void ExecuteTwoTeamCourse()
    {
        // Same pause check as the first channel, over the second queue.
        if (mBattleModel.isPause)
        {
            return;
        }

        if (mTwoIndex < mTwoCourse.Count)
        {
            PlayAttackAnimation(mTwoCourse[mTwoIndex++], ExecuteTwoTeamCourse);
        }
        else
        {
            UpdateManager.GetInstance().DelayCall(TwoCourseFinished, 0.5F);
        }
    }

    private void ExecuteThreeTeamCourse()
    {
        // Same pause check as the first channel, over the third queue.
        if (mBattleModel.isPause)
        {
            return;
        }

        if (mThreeIndex < mThreeCourse.Count)
        {
            PlayAttackAnimation(mThreeCourse[mThreeIndex++], ExecuteThreeTeamCourse);
        }
        else
        {
            UpdateManager.GetInstance().DelayCall(ThreeCourseFinished, 0.5F);
        }
    }

    private void OneCourseFinished()
    {
        mOneFinish = true;
        // The channel's winner is the side that still has a living team at position 1, owner side
        // checked first; if neither has one, no emblem is shown but the channel still counts as
        // finished.
        UIBattleTeam ownerSp = GetTeamByPos(1);
        UIBattleTeam enemySp = GetTeamByPos(1, false);
        if (ownerSp != null && ownerSp.curHp > 0)
        {
            ShowResultEm(0, mBattleModel.TeamInfo.akFamilyHuId, mBattleModel.TeamInfo.akUnionName, ownerSp.transform.position);
        }
        else if (enemySp != null && enemySp.curHp > 0)
        {
            ShowResultEm(0, mBattleModel.TeamInfo.dfFamilyHuId, mBattleModel.TeamInfo.dfUnionName, enemySp.transform.position);
        }

        TeamCourseFinished();
    }

    private void TwoCourseFinished()
    {
        mTwoFinish = true;
        // Same check as OneCourseFinished, at position 2 with emblem slot 1.
        UIBattleTeam ownerSp = GetTeamByPos(2);
        UIBattleTeam enemySp = GetTeamByPos(2, false);
        if (ownerSp != null && ownerSp.curHp > 0)
        {
            ShowResultEm(1, mBattleModel.TeamInfo.akFamilyHuId, mBattleModel.TeamInfo.akUnionName, ownerSp.transform.position);
        }
        else if (enemySp != null && enemySp.curHp > 0)
        {
            ShowResultEm(1, mBattleModel.TeamInfo.dfFamilyHuId, mBattleModel.TeamInfo.dfUnionName, enemySp.transform.position);
        }

        TeamCourseFinished();
    }

    private void ThreeCourseFinished()
    {
        mThreeFinish = true;
        // Same check as OneCourseFinished, at position 3 with emblem slot 2.
        UIBattleTeam ownerSp = GetTeamByPos(3);
        UIBattleTeam enemySp = GetTeamByPos(3, false);
        if (ownerSp != null && ownerSp.curHp > 0)
        {
            ShowResultEm(2, mBattleModel.TeamInfo.akFamilyHuId, mBattleModel.TeamInfo.akUnionName, ownerSp.transform.position);
        }
        else if (enemySp != null && enemySp.curHp > 0)
        {
            ShowResultEm(2, mBattleModel.TeamInfo.dfFamilyHuId, mBattleModel.TeamInfo.dfUnionName, enemySp.transform.position);
        }

        TeamCourseFinished();
    }

    private void ShowResultEm(int index, string huid, string family, Vector3 position)
    {
        // index is the emblem slot 0 to 2; the report text gets the family name and index + 1, so
        // slot 0 reads as channel 1.
        AddReportLabel(CreateLineLabel(huid, string.Format(XmlModel.GetLanguage("battle_duilieshengli"), family, (index + 1).ToString())));

        mResults[index].SetData(huid, family);
        TweenPosition tweenPos = TweenPosition.Begin(mResults[index].gameObject, 0.5F, mResultsPos[index]);
        tweenPos.method = UITweener.Method.EaseIn;
        // The start point converts the team's world position into the emblem parent's local space,
        // so the emblem travels from the winning team to its slot over 0.5 s.
        tweenPos.from = mResults[index].transform.parent.InverseTransformPoint(position);

        mResults[index].gameObject.SetActive(true);
    }

    private void TeamCourseFinished()
    {
        // Each finisher and OnSkip call this; only a call that finds all three flags set does
        // anything.
        if (mOneFinish && mTwoFinish && mThreeFinish)
        {
            mBattleModel.NotifyAnObserver("TeamFinish", null);

            mBtnSkip.isEnabled = false;
            mBtnSpeed.isEnabled = false;

            // win equal to 1 names the owner side; any other value names the enemy side.
            string huid = mBattleModel.TeamInfo.win == 1 ? mBattleModel.TeamInfo.akFamilyHuId : mBattleModel.TeamInfo.dfFamilyHuId;
            string family = mBattleModel.TeamInfo.win == 1 ? mBattleModel.TeamInfo.akUnionName : mBattleModel.TeamInfo.dfUnionName;
            AddReportLabel(CreateLineLabel(huid, family + XmlModel.GetLanguage("battle_huodeshengli")));

            UpdateManager.GetInstance().DelayCall(OnShowResult, NEXT_TIME);

            // Destroys the popup held in mPopupPanel, if any, before the result popup opens.
            if (mPopupPanel != null && mPopupPanel.transform != null)
            {
                Destroy(mPopupPanel.gameObject);
            }
        }
    }

    private void OnShowResult()
    {
        TeamBattleResultPopup.Show(mBattleModel.TeamInfo, CloseResult, transform);
    }

    #endregion

    #region play attack animation

    private void PlayAttackAnimation(FightingCourseValue course, VoidEventHandler onFinish)
    {
        // Only the first entry of each update array is used: beKiller is the target, killer the
        // attacker.
        FightKillValue beKiller = course.targetKillerUpdate[0];
        FightKillValue killer = course.operKillerUpdate[0];

        UITeamBattleTeam beKillerTeam = GetTeam(beKiller.tid.ToString()) as UITeamBattleTeam;
        UITeamBattleTeam killerTeam = GetTeam(killer.tid.ToString()) as UITeamBattleTeam;

        // If either team is missing, the record is skipped and onFinish runs at once, inside this
        // call.
        if (beKillerTeam == null || killerTeam == null)
        {
            onFinish();
            return;
        }

        beKillerTeam.PlayAttackAnim(false);
        killerTeam.PlayAttackAnim(false);

        // Results apply 0.6 s after both attack animations start; if either team is already dead,
        // no hit info or label is shown.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            if (!beKillerTeam.isDie && !killerTeam.isDie)
            {
                ShowHitInfo(beKiller, beKillerTeam.arms);
                ShowHitInfo(killer, killerTeam.arms);

                // The fight label puts the survivor first: if the target died the attacker leads,
                // otherwise the target leads; if both die, only the target's death is reported.
                if (beKiller.isDie == 1 || killer.isDie == 1)
                {
                    string huid1 = killerTeam.isOwn ? mBattleModel.TeamInfo.akFamilyHuId : mBattleModel.TeamInfo.dfFamilyHuId;
                    string huid2 = beKillerTeam.isOwn ? mBattleModel.TeamInfo.akFamilyHuId : mBattleModel.TeamInfo.dfFamilyHuId;
                    // The key pairs "serverid-userid" of both players and GetBattleKey matches it
                    // in either order; it is empty when no round matches.
                    string battlekey = GetBattleKey(killer.serverid + "-" + killer.userid, beKiller.serverid + "-" + beKiller.userid);
                    if (beKiller.isDie == 1)
                    {
                        AddReportLabel(CreateFightLabel(huid1, killerTeam.heroName, huid2, beKillerTeam.heroName, battlekey));
                    }
                    else if (killer.isDie == 1)
                    {
                        AddReportLabel(CreateFightLabel(huid2, beKillerTeam.heroName, huid1, killerTeam.heroName, battlekey));
                    }
                }
            }

            // The next record follows after 0.8 s, or 1.3 s when a death shifts the teams behind
            // it, leaving 0.5 s for the move.
            float delay = NEXT_TIME;
            if (beKillerTeam.isDie && !mIsSpeCourse)
            {
                // Teams behind the dead one sit at pos + 3, pos + 6 and so on up to 15; a death at
                // position 4 moves the living teams at 7, 10 and 13 on the same side.
                for (int i = beKillerTeam.data.pos + 3; i <= 15; i += 3)
                {
                    UIBattleTeam s = GetTeamByPos(i, beKillerTeam.isOwn);
                    if (s != null)
                    {
                        s.MoveTo(-1, 0.5F);
                    }
                }

                delay = 1.3f;
            }
            if (killerTeam.isDie && !mIsSpeCourse)
            {
                for (int i = killerTeam.data.pos + 3; i <= 15; i += 3)
                {
                    UIBattleTeam s = GetTeamByPos(i, killerTeam.isOwn);
                    if (s != null)
                    {
                        s.MoveTo(-1, 0.5F);
                    }
                }

                delay = 1.3f;
            }

            UpdateManager.GetInstance().DelayCall(onFinish, delay);

        }, 0.6F);
    }

    private void ShowHitInfo(FightKillValue killer, int effectId)
    {
        UIBattleTeam tb = GetTeam(killer.tid.ToString());

        if (tb != null)
        {
            // A negative showNum is shown as a positive Add label (-20 shows as Add 20); zero or
            // more shows as Sub.
            if (killer.showNum < 0)
            {
                tb.ShowLabel(UIBattleAlert.Type.Add, -killer.showNum);
            }
            else
            {
                tb.ShowLabel(UIBattleAlert.Type.Sub, killer.showNum);
            }
            // Strength is set to the record's currentHp, then forced to zero if the record marks a
            // death.
            tb.ChangeForse(killer.currentHp, true);

            if (killer.isDie == 1)
            {
                tb.ChangeForse(0, true);
                if (!mIsSpeCourse)
                {
                    // Outside the special round each death passes 1 to ChangeHP for that side.
                    ChangeHP(1, tb.isOwn);
                }
            }
            tb.PlayHitEffect(effectId);
        }
    }

    private void ParseChannelCourse(ChannelInfoValue[] channels, List<FightingCourseValue> channelCourses)
    {
        if (channels != null)
        {
            foreach (ChannelInfoValue channel in channels)
            {
                // 获取双方初始战力
                CheckForse(channel.battleInfo.akArmy);
                CheckForse(channel.battleInfo.dfArmy);

                // battleRoundFive 0 keeps the records as they are; any other value replaces them
                // with five records built by CopyCourse.
                if (channel.battleRoundFive == 0)
                {
                    foreach (FightingCourseValue course in channel.battleInfo.result)
                    {
                        channelCourses.Add(course);
                    }
                }
                else
                {
                    CopyCourse(channel, channelCourses);
                }
            }
        }
    }

    private void CopyCourse(ChannelInfoValue channel, List<FightingCourseValue> channelCourses)
    {
        int dead = 0;

        int hp1 = 0;
        int hp2 = 0;
        // dead becomes 2 when the attacker died and 1 when the target died; a later death
        // overwrites an earlier one, and within one record the target is checked last.
        foreach (FightingCourseValue course in channel.battleInfo.result)
        {
            foreach (FightKillValue killer in course.operKillerUpdate)
            {
                hp1 = killer.currentHp;
                if (killer.isDie == 1)
                {
                    dead = 2;
                }
            }

            foreach (FightKillValue bekiller in course.targetKillerUpdate)
            {
                hp2 = bekiller.currentHp;
                if (bekiller.isDie == 1)
                {
                    dead = 1;
                }
            }
        }

        // userInfo[0] is taken as the attacker and userInfo[1] as the target; their totals come
        // from mAllAmryForse, filled by CheckForse just before for this channel.
        int hp_total1 = GetForseByTid(channel.userInfo[0].tid);
        int hp_total2 = GetForseByTid(channel.userInfo[1].tid);

        // The total loss is split into five equal integer steps; with a total of 1003 and a final
        // 0, each step is 200 and the last record ends at 3, since the remainder is dropped.
        int showHp1 = (hp_total1 - hp1) / 5;
        int showHp2 = (hp_total2 - hp2) / 5;

        for (int i = 0; i < 5; i++)
        {
            // Each step clones the first record, so result must hold at least one record, and only
            // the first update entries are rewritten; currentHp falls by one step per record.
            FightingCourseValue value = channel.battleInfo.result[0].Clone();
            value.operKillerUpdate[0].showNum = showHp1;
            value.operKillerUpdate[0].currentHp = hp_total1 = hp_total1 - showHp1;
            value.targetKillerUpdate[0].showNum = showHp2;
            value.targetKillerUpdate[0].currentHp = hp_total2 = hp_total2 - showHp2;
            // Only the fifth record (i == 4) carries the death found in the scan.
            value.operKillerUpdate[0].isDie = i == 4 && dead == 2 ? 1 : 0;
            value.targetKillerUpdate[0].isDie = i == 4 && dead == 1 ? 1 : 0;

            channelCourses.Add(value);
        }
    }

    private void CheckForse(ArmyInfoValue[] armys)
    {
        // armys must not be null; a repeated tid keeps its first hpMax.
        foreach (ArmyInfoValue army in armys)
        {
            if (!mAllAmryForse.ContainsKey(army.tid))
            {
                mAllAmryForse.Add(army.tid, army.hpMax);
            }
        }
    }

    private int GetForseByTid(int tid)
    {
        if (mAllAmryForse.ContainsKey(tid))
        {
            return mAllAmryForse[tid];
        }
        // An unknown tid gives 0 here, while GetTeamHp gives 5.
        return 0;
    }

    #endregion

    #region tool method

    private void CreateArmy(UserInfoValue[] armys, int channel, bool isOwn = true)
    {
        if (armys != null)
        {
            for (int i = 0; i < armys.Length; i++)
            {
                // In channel 2, i = 2 gives position 11.
                CreateTeam(armys[i], (i + 1) * 3 + channel, isOwn);
            }
        }
    }

    private UIBattleTeam CreateTeam(UserInfoValue vo, int pos, bool isOwn)
    {
        // Null entries and tids of zero or below are skipped and not counted.
        if(vo == null || vo.tid <= 0)
        {
            return null;
        }

        UITeamBattleTeam team;
        // On replay the team from the previous run is reused: it is repositioned and revived with
        // its starting strength instead of being instantiated again.
        if (mAllTeam.ContainsKey(vo.tid.ToString()))
        {
            team = mAllTeam[vo.tid.ToString()] as UITeamBattleTeam;
            team.pos = pos;
            team.Rebirth(GetTeamHp(vo.tid));
            team.transform.localPosition = GetVectorByPos(pos, isOwn, 3, 0F);
        }
        else
        {
            ArmyInfoValue armyV = new ArmyInfoValue();
            armyV.pos = pos;
            armyV.tid = vo.tid;
            armyV.heroId = vo.heroId;
            // New team data starts at full strength, hpCur equal to hpMax from GetTeamHp.
            armyV.hpCur = armyV.hpMax = GetTeamHp(vo.tid);

            GameObject teamGo = Instantiate(mTeamPrefab);
            teamGo.name = "Team" + pos;
            teamGo.transform.parent = isOwn ? mOwnerPanel : mEnemyPanel;
            teamGo.transform.localScale = Vector3.one;
            teamGo.transform.localPosition = GetVectorByPos(pos, isOwn, 3, 0F);
            team = teamGo.GetComponent<UITeamBattleTeam>();
            team.InitData(armyV, 110, mShaker, isOwn, mBattlePanel, String.Empty);
            team.heroName = vo.nickName;
            // Teams are keyed by tid as a string, the same key PlayAttackAnimation and ShowHitInfo
            // pass to GetTeam.
            mAllTeam.Add(vo.tid.ToString(), team);
        }
        // Every created or reused team adds one to its side's count.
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
        // Returns the first living team on the requested side whose data.pos matches, or null;
        // teams with curHp of zero or less are never returned.
        foreach (UIBattleTeam tb in mAllTeam.Values)
        {
            if (tb.curHp > 0 && tb.isOwn == isOwn)
            {
                if (tb.data.pos == pos)
                {
                    return tb;
                }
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
        // Unknown tids get a strength of 5.
        return 5;
    }

    #endregion

    protected override void CloseResult(object type)
    {
        // Runs when the result popup closes; Skip becomes Esc, and since all finish flags are set,
        // the next press leaves through OnSkip.
        mBtnSpeed.isEnabled = true;
        mBtnSkip.isEnabled = true;
        mLbSkip.text = "Esc";
    }

    // 战报
    private void OnReport()
    {
        // Pauses the channel chains; the popup gets PlayNormalCourse as its close callback so
        // playback resumes from the stored indices.
        mBattleModel.isPause = true;
        TeamReportPopup.Show(mBattleModel.TeamInfo.battleRoundInfo, PlayNormalCourse, transform);
    }

    protected override void OnSkip()
    {
        // A press after everything has finished leaves the battle behind a cloud transition.
        if (mOneFinish && mTwoFinish && mThreeFinish)
        {
            CloudAlert.Show(() =>
            {
                ModuleManager.Hide(gameObject, true);
            }, true, null, 0.5f);
        }
        else
        {
            // Otherwise the channels are marked finished and paused so their chains stop at the
            // next step, and the final summary follows after NEXT_TIME; channels cut short get no
            // result emblem.
            mOneFinish = true;
            mTwoFinish = true;
            mThreeFinish = true;

            mBattleModel.isPause = true;

            UpdateManager.GetInstance().DelayCall(TeamCourseFinished, NEXT_TIME);
        }
    }

    protected override void OnSpeed()
    {
        // Replay: report labels are destroyed, the scroll view springs back to its rest position
        // with mHeight reset, and StartBattle runs behind a cloud transition.
        foreach (Transform label in mReportLabelList)
        {
            Destroy(label.gameObject);
        }
        mReportLabelList.Clear();

        SpringPanel.Begin(mReportScroll.gameObject, new Vector3(mReportPosition.x, mReportPosition.y), 10F);
        mHeight = 0;

        CloudAlert.Show(StartBattle, false, null, 0.7f);
    }

    #region scroll view

    private Transform CreateLineLabel(string huid, string info)
    {
        GameObject go = Instantiate(mLinePrefab);
        UILineReportLabel label = go.GetComponent<UILineReportLabel>();
        label.SetData(huid, info);

        return go.transform;
    }

    private Transform CreateFightLabel(string huid1, string name1, string huid2, string name2, string battlekey)
    {
        GameObject go = Instantiate(mFightPrefab);
        UIFightReportLabel label = go.GetComponent<UIFightReportLabel>();
        label.SetData(huid1, name1, huid2, name2, battlekey);
        // A click passes the label's data to OnClickFightLabel, which reads it as a battle key.
        label.eventHandler = OnClickFightLabel;

        return go.transform;
    }

    private void AddReportLabel(Transform label)
    {
        label.parent = mReportPanel;
        label.localScale = Vector3.one;
        // Labels stack downward: three labels 40 units tall land at y 0, -40 and -80, leaving
        // mHeight at 120.
        label.localPosition = new Vector3(0F, -mHeight);
        mReportLabelList.Add(label);

        mHeight += NGUIMath.CalculateRelativeWidgetBounds(label).size.y;
        // The scroll target moves up by the total height so far, following the newest label.
        SpringPanel.Begin(mReportScroll.gameObject, new Vector3(mReportPosition.x, mReportPosition.y + mHeight), 10F);
    }

    #endregion

    #region enemy part

    private string GetBattleKey(string akKey, string dfKey)
    {
        foreach (BattleRoundInfoValue info in mBattleModel.TeamInfo.battleRoundInfo)
        {
            // Only rounds with exactly two players are compared.
            if (info.userinfo.Length == 2)
            {
                string first = info.userinfo[0].serverid + "-" + info.userinfo[0].userid;
                string second = info.userinfo[1].serverid + "-" + info.userinfo[1].userid;

                if ((akKey == first && dfKey == second) || (akKey == second && dfKey == first))
                {
                    return info.battleKey;
                }
            }
        }

        return string.Empty;
    }

    private void OnClickFightLabel(object data)
    {
        string key = data.ToString();

        // An empty key, which GetBattleKey returns when no round matches, is ignored.
        if (key != string.Empty)
        {
            mBattleModel.isPause = true;
            // Pauses, hides this view and opens that fight's report; the "Close" notification
            // later brings the view back through OnCloseBattle.
            CloudAlert.Show(() =>
            {
                gameObject.SetActive(false);
                BattleController.ShowReport(key, false);
            }, false, null, 0.7f);
        }
    }

    private void OnCloseBattle(object data)
    {
        // Reactivates the battle view and resumes the channels from their stored indices.
        gameObject.SetActive(true);
        PlayNormalCourse();
    }

    private void OnShowBattle(object data)
    {
        // On "Result" the view is hidden 0.6 s later.
        UpdateManager.GetInstance().DelayCall(() => gameObject.SetActive(false), 0.6f);
    }

    #endregion
}
