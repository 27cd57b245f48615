/*
 * Plays back a recorded battle held in the shared BattleModel: it builds the HP bars, skip and
 * speed buttons and two army panels, then replays the model's fight courses one by one. Start sums
 * each side's HP, queues the prefabs both armies need and calls StartBattle. StartBattle loads
 * those prefabs one after another before CreateArmys builds the teams. Teams are kept in mAllTeam
 * under a "server-user-tid" key and call back into ChangeHP, GetTeam and OnClickTeam.
 * ExecuteNextCourse pulls courses until none remain, and then CourseFinished shows the result
 * popup, whose choice either closes the screen or replays. The "newerfight" type pauses after
 * creation and waits for "ShowTeam" notifications before playback starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleController : FightController
{
	public const int CLOSE = 0;		//退出战局
	public const int REPLAY = 1;	//重播
	
	// 单位之间的距离偏移
	public const int OFFSET_X = 140;
	public const int OFFSET_Y = 56;
	public const float CAMERA_SPEED = 0.5f;
	/// <summary>
	/// Used as the zoom factor in PlayCameraEffect and also, in seconds, as the delay in
	/// CreateArmys and the depth/camera hold time for own-side skills.
	/// </summary>
	public const float CAMERA_SCALE = 1.2f;

	/// <summary>
	/// Each speed step above MIN_STEP adds RATE_OFFSET to DEF_STEP, so steps 1, 2 and 3 give a
	/// Time.timeScale of 1.0, 1.25 and 1.5.
	/// </summary>
	public const float RATE_OFFSET = 0.25f;
	public const float DEF_STEP = 1.0f;
	public const int MIN_STEP = 1;
	public const int MAX_STEP	= 3;
	
	protected Transform mUIPanel;
	
	//界面相关
	protected Transform mScalePanel;			//这层用来实现震屏
	protected Transform mBattlePanel;			//实际表演用的面板
	protected Transform mPopupPanel;			//弹出框
	protected Transform mOwnerPanel;			//主角面板
	protected Transform mEnemyPanel;			//敌人面板
	
	protected UISlider mOwnerHpBar;				// 左侧hp 剩余量
	protected UISlider mOwnerHpClip;			// 左侧hp 残影量
	protected UILabel mLbOwnerHp;			
	
	protected UISlider mEnemyHpBar;				// 右侧hp 剩余量
	protected UISlider mEnemyHpClip;			// 右侧hp 残影量
	protected UILabel mLbEnemyHp;
	protected UILabel mLbTime;
	protected UILabel mLbSpeed;
	protected BattleShaker mShaker;				//震屏系统
	protected GameObject mOverlay;				//黑屏面板
	
	protected UIButton mBtnSpeed;				//加速按钮
	protected UIButton mBtnSkip;				//跳过按钮
	protected UILabel mLbSkipTime;				//能否跳过倒计时
	
	protected bool mStartSlow;
	protected float mDeltaTime;
	protected UILabel mLbReportKey;
	protected GameObject mTeamPrefab;
	protected GameObject mNumPrefab;
	/// <summary>
	/// Filled without duplicates by CollectNeedLoadPrefab and drained one entry per load callback
	/// in StartLoadHero; it is empty after the first load, so replays go straight to CreateArmys.
	/// </summary>
	protected Queue<string> mNeedLoadPrefabs;			//待加载的预设
	/// <summary>
	/// Keyed "server-userid-tid" (built the same way in CreateTeam and GetTeam); entries outlive a
	/// replay, so CreateTeam reuses them instead of instantiating again.
	/// </summary>
	protected Dictionary<string, UIBattleTeam> mAllTeam;

	//由于普通攻击也使用转场动画，新手剧情先拿普通攻击的那个头像站位用一下，次级兵的播
	private UIBattleTeam mNewerKing;					//新手剧情中的伤害目标
	/// <summary>
	/// Filled only in newerfight battles, keyed by each enemy team's pos with pos 5 left out;
	/// OnShowTeam reads positions 1, 3, 7 and 9 from it.
	/// </summary>
	private Dictionary<int,UIBattleTeam> mNewerArmry;	//新手剧情中的伤害目标
	
	//第一个参数表示内存中的数据，第二个参数表示位置
	public delegate void ChangeHpHandler(int num, bool isOwn);
	public delegate UIBattleTeam GetTeamHandler(string server, string id, int tid);
	
	#region 属性
	private int mHeroPrefabCount;			//总共需要读取的预设
	
	private string mOwnerID;
	private string mEnemyID;
	private string mOwnerServer;
	private string mEnemyServer;
	
	protected int mOwnerCurHp;				//左侧hp的当前量
	protected int mOwnerMaxHp;				//左侧hp的最大量
	protected int mEnemyCurHp;				//右侧HP的当前量
	protected int mEnemyMaxHp;				//右侧HP的最大量
	
	/// <summary>
	/// These hold the summed hpCur of each army; StartBattle copies them into the current HP, so
	/// every replay starts the bars from the same totals.
	/// </summary>
	protected int mOwnerDefHp;				//左侧hp的默认量
	protected int mEnemyDefHp;				//右侧hp的默认量
	
	protected bool mIsWin;
	protected bool mIsReplay;
	protected int mTime;
	protected float mFinalScale = DEF_STEP;
	protected BattleModel mBattleModel;
	#endregion
	
	/// <summary>
	/// 显示录像
	/// </summary>
	public static void ShowReport(string key, bool showCity = true)
	{
		ModelManager.GetModel<BattleModel>().RequestBattleKey(key, showCity);
	}
	/// <summary>
	/// 团战土豪秀
	/// </summary>
	public static void ShowTeamReport(string key)
	{
		ModelManager.GetModel<BattleModel>().RequestTeamBattleKey(key);
	}
	/// <summary>
	/// 显示决斗场的演示
	/// </summary>
	public static void ShowRoomReport(string key)
	{
		ModelManager.GetModel<BattleModel>().RequestRoomBattleKey(key);
	}
	
	
	// ------------------- 以下是任何地方都要调用的方法 ----------------
	public static Vector3 GetVectorByPos(int pos, bool isOwn, int count = 3, float random = 0f)
	{
		// Uses the default grid spacing OFFSET_X by OFFSET_Y.
		return GetVectorByPos(pos,OFFSET_X,OFFSET_Y, isOwn, count, random);
	}
	/// <summary>
	/// 根据站位获取位置 右侧是反过来的
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="isOwn">If set to <c>true</c> is own.</param>
	public static Vector3 GetVectorByPos(int pos,int offsetX,int offsetY, bool isOwn, int count = 3, float random = 0f)
	{
		// A zero count would divide by zero in the next two lines, so the origin is returned
		// instead.
		if (count == 0) return Vector3.zero;
		// pos is 1-based; with count 3, pos 5 gives row 1 and column 1, and pos 9 gives row 2 and
		// column 2.
		int row = (pos - 1) / count;	// 排	0 1 2
		int column = (pos - 1) % count;	// 列数	0 1 2
		int x, y;
		// For count 3 the center is 1, which centres the 3x3 grid on the panel origin.
		int center = (count - 1) / 2;	// 以1排为0排的话，中间的坐标
		if (isOwn)
		{
			// Own side, default spacing: pos 1 gives (-140, 56) and pos 9 gives (-140, -168), so
			// rows and columns both run diagonally.
			x = (column - row - center)*offsetX;
			y = (-column - row + center)*offsetY;
		}
		else
		{
			// The enemy grid mirrors the formula: pos 9 gives x = -(-2-2+1)*140 = 420 and y =
			// -(2-2-1)*56 = 56, whereas own pos 9 is (-140, -168).
			x = -(-column - row + center)*offsetX;
			y = -(column - row - center)*offsetY;
		}

		// The jitter is drawn separately for x and y, each uniform in [-random, random]; z stays
		// 0.
		if (random > 0)
		{
			return new Vector3(x + UnityEngine.Random.Range(-random, random), y + UnityEngine.Random.Range(-random, random));
		}

		return new Vector3(x, y);
	}
	/// <summary>
	/// 根据站位获取深度
	/// </summary>
	/// <returns>The depth by position.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="isOwn">If set to <c>true</c> is own.</param>
	public static int GetDepthByPos(int pos, bool isOwn, int count = 3)
	{
		if (count == 0) return 0;
		int row = (pos - 1) / count;	// 排	0 1 2
		int column = (pos - 1) % count;	// 列数	0 1 2

		// Own teams use pos as their depth. Enemy depth is count - row + column, so with count 3,
		// pos 7 gets 1 and pos 3 gets 5.
		return isOwn ? pos : count - row + column;
	}
	#region 内部方法
	protected override void Start()
	{
		// Set back to false in OnDestroy.
		UICamera.currentCamera.orthographic = true;
		mBattleModel = ModelManager.GetModel<BattleModel>();
		mNeedLoadPrefabs = new Queue<string>();
		mAllTeam = new Dictionary<string, UIBattleTeam>();
		
		mTeamPrefab = AssetManager.LoadAtModule("BattleTeam", "Battle");
		mNumPrefab = AssetManager.LoadAtModule("BattleNumber", "Battle");
		
		mScalePanel = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel").transform;
		mBattlePanel = UnityHelper.GetObject(transform, "BattlePanel/ScalePanel/DragPanel").transform;
		
		UITexture texBg = UnityHelper.GetObject(mBattlePanel, "StaticPanel/background").GetComponent<UITexture>();
		// The integer Range excludes its upper bound, so one of backgrounds battle1 to battle8 is
		// picked.
		texBg.mainTexture = AssetManager.LoadTexture(AssetURI.GetBackgroundPath("battle" + UnityEngine.Random.Range(1,9)));
		mUIPanel = UnityHelper.GetObject(transform, "UIPanel").transform;
		
		mOwnerPanel = UnityHelper.GetObject(mBattlePanel, "OwnerPanel").transform;		
		mEnemyPanel = UnityHelper.GetObject(mBattlePanel, "EnemyPanel").transform;		
		
		mLbTime = UnityHelper.GetLabel(mUIPanel, "Time/Label");
		
		mOverlay = UnityHelper.GetObject(mBattlePanel, "Overlay");
		mShaker = mScalePanel.GetComponent<BattleShaker>();
		
		// Scales the bar width with the screen width: a RealWidth of 1080 gives 300, and 1720
		// gives (640/640 + 1) * 300 = 600.
		int width = Mathf.RoundToInt(((Config.RealWidth - 1080f) / 640.00f + 1f) * 300f); //UIFormat去掉的宽
		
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
		mLbSkipTime = UnityHelper.GetLabel(mUIPanel, "ButtonPanel/Time/Label");
		
		mBtnSpeed = UnityHelper.GetButton(mUIPanel, "ButtonPanel/btnSpeed");
		EventDelegate.Add(mBtnSpeed.onClick, OnSpeed);
		mLbSpeed = UnityHelper.GetLabel(mBtnSpeed.transform, "Label");
		mLbSpeed.text = "X" + mBattleModel.TimeStep;
		
		mLbReportKey = UnityHelper.GetLabel(mUIPanel, "ReportKey");
		mLbReportKey.text = mBattleModel.ReportKey;
		
		// The report key label is visible only in debug builds.
		mLbReportKey.gameObject.SetActive(Config.IsDebug);
		
		#region 准备数据
		// The outcome is read once here, and CourseFinished uses it to pick the win or lose popup
		// on every replay.
		mIsWin = mBattleModel.Result == BattleResult.Victory;
		mOwnerServer = mBattleModel.ownerUser.serverid;
		mOwnerID = mBattleModel.ownerUser.userid;
		mEnemyServer = mBattleModel.enemyUser.serverid;
		mEnemyID = mBattleModel.enemyUser.userid;
		
		// RefreshInfo adds to the HP totals, so it has to run before StartBattle copies them and
		// must not run a second time for the same side.
		RefreshInfo(mBattleModel.ownerUser, mBattleModel.ownerArmy, true);
		RefreshInfo(mBattleModel.enemyUser, mBattleModel.enemyArmy, false);

		// Prefabs for both armies are queued before StartBattle begins loading them.
		if (mBattleModel.ownerArmy != null)
		{
			foreach (ArmyInfoValue v in mBattleModel.ownerArmy)
			{
				CollectNeedLoadPrefab(v.heroId);
			}
		}

		if (mBattleModel.enemyArmy != null)
		{
			foreach (ArmyInfoValue v in mBattleModel.enemyArmy)
			{
				CollectNeedLoadPrefab(v.heroId);
			}	
		}

		#endregion
		StartBattle();
	}
	/// <summary>
	/// Undoes what Start and StartBattle set up: camera mode, hero and effect caches, the skip
	/// countdown timer and the newerfight observer.
	/// </summary>
	protected virtual void OnDestroy()
	{
		UICamera.currentCamera.orthographic = false;
		AssetManager.ClearHeroCaches();
		AssetManager.ClearEffectCaches();
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
		
		// The observer is added only for newerfight battles in StartBattle, so it is removed only
		// for them.
		if(mBattleModel.battleType == "newerfight")
		{
			mBattleModel.RemoveObserver("ShowTeam", OnShowTeam);
		}
		GlobalModel.GetInstance().needDelay = false;
		mBattleModel.isInBattle = false;
	}
	/// <summary>
	/// 正式开始战斗
	/// </summary>
	protected virtual void StartBattle()
	{
		if(mBattleModel.battleType == "battlearena")
		{
			AudioManager.GetInstance().PlayMusic("arena");
		}
		else
		{
			AudioManager.GetInstance().PlayMusic("battle");
		}
		// Current HP is reset from the totals on each start, including replays; ChangeHP with 0
		// then only redraws the bars and labels.
		mOwnerCurHp = mOwnerDefHp;
		mEnemyCurHp = mEnemyDefHp;
		ChangeHP(0, true);
		ChangeHP(0, false);
		mLbTime.text = "0";
		// A fresh popup parent is made on every start because CourseFinished destroys the previous
		// one.
		GameObject go = new GameObject("PopupPanel");
		mPopupPanel = go.transform;
		mPopupPanel.parent = transform;
		mPopupPanel.localScale = Vector3.one;
		mPopupPanel.localPosition = Vector3.zero;
		// Must be cleared here, because ExecuteNextCourse returns at once while the model is
		// paused.
		mBattleModel.isPause = false;
		// 不是开发模式，而且不是重播，而且不是可以跳过
		if(!Config.IsDebug && !mIsReplay && !mBattleModel.canSkip && mBattleModel.battleType != "newerfight")
		{
			StartColdTime(3);
		}
		else
		{
			// With mTime at 0, UpdateColdTimer at once enables skip and hides the countdown.
			mTime = 0;
			UpdateColdTimer();
		}
		// 如果战斗类型是新手战斗
		if(mBattleModel.battleType == "newerfight")
		{
			// Skip stays off until OnShowTeam receives non-null data.
			mBtnSkip.isEnabled = false;
			mNewerArmry = new Dictionary<int, UIBattleTeam>();
			mBattleModel.AddObserver("ShowTeam", OnShowTeam);
		}
		StartLoadHero();
	}
	/// <summary>
	/// Passes itself as the load callback and ignores the argument, so prefabs load strictly one
	/// after another; CreateArmys runs once the queue is empty.
	/// </summary>
	protected void StartLoadHero(object data = null)
	{
		if(mNeedLoadPrefabs.Count <= 0)
		{
			CreateArmys();
		}
		else
		{
			AssetManager.LoadHeroPrefab(mNeedLoadPrefabs.Dequeue(), StartLoadHero, UIActionAnimation.Dire.RIGHTUP);
		}
	}
	/// <summary>
	/// 创建团队
	/// </summary>
	protected virtual void CreateArmys()
	{
		// All creation runs CAMERA_SCALE seconds after loading finishes.
		UpdateManager.GetInstance().DelayCall(
		delegate () 
		{
			CreateArmy(mBattleModel.ownerArmy, true);
			CreateArmy(mBattleModel.enemyArmy, false);
			CloudAlert.Hide(null, 0.7f);
			// Restores the speed that CourseFinished saved before it reset the time scale, so a
			// replay keeps the player's chosen speed.
			ChangeSpeed(mBattleModel.LastTimeStep);

			if(mBattleModel.battleType == "newerfight")
			{
				// Every enemy except pos 5 gets ChangeForse(0, true) and is stored by pos;
				// OnShowTeam later calls ChangeForse with its hpCur, and each pos must be unique
				// or Add throws.
				foreach(ArmyInfoValue v in mBattleModel.enemyArmy)
				{
					if(v.pos == 5)
					{
						continue;
					}

					{
						UIBattleTeam team = GetTeam(mEnemyServer, mEnemyID, v.tid);
						team.ChangeForse(0,true);
						mNewerArmry.Add(team.data.pos, team);
					}
				}

				// If several own teams sit at pos 2, the last one found is kept.
				foreach(ArmyInfoValue v in mBattleModel.ownerArmy)
				{
					if(v.pos == 2)
					{
						mNewerKing = GetTeam(mOwnerServer, mOwnerID, v.tid);
					}
				}
				// 创建完毕后直接弹狗屎框
				mBattleModel.NotifyAnObserver("ShowTalker");
			}
			else
			{
				// Normal battles begin the first course one second after creation.
				UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1.0f);
			}
		}, CAMERA_SCALE);
	}
	/// <summary>
	/// 需要预先加载的预设资源
	/// </summary>
	/// <param name="id"> id</param>
	protected void CollectNeedLoadPrefab(int id)
	{
		// The id ranges nest, so thresholds are tested from highest to lowest. For example,
		// 20000000 fails the first two tests and takes the XmlNpcHero branch, while 11005000 takes
		// the XmlHero branch. Ids of 0 or below queue nothing.
		XmlTeamModel model = null;
		if(id > 30000000) //NPC幻使
		{
			 XmlNpcHero xmlnpcPhantom = XmlModel.Get<XmlNpcHero>(id);
			 if(xmlnpcPhantom != null)
			 	 model = XmlModel.Get<XmlTeamModel>(xmlnpcPhantom.model_id);
		}
		else if(id > 26000000){//怪物id
			 XmlEnemy xmlEnemy = XmlModel.Get<XmlEnemy>(id);
			 if(xmlEnemy != null)
		 		 model = XmlModel.Get<XmlTeamModel>(xmlEnemy.model_id); // modelid
			
		}else if (id >11010000) //NPC武将
		{
			XmlNpcHero xmlNpcHero = XmlModel.Get<XmlNpcHero>(id);
			if(xmlNpcHero != null)
				model = XmlModel.Get<XmlTeamModel>(xmlNpcHero.model_id);
		}
		else if (id > 11000000) //幻使
		{
			XmlHero hero = XmlModel.Get<XmlHero>(id);
			if (hero != null)
				model = XmlModel.Get<XmlTeamModel>(hero.model_id);
		}
		else if (id > 0)	// 武将
		{
			XmlHero hero = XmlModel.Get<XmlHero>(id);
			if (hero != null)
				model = XmlModel.Get<XmlTeamModel>(hero.model_id);
		}

		if (model != null)
		{
			// The armry field is split on '|', and empty parts, "0" and names already queued are
			// skipped; "a|0||a|b" queues a and b.
			string[] ars = model.armry.Split('|');
			for(int i = 0; i < ars.Length; i ++)
			{
				if (ars[i] != string.Empty && ars[i] != "0" && !mNeedLoadPrefabs.Contains(ars[i]))
				{
					mNeedLoadPrefabs.Enqueue(ars[i]);
				}
			}
			
			mHeroPrefabCount = mNeedLoadPrefabs.Count;
		}
	}
	/// <summary>
	/// 刷新信息
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="army">Army.</param>
	/// <param name="isOwn">If set to <c>true</c> is left.</param>
	protected void RefreshInfo(BattleUserInfoValue info, ArmyInfoValue[] army, bool isOwn)
	{
		// Totals are accumulated with +=, so the fields start from 0 and each side is added once
		// from Start.
		int i;
		#region 计算血量
		if (isOwn)		
		{	
			if (army != null)
			{
				for (i = 0; i < army.Length; i ++)
				{
					mOwnerDefHp += army[i].hpCur;
					mOwnerMaxHp += army[i].hpMax;
				}
			}
		}
		else
		{
			if (army != null)
			{
				for (i = 0; i < army.Length; i ++)
				{
					mEnemyDefHp += army[i].hpCur;
					mEnemyMaxHp += army[i].hpMax;
				}
			}
		}
		#endregion
		
		Transform info_trans = UnityHelper.GetObject(mUIPanel, isOwn ? "OwnerInfo" : "EnemyInfo").transform;
		UIFamilyEM familyEM = UnityHelper.Get<UIFamilyEM>(info_trans, "Family");
		// The family badge starts hidden and is shown only when the family name is not empty.
		familyEM.gameObject.SetActive(false);
		
		if (info != null)
		{
			string spriteName;
			string nickname = info.nickName;
			// 如果是新手战斗，显示特定武将
			if(mBattleModel.battleType == "newerfight")
			{
				spriteName = isOwn ? "h11000027" : "h30000001";
			}
			else
			{	
				// Head ids below 11010000 or above 30000000 get an "h" prefix, so 11000027 becomes
				// "h11000027" while 20000000 stays "20000000".
				if (info.headid < 11010000 || info.headid > 30000000)
				{
					spriteName = "h" + info.headid;
				}
				else
				{
					spriteName = "" + info.headid;
				}
				// A user id containing "-" is looked up in XmlNpcName with its first character
				// removed, so "-12" looks up "12"; the nickname is kept if no entry is found.
				if (info.userid.IndexOf("-") > -1)
				{
					XmlNpcName npc = XmlModel.Get<XmlNpcName>(info.userid.Substring(1));
					if (npc != null) nickname = npc.name;
				}
			}

			UnityHelper.GetLabel(info_trans, "Name/Label").text = nickname;
			UnityHelper.GetSprite(info_trans, "Head/Sprite").spriteName = spriteName;
			UnityHelper.GetLabel(info_trans, "Level/Label").text = info.level.ToString();

			if(info.familyName != string.Empty)
			{
				familyEM.gameObject.SetActive(true);
				familyEM.SetData(info.huid, info.familyName);
			}
		}
	}
	/// <summary>
	/// 执行下一条战报
	/// </summary>
	protected override void ExecuteNextCourse()
	{
		// 立刻检查暂停
		if(mBattleModel.isPause)
			return;
		// A null result means every course has been played.
		FightingCourseValue vo = mBattleModel.GetNextCourse();
		if(vo != null)
		{
			// The round counter is 0-based, so it is shown plus one.
			mLbTime.text = (vo.round + 1) + "";
			ExecuteCourse(vo);
		}
		else
		{
			// Skip is turned off so that CourseFinished cannot be queued twice by OnSkip.
			mBtnSkip.isEnabled = false;
			// 晚1秒关个结果面板
			UpdateManager.GetInstance().DelayCall(CourseFinished, 1.0f);
		}
	}
	protected void CourseFinished()
	{
		// Pausing blocks further courses and skips. The speed is saved for the next CreateArmys,
		// then the time scale returns to 1.0 without changing the speed label.
		mBattleModel.isPause = true;
		mBattleModel.LastTimeStep = mBattleModel.TimeStep;
		ChangeSpeed(MIN_STEP, false);
		
		mBattleModel.NotifyAnObserver("Finish");
		if(mBattleModel.battleType == "newerfight")
		{
			// Passes 0, which is CLOSE, so newerfight battles leave without a result popup.
			CloseResult(0);
		}
		else
		{
			ShowReward(mIsWin);
		}
		if(mPopupPanel != null && mPopupPanel.transform != null)
			GameObject.Destroy(mPopupPanel.gameObject);
	}
	/// <summary>
	/// 跳过战局
	/// </summary>
	protected virtual void OnSkip()
	{
		AudioManager.PlayButtonSound();
		// Ignored while paused, which also covers the time after CourseFinished has run.
		if(mBattleModel.isPause)
			return;
		
        // Pausing makes the next ExecuteNextCourse return early, which stops playback before the
        // result is shown a second later.
        mBattleModel.isPause = true;
		UpdateManager.GetInstance().DelayCall(CourseFinished, 1.0f);
	}
	/// <summary>
	/// 开始可跳过的倒计时
	/// </summary>
	/// <param name="time">Time.</param>
	protected void StartColdTime(int time)
	{
		// With time 3 the label shows 3 now, then 2 and 1 on the next two ticks, and on the third
		// tick mTime is 0, so skip is enabled.
		mTime = time;
		mBtnSkip.isEnabled = false;
		mLbSkipTime.transform.parent.gameObject.SetActive(true);
		UpdateColdTimer();
		// Removing the handler before adding it keeps a restart from registering it twice.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateColdTimer, 1f, -1);
	}
	protected void UpdateColdTimer()
	{
		if(mTime <= 0)
		{
			mTime = 0;
			mBtnSkip.isEnabled = true;
			mLbSkipTime.transform.parent.gameObject.SetActive(false);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
		}
		else
		{
			mLbSkipTime.text = mTime.ToString();
			mTime --;
		}
	}
	protected virtual void OnSpeed()
	{
		AudioManager.PlayButtonSound();
		// Steps past MAX_STEP are wrapped back to MIN_STEP by ChangeSpeed, so the button cycles
		// x1, x2, x3, x1.
		ChangeSpeed(mBattleModel.TimeStep + 1);
	}
	/// <summary>
	/// 改变加速
	/// </summary>
	/// <param name="step">Step.</param>
	protected void ChangeSpeed(int step, bool changeLabel = true)
	{
		// Only values above MAX_STEP are wrapped: a step of 4 becomes 1 with scale 1.0, and a step
		// of 3 gives scale 1.5.
		mBattleModel.TimeStep = step;
		if(mBattleModel.TimeStep > MAX_STEP)
		{
			mBattleModel.TimeStep = MIN_STEP;
		}
		mFinalScale = DEF_STEP + RATE_OFFSET * (mBattleModel.TimeStep - MIN_STEP);
		Time.timeScale = mFinalScale;
		if(changeLabel)
		{
			mLbSpeed.text = "X" + mBattleModel.TimeStep;
		}
	}
	/// <summary>
	/// 改变血量
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="isOwn">If set to <c>true</c> is own.</param>
	protected override void ChangeHP(int num, bool isOwn)
	{
		if (isOwn)		// 左侧血量变化
		{
			// A positive num is damage and a negative num heals; the result is clamped to the
			// range 0 to max HP.
			mOwnerCurHp -= num;
			if(mOwnerCurHp > mOwnerMaxHp)
			{
				mOwnerCurHp = mOwnerMaxHp;
			}
			if(mOwnerCurHp < 0)
			{
				mOwnerCurHp = 0;
			}
			
			// The main bar jumps to the new ratio while the clip bar and the number tween over one
			// second, which leaves the trailing strip.
			mOwnerHpBar.value = (float)mOwnerCurHp / mOwnerMaxHp;

			UITweenNumber.Begin(mLbOwnerHp, mOwnerCurHp, 1f);
			UITweenBar.Begin(mOwnerHpClip, (float)mOwnerCurHp / mOwnerMaxHp, 1);
		}
		else			// 右侧血量变化
		{
			mEnemyCurHp -= num;
			if(mEnemyCurHp > mEnemyMaxHp)
			{
				mEnemyCurHp = mEnemyMaxHp;
			}
			if(mEnemyCurHp < 0)
			{
				mEnemyCurHp = 0;
			}
			mEnemyHpBar.value = (float)mEnemyCurHp / mEnemyMaxHp;
			
			UITweenNumber.Begin(mLbEnemyHp, mEnemyCurHp, 1f);
			UITweenBar.Begin(mEnemyHpClip, (float)mEnemyCurHp / mEnemyMaxHp, 1);
		}
	}
	/// <summary>
	/// 根据id创建团队成员 
	/// </summary>
	private void CreateArmy(ArmyInfoValue[] armys, bool isOwn)
	{
		if(armys != null)
		{
			for(int i = 0; i < armys.Length; i ++)
			{
				// Teams are created in array order; on a replay CreateTeam revives the existing
				// ones instead.
				CreateTeam(armys[i], isOwn);
			}
		}
	}
	private UIBattleTeam CreateTeam(ArmyInfoValue vo, bool isOwn)
	{
		// With server "s1", user "u1" and tid 3, the key is "s1-u1-3", the same key GetTeam
		// builds.
		string index = "-" + vo.tid;
		if(isOwn)
		{
			index = mOwnerServer+"-"+mOwnerID + index;
		}
		else
		{
			index = mEnemyServer+"-"+mEnemyID + index;
		}
		UIBattleTeam team;
		if(mAllTeam.ContainsKey(index))
		{
			team = mAllTeam[index];
			// On a replay the existing team is revived with its starting hpCur instead of being
			// rebuilt.
			team.Rebirth(vo.hpCur);
		}
		else
		{
			GameObject go = GameObject.Instantiate(mTeamPrefab) as GameObject;
			go.name = "Team"+ vo.pos;
			go.transform.parent = isOwn ? mOwnerPanel : mEnemyPanel;
			go.transform.localScale = Vector3.one;
			// Placed under its side's panel at the grid position from GetVectorByPos and tied into
			// this controller's HP, click and lookup callbacks.
			go.transform.localPosition = GetVectorByPos(vo.pos, isOwn);
			team = go.GetComponent<UIBattleTeam>();
			team.InitData(vo, 200, mShaker, isOwn, mBattlePanel, index);
			team.eventHandler = OnClickTeam;
			team.changeHpHandler = ChangeHP;
			team.getTeamHandler = GetTeam;
			mAllTeam.Add(index, team);
		}
		return team;
	}
	protected UIBattleTeam GetTeam(string server,string id, int tid)
	{
		string key = server+"-"+id;
		key = key+"-"+tid;
		return GetTeam(key);
	}
	protected override UIBattleTeam GetTeam(string key)
	{
		if (mAllTeam.ContainsKey(key))
		{
			return mAllTeam[key];
		}
		// Returns null for unknown keys; ParseSkillCourse relies on this to skip courses whose
		// team is missing.
		return null;
	}
	/// <summary>
	/// 点击团队
	/// </summary>
	private void OnClickTeam(object data)
	{
		// Popups are parented to mPopupPanel, so CourseFinished removes them along with it.
		TeamPopup.Show(data as UIBattleTeam, mPopupPanel);
	}
	/// <summary>
	/// 显示奖励
	/// </summary>
	protected void ShowReward(bool isWin)
	{
		BattleMapResultValue vo = mBattleModel.battleResult;
		// A "wb" battle type always uses the world boss result, whatever the outcome.
		if(vo != null && vo.battle_type == "wb")
		{
			BattleWorldBossResult.Show(mBattleModel.battleResult, CloseResult, transform);
		}
		else
		{
			if(isWin)
			{
				BattleWinPopup.Show(mBattleModel.battleResult, CloseResult, transform);
			}
			else
			{
				BattleLosePopup.Show(mBattleModel.battleResult, CloseResult,true, transform);
			}
		}
	}
	/// <summary>
	/// 关闭结算界面
	/// </summary>
	/// <param name="type">Type.</param>
	protected virtual void CloseResult(object type)
	{
		// The popups hand back a boxed int. CLOSE hides the module behind the cloud transition and
		// closes the battle, REPLAY restarts it, and any other value does nothing.
		if((int)type == CLOSE)
		{
			CloudAlert.Show(delegate() {
				ModuleManager.Hide(this.gameObject, mBattleModel.closeShowCity);
				mBattleModel.CloseBattle();
			}, true, null, 0.5f);
		}
		else if((int)type == REPLAY)
		{
			ReplayBattle();
		}
	}
	protected virtual void ReplayBattle()
	{
		// Marking the replay skips the skip countdown in StartBattle. ActionIndex is reset before
		// StartBattle runs behind the cloud transition.
		mIsReplay = true;
		mBattleModel.ActionIndex = 0;
		CloudAlert.Show(StartBattle, false, null, 0.7f);
	}

	protected void PlayHeiPing(float duration, float stay)
	{
		// Darkens the overlay to 0.75 alpha over duration; the one-shot finish handler then fades
		// it back to 0 after waiting stay seconds.
		TweenAlpha t = TweenAlpha.Begin(mOverlay, duration, 0.75f);
		t.delay = 0;
		EventDelegate.Add(t.onFinished, delegate() {
			TweenAlpha tween = TweenAlpha.Begin(mOverlay, duration, 0);
			tween.delay = stay;
		}, true);
	}
	
	protected override void ParseSkillCourse(FightingCourseValue course, VoidEventHandler onFinish)
	{
		UIBattleTeam team = GetTeam(course.operServerid, course.operId, course.operTidAct);
		// A missing acting team still calls onFinish, so playback does not stall.
		if(team == null)
		{
			onFinish();
			return;
		}
		if (course.operSkillId != 0)
		{
			XmlSkill skill = XmlModel.Get("XmlSkill", course.operSkillId) as XmlSkill;
			// Only skills with animation_control 1 get the darkening and effect sequence; other
			// skills finish at once.
			if (skill != null && skill.animation_control == 1)
			{
				if (team.isOwn)
				{
					// Own-side skills pan the camera by the team's negative local position and
					// zoom in, and the effect fires 0.7s later. Enemy skills skip the camera and
					// fire after FLASH_TIME. In both cases onFinish follows 0.5s after the effect.
					PlayCameraEffect(-team.localPosition, 0.5f, CAMERA_SCALE);
					PlayHeiPing(FLASH_TIME, 0.7f);
					team.ChangeDepth(100);
					team.StartChangeDepth(CAMERA_SCALE);
					UpdateManager.GetInstance().DelayCall(delegate() {
						team.ShowLabel(UIBattleAlert.Type.Skill, skill.name);
						team.PlayFireEffect(skill.animation_id);
						AudioManager.PlaySound("skill");
						UpdateManager.GetInstance().DelayCall(onFinish, 0.5f);
					}, 0.7f);
				}
				else
				{
					PlayHeiPing(FLASH_TIME, 0.5f);
					team.ChangeDepth(100);
					team.StartChangeDepth(0.7f);
					UpdateManager.GetInstance().DelayCall(delegate() {
						team.ShowLabel(UIBattleAlert.Type.Skill, skill.name);
						team.PlayFireEffect(skill.animation_id);
						AudioManager.PlaySound("skill");
						UpdateManager.GetInstance().DelayCall(onFinish, 0.5f);
					}, FLASH_TIME);
				}
			}			
			else
			{
				onFinish();
			}
		}
		else if (course.operTalentId != 0)
		{
			XmlTalent talent = XmlModel.Get("XmlTalent", course.operTalentId) as XmlTalent;
			// A talent only shows its name label before finishing half a second later.
			if (talent != null)
			{
				team.ShowLabel(UIBattleAlert.Type.Talent, talent.name);
				UpdateManager.GetInstance().DelayCall(onFinish, 0.5f);
			}
			else
			{
				onFinish();
			}
		}
	}
	/// <summary>
	/// 播放震屏镜头移动
	/// </summary>
	/// <param name="pos">相对于原点的偏移量</param>
	/// <param name="stay">镜头停留时间</param>
	protected void PlayCameraEffect(Vector3 pos, float duration, float stay)
	{
		// The pan is clamped to plus or minus half of each constant minus the screen size; a
		// RealWidth of 1280 gives an xMax of 89.6.
		float xMax = (1459.2f - Config.RealWidth) / 2;
		float yMax = (820.8f - Config.RealHeight) / 2;
		if (pos.x < -xMax)
		{
			pos.x = -xMax;
		}
		else if (pos.x > xMax)
		{
			pos.x = xMax;
		}
		if (pos.y < -yMax)
		{
			pos.y = -yMax;
		}
		else if (pos.y > yMax)
		{
			pos.y = yMax;
		}

		// Pan and zoom in over duration. When the zoom finishes, the one-shot handler waits stay
		// seconds and then returns both panels to zero offset and unit scale over 0.8 of duration.
		TweenPosition t = TweenPosition.Begin(mBattlePanel.gameObject, duration, pos);
		t.method = UITweener.Method.EaseOut;
		t.delay = 0;

		TweenScale tScale = TweenScale.Begin(mScalePanel.gameObject, duration, Vector3.one * CAMERA_SCALE);
		tScale.method = UITweener.Method.EaseOut;
		tScale.delay = 0;

		EventDelegate.Add(tScale.onFinished, delegate() {
			TweenPosition tween = TweenPosition.Begin(mBattlePanel.gameObject, duration * 0.8f, Vector3.zero);
			tween.method = UITweener.Method.EaseInOut;
			tween.delay = stay;

			TweenScale ttScale = TweenScale.Begin(mScalePanel.gameObject, duration * 0.8f, Vector3.one);
			ttScale.method = UITweener.Method.EaseInOut;
			ttScale.delay = stay;
		}, true);
	}
	/// <summary>
	/// 新手战斗中按 1 3 7 9 战位的顺序依次展示敌方团队
	/// </summary>
	private void OnShowTeam(object data)
	{
		int[] showrder = { 1, 3, 7, 9 };
		if(data == null)
		{
			for (int i = 0; i < showrder.Length; i++)
			{
				// The position is passed as the delayed call's argument rather than read from i,
				// because the lambda would see i's final value. The reveals are spaced FLASH_TIME
				// apart.
				UpdateManager.GetInstance().DelayCall((p) =>
				{
					int pos = (int)p;
					UIBattleTeam team = mNewerArmry[pos];
					team.PlayFireEffect("32010002");
					mNewerKing.PlayFireEffect("Tanhao", null, new Vector3(40f, 40f));
					UpdateManager.GetInstance().DelayCall(delegate () {
						team.ChangeForse(team.data.hpCur, true);
					}, 0.6f);
				}, i * FLASH_TIME, showrder[i]);
			}
			// The next talker dialogue is requested one second after the reveals are scheduled.
			UpdateManager.GetInstance().DelayCall(delegate () {
				mBattleModel.NotifyAnObserver("ShowTalker");
			}, 1.0f);
		}
		else
		{
			// Non-null data ends the newerfight intro: skip is enabled and playback of courses
			// begins.
			mBtnSkip.isEnabled = true;
			ExecuteNextCourse();
		}
	}
	#endregion
}
