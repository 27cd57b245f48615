/*
 * Drives one squad on the battle map, from building its soldier formation to playing attacks,
 * hits, buffs and health changes. InitData resolves the squad's model config from the hero id
 * range, spawns the soldiers and applies the starting health. Each attack method (remote, fixed,
 * close, skill) chains delayed callbacks through UpdateManager.DelayCall and ends by calling
 * ShowHitInfo on the target squad. ShowHitInfo then calls ChangeForse, which shows or fades
 * soldiers according to the XmlTeamHide thresholds. Initialize must run before anything else, so
 * both Start and InitData call it if it has not run yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBattleTeam : Script
{
	public const float DIST = 400;				// 开始战斗之前的位置偏移
	/// <summary>
	/// Subtracted from every soldier's depth in StartChangeDepth once the hero has scaled back
	/// down.
	/// </summary>
	public const int DEPTH = 100;				// 阵营偏移层数
	/// <summary>
	/// MoveForth adds this to the effect panel depth and MoveBack subtracts it, so the two calls
	/// must be made in pairs.
	/// </summary>
	public const int OVER_DEPTH = 20;			// 超越层数
	/// <summary>
	/// Base bullet speed for PlayEffect. TRACK_DIST is added once for each formation row of the
	/// attacker and of the target.
	/// </summary>
	public const float TRACK_SPEED = 600;		//  子弹飞行速度
	public const float TRACK_DIST = 50;			//  子弹散开距离
	public const float RANDOM = 0.35f;			// 攻击士兵顺序随机偏移
	public const float TRACK_TIME = 0.5f;		// 子弹飞行时间
	public const float MOVE_TIME = 0.3f;		// 物理攻击接近时间
	public const float MOVE_DIST = 0.1f;		// 物理攻击范围偏移
	/// <summary>
	/// Also used as the fade duration for removing or reviving soldiers and as the delay before a
	/// hit lands.
	/// </summary>
	public const float ATTACK_TIME = 0.6f;		// 攻击动画播放时间
	public const float ATTACK_DELAY = 1.0f;		// 攻击动画滞后时间

	public const float BACK_DELAY = 0.1f;		// 被攻击后退
	public const float BACK_TIME = 0.1f;		// 被攻击后退
	public const float BACK_LINE = 0.06f;		// 被攻击后退行时间差
	public const float BACK_STADY = 0.5f;		// 停留时间
	public const float BACK_COME = 0.17f;		// 回来时间
	/// <summary>
	/// Multiplied by (line count - row index), so soldiers in the front row are pushed back
	/// furthest.
	/// </summary>
	public const float BACK_DIRE = 17;			// 后退距离

	public const float BODY_SCALE = 1.75f;			// 大招放大比例
	public const float BODY_TIME = 0.2f;			// 大招放大时间

	/// <summary>
	/// Invoked with this squad when its soldier panel is clicked.
	/// </summary>
	public EventHandler eventHandler;
	/// <summary>
	/// Receives a health drop (negative for a gain) and the squad's side.
	/// </summary>
	public BattleController.ChangeHpHandler changeHpHandler;
	/// <summary>
	/// Resolves a squad from server id, user id and tid. PlaySkillAttack skips a target when this
	/// returns null.
	/// </summary>
	public BattleController.GetTeamHandler getTeamHandler;

	protected string mTid = string.Empty;

	protected ArmyInfoValue mData;
	/// <summary>
	/// Keyed by 1-based formation slot. Entries stay after a soldier fades out: they are only
	/// deactivated, the animation loops skip inactive ones, and AddSoldier reactivates them.
	/// </summary>
	protected Dictionary<int, UIActionAnimation> mSoldiers;			// 存活士兵集合
	/// <summary>
	/// Formation offset of each slot, recorded once at creation. BeBack uses it to return soldiers
	/// after a knockback.
	/// </summary>
	protected Dictionary<int, Vector3> mSoldierPositions;
	protected XmlTeamModel mTeamConfig;
	/// <summary>
	/// Hide rows whose type matches the model type. Each row pairs a health-ratio floor with a
	/// '|'-separated list of slots to keep visible.
	/// </summary>
	protected List<XmlTeamHide> mTeamHide;

	protected int mCurHp;
	/// <summary>
	/// Replaced by the config's arms id in InitData. It builds bullet effect ids and sound names,
	/// and values 91, 93, 94 and 95 change attack behaviour.
	/// </summary>
	protected int mArms = 90;

	/// <summary>
	/// Number of visible slots after the last ChangeForse. ChangeForse compares only this count
	/// with the new slot list.
	/// </summary>
	protected int mForces = 9;
	/// <summary>
	/// When this reaches zero, ChangeBout turns on the type-3 alone effect.
	/// </summary>
	protected int mCurBout;
	protected bool mIsOwn = true;
	protected bool mIsDie;
	protected Dictionary<string, int> mBuffBout;
	protected Dictionary<string, GameObject> mBuffs;
	protected BattleShaker mShaker;

	protected Transform mMap;
	protected GameObject mFire;
	protected GameObject mAdBuff;
	protected GameObject mDeBuff;

	protected BattleModel mBattleModel;

	protected UIPanel mEffectPanel;
	protected GameObject mSoldierPanel;

	protected Vector3 mStartPosition;

	protected GameObject mLabelPrefab;

	/// <summary>
	/// Lets Start and InitData each call Initialize without running it twice.
	/// </summary>
	protected bool mIsInitialize = false;

	public string tid { get { return mTid; } }

	public ArmyInfoValue data { get { return mData; } }

	public int arms { get { return mArms; } }

	public int forces { get { return mForces; } }

	public int curHp { get { return mCurHp; } }

	public int curBout { get { return mCurBout; } }

	public bool isOwn { get { return mIsOwn; } }

	public bool isDie { get { return mIsDie; } }

	public Dictionary<string, int> buffBout { get { return mBuffBout; } }

	public Vector3 effectPosition { get { return mEffectPanel.transform.localPosition; } }

	public Vector3 startPosition { get { return mStartPosition; } }

	protected override void Start()
	{
		if (!mIsInitialize) {
			Initialize();
		}
	}

	/// <summary>
	/// Looks up the SoldierPanel and EffectPanel children by name and subscribes to the model's
	/// Finish notification. It also captures the starting position, which attacking squads use as
	/// their approach target.
	/// </summary>
	protected virtual void Initialize()
	{
		mSoldiers = new Dictionary<int, UIActionAnimation>();
		mSoldierPositions = new Dictionary<int, Vector3>();
		mBuffBout = new Dictionary<string, int>();
		mBuffs = new Dictionary<string, GameObject>();
		mTeamHide = new List<XmlTeamHide>();
		mSoldierPanel = UnityHelper.GetObject(transform, "SoldierPanel");
		mEffectPanel = UnityHelper.Get<UIPanel>(transform, "EffectPanel");

		mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver("Finish", OnBattleFinish);

		UIEventListener.Get(mSoldierPanel).onClick = OnClickTeam;

		mLabelPrefab = AssetManager.LoadAtModule("BattleAlert", "Battle");

		mStartPosition = localPosition;

		mIsInitialize = true;
	}

	/// <summary>
	/// Unsubscribes so the battle model stops calling back into a destroyed squad.
	/// </summary>
	protected void OnDestroy()
	{
		if (mBattleModel != null) {
			mBattleModel.RemoveObserver("Finish", OnBattleFinish);
		}
	}

	/// <summary>
	/// At battle end, removes all three alone effects and every tracked buff.
	/// </summary>
	protected void OnBattleFinish(object data)
	{
		SetAloneBuff(3, false);
		SetAloneBuff(1, false);
		SetAloneBuff(2, false);
		ClearBuffs();
	}

	public virtual void InitData(ArmyInfoValue vo, int depth, BattleShaker shaker, bool isOwn, Transform map, string tid = "")
	{
		if (!mIsInitialize) {
			Initialize();
		}

		mData = vo;
		mIsOwn = isOwn;
		mShaker = shaker;
		mMap = map;

		mTid = tid;
		// The own side adds 9 plus its slot depth. The enemy mirrors front and back rows before
		// the same lookup: slots 1-3 become 7-9, slots 7-9 become 1-3, and 4-6 stay. For example,
		// enemy slot 2 is looked up as slot 8.
		if (mIsOwn) {
			depth = depth + 9 + BattleController.GetDepthByPos(mData.pos, mIsOwn);
		} else {
			int pos = mData.pos;
			if (pos < 4) {
				pos += 6;
			} else if (pos > 6) {
				pos -= 6;
			}
			depth = depth + BattleController.GetDepthByPos(pos, !mIsOwn);
		}
		mEffectPanel.depth = depth;

		SetVisable(true);

		// The thresholds are checked from highest to lowest, so an id such as 26500000 takes the
		// enemy branch before the lower ranges can match. An id of 0 or less marks the squad as
		// dead and returns before any soldier is created.
		if (mData.heroId > 30000000) {  // npc
			var npc = XmlModel.Get<XmlNpcHero>(mData.heroId);
			if (npc != null) {
				mArms = npc.arms_id;
				mTeamConfig = XmlModel.Get<XmlTeamModel>(npc.model_id);
			}
		} else if (mData.heroId > 26000000) {   // enemy
			var enemy = XmlModel.Get<XmlEnemy>(mData.heroId);
			if (enemy != null) {
				mArms = enemy.job_number;
				mTeamConfig = XmlModel.Get<XmlTeamModel>(enemy.model_id);
			}
		} else if (mData.heroId > 11010000) {   // npc hero
			var npcHero = XmlModel.Get<XmlNpcHero>(mData.heroId);
			if (npcHero != null) {
				mArms = npcHero.arms_id;
				mTeamConfig = XmlModel.Get<XmlTeamModel>(npcHero.model_id);
			}
		} else if (mData.heroId > 11000000) {   // 英雄
			var info = XmlModel.Get<XmlHero>(mData.heroId);
			if (info != null) {
				mArms = info.arms_id;
				mTeamConfig = XmlModel.Get<XmlTeamModel>(info.model_id);
			}
		} else if (mData.heroId > 0) {  // NPC
			var npc = XmlModel.Get<XmlHero>(mData.heroId);
			if (npc != null) {
				mArms = npc.arms_id;
				mTeamConfig = XmlModel.Get<XmlTeamModel>(npc.model_id);
			}
		} else  {
			SetVisable(false);
			return;
		}

		var list = XmlModel.GetAll<XmlTeamHide>();
		foreach (var hide in list) {
			if (hide.type == mTeamConfig.type) {
				mTeamHide.Add(hide);
			}
		}
		// 初始化士兵
		if(mTeamConfig.type == 3)
		{
			AddSoldiers(25, 5, 10f);
		}
		else
		{
			AddSoldiers(9, 3, 0.0f);
		}
		
		mCurHp = mData.hpCur;
		// Subtracting zero leaves the health unchanged and only applies the hide thresholds for
		// the starting health.
		ChangeForse(0, false);

		// 回合数
		if (mData.skillIdInfoVO != null) {
			mCurBout = mData.skillIdInfoVO.skill_round;
			ChangeBout(mCurBout);
		}

		mEffectPanel.transform.localPosition = mTeamConfig.GetEffectPos(mIsOwn);
	}

	/// <summary>
	/// Creates slots 1..count in order, then notifies Loaded observers once.
	/// </summary>
	protected void AddSoldiers(int count, int line = 3, float random = 0.0f)
	{
		for (int i = 1; i <= count; i++) {
			AddSoldier(i, line, random);
		}

		if( mBattleModel != null )
		{
			mBattleModel.NotifyAnObserver("Loaded", null);
		}
	}

	protected void AddSoldier(int pos, int count = 3, float random = 0.0f)
	{
		// A slot created earlier is only reactivated and faded back in. Its prefab and stored
		// position are reused.
		if (mSoldiers.ContainsKey(pos)) {
			// 如果士兵之前死过，重置该士兵
			mSoldiers[pos].gameObject.SetActive(true);
			TweenAlpha.Begin(mSoldiers[pos].gameObject, ATTACK_TIME, 1.0f);
			return;
		}

		// The config is indexed from zero while slots start at 1. An entry of "0" or an empty
		// entry leaves the slot empty.
		string armry = mTeamConfig.GetArmry(pos - 1);
		if (armry == "0" || armry == string.Empty) {
			return;
		}

		GameObject prefab = AssetManager.GetHeroPrefabCache(armry, mIsOwn ? UIActionAnimation.Dire.RIGHTDOWN : UIActionAnimation.Dire.LEFTUP);
		if (prefab == null) {
			return;
		}

		GameObject obj = GameObject.Instantiate(prefab) as GameObject;
		obj.name = "soldier" + pos;
		obj.transform.parent = mSoldierPanel.transform;
		float scale = mTeamConfig.GetScale(pos - 1);
		// The two-argument Vector3 constructor sets z to 0.
		obj.transform.localScale = new Vector3(scale, scale);
		Vector3 offset = BattleController.GetVectorByPos(pos, mTeamConfig.gapX, mTeamConfig.gapY, mIsOwn, count, random);
		if (pos == 5 && mTeamConfig.type == 1) {
			offset += mTeamConfig.GetHeroOffset(mIsOwn);
		}
		// The ContainsKey check above guarantees this Add and the mSoldiers.Add below never meet a
		// duplicate slot.
		mSoldierPositions.Add(pos, offset);
		obj.transform.localPosition = offset;

		Vector3 position = InMapPosition(obj.transform.position);
		// Lower soldiers on the map get a higher depth. For example, map y 0 gives 72 - 36 = 36,
		// and y -360 gives 72. InMapDepth uses the same formula.
		int depth = 72 - Mathf.RoundToInt((position.y + 360) / 10);

		UIActionAnimation anim = obj.GetComponent<UIActionAnimation>();
		anim.depth = depth;
		anim.arms = arms;

		mSoldiers.Add(pos, anim);
	}

	/// <summary>
	/// 移除一个士兵
	/// </summary>
	/// <param name="pos">编号 1-9</param>
	protected void RemoveSoldier(int pos)
	{
		if (mSoldiers.ContainsKey(pos)) {
			RemoveSoldier(mSoldiers[pos]);
		}
	}

	/// <summary>
	/// Fades the soldier out and deactivates it after ATTACK_TIME. The dictionary entry is kept so
	/// AddSoldier can revive it.
	/// </summary>
	protected void RemoveSoldier(UIActionAnimation soldier)
	{
		if (mSoldiers.ContainsValue(soldier)) {
			TweenAlpha.Begin(soldier.gameObject, ATTACK_TIME, 0.0f);
			UpdateManager.GetInstance().DelayCall(() => {
				soldier.gameObject.SetActive(false);
			}, ATTACK_TIME);
		}
	}



	/// <summary>
	/// Position relative to the grandparent transform. Initialize stores it as startPosition.
	/// </summary>
	public Vector3 localPosition { get { return transform.parent.parent.InverseTransformPoint(transform.position); } }

	public Vector3 InEffectPosition(Vector3 position)
	{
		return mEffectPanel.transform.InverseTransformPoint(position);
	}

	public Vector3 InMapPosition(Vector3 position)
	{
		return mMap.InverseTransformPoint(position);
	}

	public int InMapDepth(Vector3 position)
	{
		Vector3 local = InMapPosition(position);
		return 72 - Mathf.RoundToInt((local.y + 360) / 10);
	}

	public Vector3 localScale { get { return transform.localScale; } }

	public void PlayAttackAnim(bool isRandom = false)
	{
		foreach (var kv in mSoldiers) {
            if (!kv.Value.gameObject.activeSelf)
            {
                continue;
            }
			// Staggers soldiers by row in groups of three. For example, slot 7 is in row 2 and
			// starts at a random time between 0.2 and 0.35 seconds.
			float start = ((kv.Key - 1) / 3) * 0.1f;
			float end = start + 0.15f;
			float species = Random.Range(start, end);
			UpdateManager.GetInstance().DelayCall((go) => {
				UIActionAnimation am = go as UIActionAnimation;
				am.PlayAttackAction(UIActionAnimation.Dire.NULL, UIActionAnimation.State.STAND, isRandom);
			}, species, kv.Value);
		}
	}

    public void PlayCastAnim()
    {
        foreach (var kv in mSoldiers.Values)
        {
            if (!kv.gameObject.activeSelf)
            {
                continue;
            }

			// Uses the ready state only when the soldier's sprites include "ready_", and falls
			// back to an attack action when there is no "cast_" sprite.
			UIActionAnimation.State state = kv.HaveSprite("ready_") ? UIActionAnimation.State.READY : UIActionAnimation.State.STAND;
			if (kv.HaveSprite("cast_"))
			{
				kv.PlayCastAction(UIActionAnimation.Dire.NULL, state);
			}
			else 
			{
				kv.PlayAttackAction(UIActionAnimation.Dire.NULL, state, false);
			}
        }
    }

	public void PlayMoveAnim(UIActionAnimation.Dire dire)
	{
		foreach (var kv in mSoldiers.Values) {
            if (!kv.gameObject.activeSelf)
            {
                continue;
            }

			kv.PlayMoveAction(dire);
		}
	}

	public void PlayStandAnim(UIActionAnimation.Dire dire = UIActionAnimation.Dire.NULL)
	{
		foreach (var kv in mSoldiers.Values) {
			if( kv == null ) 
				break;
            if (!kv.gameObject.activeSelf)
            {
                continue;
            }
			kv.PlayStandAction(dire);
		}
	}

	public void PlayReadyAnim(UIActionAnimation.Dire dire = UIActionAnimation.Dire.NULL)
	{
		foreach (var kv in mSoldiers.Values) {
            if (!kv.gameObject.activeSelf)
            {
                continue;
            }

			kv.PlayReadyAction(dire);
		}
	}

	public void PlayBehitAnim(UIActionAnimation.Dire dire = UIActionAnimation.Dire.NULL)
	{
		foreach (var kv in mSoldiers.Values) {
            if (!kv.gameObject.activeSelf)
            {
                continue;
            }
			kv.PlayBehitAction(dire);
		}
	}

	public float PlayEffect(string type, string id, UIBattleTeam target = null, Vector3 start = default(Vector3), Vector3 offset = default(Vector3), bool isLookAt = false, float range = 1.0f)
	{
		// Tries "type_id" first. Fly effects return 0 when missing, so no bullet is shown and
		// callers schedule the hit immediately. Other effect types fall back to the generic effect
		// named by type.
		GameObject obj = AssetManager.LoadSkillEffect(type + "_" + id);

		if (obj == null)
		{
			if(type == "fly")
				return 0;
			// 如果找不到目标技能，找默认状态素材
			obj = AssetManager.LoadSkillEffect(type);
		}

        obj.transform.parent = mEffectPanel.transform;
		obj.transform.localScale = Vector3.one * 360f;
        obj.transform.localPosition = start;
    
        UIParticleSystem particle = obj.GetComponent<UIParticleSystem>();
      
        if (target != null && type == "fly") {   // 远程子弹攻击
            // Rows are (slot - 1) / 3. For example, target slot 8 (row 2) and attacker slot 4 (row
            // 1) give 150, for a speed of 750. The target is converted into this squad's effect
            // panel space before the offset is added.
            float dire = ((target.data.pos - 1) / 3 + (data.pos - 1) / 3) * TRACK_DIST;
			return particle.Move(TRACK_SPEED + dire, InEffectPosition(target.transform.position) + offset, (id == "92") ? 1 : (this.arms == 94 || this.arms == 95 ? 2 : 0), range);
        } else if (target != null && type == "fire" && isLookAt == true) {  // 物理攻击，小动作
            particle.LookAt(InEffectPosition(target.transform.position));
        } else {
            particle.SetVisable(true);
        }
        return 0.0f;
    }

	public void PlayFireEffect(string id, UIBattleTeam target = null, Vector3 offset = default(Vector3), bool isLookAt = false)
	{
		// An id such as "X_1" plays effect X moved to slot 5 of the formation. Any other suffix
		// plays X unshifted. An id without an underscore is used as it is.
		string[] effects = id.Split('_');
		if (effects.Length >= 2)
		{
			if (effects[1] == "1")
			{
				offset += InEffectPosition(transform.parent.position) + BattleController.GetVectorByPos(5, mIsOwn, 3, 0.0f);
			}
			PlayEffect("fire", effects[0], target, offset, Vector3.zero, isLookAt);
		}
		else
		{
			PlayEffect("fire", id, target, offset, Vector3.zero, isLookAt);
		}
	}

	public float PlayFlyEffect(int id, UIBattleTeam target, Vector3 offset, float range = 1.0f)
	{
		return PlayEffect("fly", id.ToString(), target, Vector3.zero, offset, false, range);
	}

	public void PlayHitEffect(int id)
	{
		PlayEffect("hit", id.ToString());
	}

	//--远程攻击流程--
	//发射子弹 子弹飞出，远程兵卒播放攻击时动画
	//子弹击中 目标士兵受伤并播放特效
	public void PlayRemoteAttack(UIBattleTeam target, FightKillValue targetData, VoidEventHandler onFinish)
	{
		// The first active soldier fires the bullet whose flight time sets when the hit lands and
		// when onFinish runs. The other soldiers only fire bullets for show. If no soldier is
		// active, nothing is scheduled and onFinish is not called.
		int count = 0;
		foreach ( var kv_obj in mSoldiers ) 
        {
            if (!kv_obj.Value.gameObject.activeSelf)
            {
                continue;
            }

			// 先有一个士兵突出，在进入远程攻击动画
			if(count == 0)
			{
				count++;
				
				kv_obj.Value.PlayAttackAction(UIActionAnimation.Dire.NULL, UIActionAnimation.State.READY);
				
				UpdateManager.GetInstance().DelayCall((first) => {
					var anim = first as UIActionAnimation;
					Vector3 endPos = target.effectPosition + new Vector3(Random.Range(-mTeamConfig.gapX, mTeamConfig.gapX), Random.Range(-mTeamConfig.gapY, mTeamConfig.gapY));
					
					// 发射子弹
					float flyTime = PlayEffect("fly", arms.ToString(), target, InEffectPosition(anim.transform.position), endPos, false, BODY_TIME);

					UpdateManager.GetInstance().DelayCall(() => {
						// 子弹击中时目标受击,播放特效
						target.ShowHitInfo(targetData, arms, target.tid != this.tid);
						AudioManager.PlaySound("battle_" + arms);
					
						UpdateManager.GetInstance().DelayCall(() => {
							PlayStandAnim();
							onFinish();
						}, 1.0f);
					}, flyTime);
				}, ATTACK_TIME, kv_obj.Value);
			}
			else // 小兵慢慢进入攻击动画
			{
				// Row-based window clamped at zero. For example, slot 4 (row 1) fires at a random
				// time between 0.05 and 0.2 seconds.
				float start = ((kv_obj.Key - 1) / 3) * 0.1f + 0.1f;
				float end = start - 0.15f;

				if (end < 0.0f)
				{
					end = 0.0f;
				}
				
				float species = Random.Range(end, start);
				
				UpdateManager.GetInstance().DelayCall((obj) => {
					UIActionAnimation anim = obj as UIActionAnimation;
					// 子弹发射速度没有攻击动作速度快
					anim.PlayAttackAction(UIActionAnimation.Dire.NULL, UIActionAnimation.State.READY);
					UpdateManager.GetInstance().DelayCall(() => {
						// 士兵各自发射子弹
						Vector3 endPos = target.effectPosition + new Vector3(Random.Range(-mTeamConfig.gapX, mTeamConfig.gapX), Random.Range(-mTeamConfig.gapY, mTeamConfig.gapY));
						// count is shared by all the closures. It is already 1 when these run, and
						// each shot flips the sign passed as range between 1 and -1.
						PlayEffect("fly", arms.ToString(), target, InEffectPosition(anim.transform.position), endPos, false,  count % 2 == 0 ? 1 : -1);
						count++;
					}, ATTACK_TIME);
				}, species, kv_obj.Value);
			}
		}
	}

	/// <summary>
	/// No movement: the hit lands after ATTACK_TIME and onFinish runs one second later.
	/// </summary>
	public void PlayFixedAttack(UIBattleTeam target, FightKillValue targetData, VoidEventHandler onFinish)
	{
		// 兵卒都进入攻击动作
		PlayAttackAnim(true);
		UpdateManager.GetInstance().DelayCall(() => {
			// 子弹击中时目标受击,播放特效
			target.ShowHitInfo(targetData, arms, target.tid != this.tid);
			AudioManager.PlaySound("battle_" + arms);
			UpdateManager.GetInstance().DelayCall(onFinish, 1.0f);
		}, ATTACK_TIME);
	}

	public void PlayCloseAttack(UIBattleTeam target, FightKillValue targetData, VoidEventHandler onFinish)
	{
		// Deeper rows take longer to approach. For example, rows 1 + 2 give 0.3, so each move
		// lasts 0.6 seconds. The order is: move in, attack, hit after ATTACK_TIME, move back after
		// the same move time, and onFinish one second after that.
		float dist = ((target.data.pos - 1) / 3 + (data.pos - 1) / 3) * 0.1f;
		MoveForth(target.startPosition, MOVE_TIME + dist);

		UpdateManager.GetInstance().DelayCall(() => {
			// Arms 91 and 93 use randomized attack actions, and 93 also plays an extra sound.
			PlayAttackAnim(arms == 91 || arms == 93);
			if( arms == 93 )
			{
				AudioManager.PlaySound("battle_mati");
			}
			UpdateManager.GetInstance().DelayCall(() => {
				target.ShowHitInfo(targetData, arms, target.tid != this.tid);
				AudioManager.PlaySound("battle_" + arms);
				UpdateManager.GetInstance().DelayCall(() => {
					MoveBack(MOVE_TIME + dist);
					UpdateManager.GetInstance().DelayCall(onFinish, 1.0f);
				}, MOVE_TIME + dist);
			}, ATTACK_TIME);
		}, MOVE_TIME + dist);
	}

	/// <summary>
	/// After ATTACK_TIME, each resolved target gets its own bullet, and the hit is timed to that
	/// bullet's flight. onFinish runs 1.5 seconds later no matter how long the flights take.
	/// </summary>
	public void PlaySkillAttack(int akEffectId, int dfEffectId, int akControl, int dfControl, FightKillValue[] beKillers, FightKillValue[] killers, VoidEventHandler onFinish)
	{
		PlayCastAnim();
		PlayFireEffect(akEffectId.ToString());

		UpdateManager.GetInstance().DelayCall(() => {
			if (akControl == 2) { mShaker.Shake(0.5f, BattleShaker.Type.Horizontal); }
			for (int i = 0; i < beKillers.Length; i++) {
				UIBattleTeam target = getTeamHandler(beKillers[i].serverid, beKillers[i].userid, beKillers[i].tid);
				if (target != null) {
					// Bullet spread alternates sides and grows with the index: 0.2, -0.4, 0.6, and
					// so on.
					float time = PlayFlyEffect(akEffectId, target, target.effectPosition, (i + 1) / 5.0f * (i % 2 == 0 ? 1 : -1));
					UpdateManager.GetInstance().DelayCall((obj) => {
						if (dfControl == 2) { mShaker.Shake(0.5f, BattleShaker.Type.Horizontal); }
						FightKillValue killer = obj as FightKillValue;
						target.ShowHitInfo(killer, dfEffectId, target.tid != this.mTid);
					}, time, beKillers[i]);
				}
			}
			for (int i = 0; i < killers.Length; i++) {
				UIBattleTeam target = getTeamHandler(killers[i].serverid, killers[i].userid, killers[i].tid);
				if (target != null) {
					float time = PlayFlyEffect(akEffectId, target, target.effectPosition, (i + 1) / 5.0f * (i % 2 == 0 ? 1 : -1));
					UpdateManager.GetInstance().DelayCall((obj) => {
						// Unlike the first loop, these hits always shake the screen, with no
						// dfControl check.
						mShaker.Shake(0.5f, BattleShaker.Type.Horizontal);
						FightKillValue killer = obj as FightKillValue;
						target.ShowHitInfo(killer, dfEffectId, target.mTid != this.mTid);
					}, time, killers[i]);
				}
			}
			UpdateManager.GetInstance().DelayCall(() => {
				PlayStandAnim();
				onFinish();
			}, 1.5f);
		}, ATTACK_TIME);	
	}

	//--被攻击流程--
	//被物理攻击 后退 伤害显示并播放被攻击动画
	//被远程攻击 伤害显示并播放被攻击动画

	public void ShowHitInfo(FightKillValue data, int effectId, bool isPlayBack = true)
	{
		//播放闪避
		if (data.isBi == 1) {
			ShowLabel(UIBattleAlert.Type.Miss);
		} else {
			if (isPlayBack) {
				UpdateManager.GetInstance().DelayCall(BeBack, BACK_DELAY);
			}
			//播放暴击
			if (data.isBao == 1) {
				ShowLabel(UIBattleAlert.Type.Crit, data.showNum);
				mShaker.Shake(0.5f, BattleShaker.Type.Horizontal);
			} else {
				ShowLabel(UIBattleAlert.Type.Sub, data.showNum);
			}
			if( changeHpHandler != null )
			{
				// Reports the drop before ChangeForse overwrites curHp. For example, curHp 500 and
				// currentHp 320 report 180. A kill reports the whole remaining curHp.
				changeHpHandler(data.isDie != 1 ? curHp - data.currentHp : curHp, isOwn);
			}
			ChangeForse(data.currentHp);
            PlayHitEffect(effectId);
		}
    }

	public void ShowLabel(UIBattleAlert.Type type, int value)
	{
		ShowLabel(type, value.ToString());
	}

	/// <summary>
	/// Each label is a new instance under the effect panel, at its origin and with the squad's
	/// scale.
	/// </summary>
	public void ShowLabel(UIBattleAlert.Type type, string text = "")
	{
		var item = GameObject.Instantiate(mLabelPrefab) as GameObject;
		item.transform.parent = mEffectPanel.transform;
		item.transform.localScale = localScale;
		item.transform.localPosition = Vector3.zero;		
		UIBattleAlert alert = item.GetComponent<UIBattleAlert>();
		alert.SetData(type, text);
	}

	public void ChangeFramerate(float timeScale)
	{
		// 处理动画速度
		foreach (UIActionAnimation obj in mSoldiers.Values)
		{
			obj.ChangeFramerate(timeScale);
		}
	}

	public void RefreshDepth()
	{
		foreach (UIActionAnimation obj in mSoldiers.Values)
		{
			// Recomputes depth from current world positions, so it must run after a move has
			// finished.
			obj.depth = InMapDepth(obj.transform.position);
		}
	}

	protected void OnClickTeam(GameObject go)
	{
		if (eventHandler != null) {
			eventHandler(this);
		}
	}

	/// <summary>
	/// With isCur the value replaces the health; otherwise it is subtracted. The hide row chosen is
	/// the one with the highest floor strictly below the health ratio. For example, floors 0, 0.33
	/// and 0.66 with a ratio of 0.5 pick 0.33.
	/// </summary>
	public void ChangeForse(int num, bool isCur = true)
	{
		// 设置或修改当前值
		if (isCur) {
			mCurHp = num;
		} else {
			mCurHp -= num;
		}
		string pos = string.Empty;
		float key = -1.0f;
		float distance = (float)mCurHp / mData.hpMax;
		foreach (var hide in mTeamHide) {
			if (key < hide.floor && distance > hide.floor) {
				pos = hide.position;
				key = hide.floor;
			}
		}
		// No matching row means the squad is dead: it is hidden, its soldiers fade out, and
		// mForces is set to 0.
		if (mCurHp <= 0 || pos == string.Empty || distance == 0) {
			SetVisable(false);
			SetAloneBuff(3, false);
			foreach (var soldier in mSoldiers.Values) {
				if (soldier.gameObject.activeSelf) {
					RemoveSoldier(soldier);
				}
			}
			mForces = 0;
			return;
		} else 	{
			SetVisable(true);
		}
		string[] pieces = pos.Split('|');
		if (mForces == pieces.Length) 
			return;        
        // 兵力少了删除后面的兵
		if (mForces > pieces.Length) {
			List<int> removes = new List<int>();
			foreach (int piece in mSoldiers.Keys) {
				bool remove = true;
				for (int i = 0; i < pieces.Length; i++) {
					if (int.Parse(pieces[i]) == piece) {
						remove = false;
						break;
					}
				}
				if (remove) {
					removes.Add(piece);
				}
			}
			foreach (int piece in removes) {
				RemoveSoldier(piece);
			}
		} else if (mForces < pieces.Length) {
			// 增加兵卒
			foreach (string piece in pieces) {
				AddSoldier(int.Parse(piece));
			}
		}
		mForces = pieces.Length;
	}

	public void ChangeBout(int bout)
	{
		mCurBout = bout;

		// 刷新睡觉动画
		SetAloneBuff(3, mCurBout == 0);
	}

	public void AddBuff(string buff, int round)
	{
		// Only buffs whose animation_if is 1 are tracked. A repeated id adds rounds, and a new id
		// is recorded only if its visual was created.
		string[] buffs = buff.Split(',');

		for (int i = 0; i < buffs.Length; i++)
		{
			XmlBuff info = XmlModel.Get<XmlBuff>(buffs[i]);
			if( info.animation_if == 1 )
			{
				if (mBuffBout.ContainsKey(buffs[i]))
				{
					mBuffBout[buffs[i]] += round;
				}
				else
				{
					GameObject obj = CreateBuff(buffs[i]);
					if (obj != null)
					{
						mBuffBout.Add(buffs[i], round);
						mBuffs.Add(buffs[i], obj);
						SetAloneBuff(info.before_buff, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Subtracts rounds. At zero or below, the buff's visual and its alone effect are destroyed and
	/// the entry is dropped.
	/// </summary>
	public void RemoveBuff(string buff, int round)
	{
		string[] buffs = buff.Split(',');
		for (int i = 0; i < buffs.Length; i++)
		{
			XmlBuff info = XmlModel.Get<XmlBuff>(buffs[i]);
			if( info.animation_if == 1 )
			{
				if (mBuffBout.ContainsKey(buffs[i]))
				{
					mBuffBout[buffs[i]] -= round;
					if (mBuffBout[buffs[i]] <= 0)
					{
						mBuffBout.Remove(buffs[i]);
						UnityEngine.Object.Destroy(mBuffs[buffs[i]].gameObject);
						mBuffs.Remove(buffs[i]);
						SetAloneBuff(info.before_buff, false);
					}
				}
				else
				{
					Logger.Log("不存在buff: " + buffs[i]);
				}
			}
		}
	}

	protected GameObject CreateBuff(string id)
	{
		XmlBuff info = XmlModel.Get<XmlBuff>(id);
		if( info.animation_if == 1)
		{
			return LoadBuff(info.animation_id_effect);
		}
		return null;
	}

	protected GameObject LoadBuff(string name)
	{
		// 加载特效对象。索引必须根据大部队对象名称
		Transform parent = null;
		// Anchors the effect to the centre soldier: slot 5 in a 3x3 block, slot 13 in a 5x5 block.
		// Other types get no anchor.
		switch (mTeamConfig.type)
		{
			case 1:
				if (mSoldiers.ContainsKey(5)) {
					parent = mSoldiers[5].transform;
				}
				break;
			case 2:
				if (mSoldiers.ContainsKey(5)) {
					parent = mSoldiers[5].transform;
				}
				break;
			case 3:
				if (mSoldiers.ContainsKey(13)) {
					parent = mSoldiers[13].transform;
				}
				break;
		}
		if (parent == null) {
			Logger.Log("不存在pos士兵");
			return null;
		}

		GameObject down = AssetManager.LoadBuffEffect(name);
		if (down != null) {
			GameObject obj = GameObject.Instantiate(down) as GameObject;
			obj.transform.parent = parent;
			// Dividing by the anchor's scale keeps the effect at the same size whatever the
			// soldier's own scale.
			obj.transform.localScale = new Vector3(250, 250) / parent.localScale.x;
			obj.transform.localPosition = Vector3.zero;
			return obj;
		}
		return null;
	}

	/// <summary>
	/// Type 1 is EUp, 2 is EDown and 3 is Fire. Each keeps at most one instance, and repeated calls
	/// with the same state do nothing.
	/// </summary>
	protected void SetAloneBuff(int type, bool visable)
	{
		if (type == 1)
		{
			if (visable && mAdBuff == null) {
				mAdBuff = LoadBuff("EUp");
			} else if (!visable && mAdBuff != null) {
				UnityEngine.Object.Destroy(mAdBuff);
				mAdBuff = null;
			}
		}
		else if (type == 2)
		{
			if (visable && mDeBuff == null) {
				mDeBuff = LoadBuff("EDown");
			} else if (!visable && mDeBuff != null) {
				UnityEngine.Object.Destroy(mDeBuff);
				mDeBuff = null;
			}
		}
		else if (type == 3)
		{
			if (visable && mFire == null) {
				mFire = LoadBuff("Fire");
			} else if (!visable && mFire != null) {
				UnityEngine.Object.Destroy(mFire);
				mFire = null;
			}
		}
	}

	public virtual void SetVisable(bool isVisable)
	{
		// Records only the death flag here. The method is virtual.
		mIsDie = !isVisable;
	}

	public void Rebirth(int num)
	{
		// Sets the health absolutely, then reports the gain as a negative drop, matching the sign
		// that ShowHitInfo uses.
		ChangeForse(num);
		if( changeHpHandler != null )
		{
			changeHpHandler(-num, mIsOwn);
		}
		ClearBuffs();
		SetVisable(true);
	}

	protected void ClearBuffs()
	{
		foreach (var data in mBuffs.Keys) {
			UnityEngine.Object.Destroy(mBuffs[data].gameObject);
		}
		mBuffs.Clear();
		mBuffBout.Clear();
		SetAloneBuff(3, false);
		SetAloneBuff(1, false);
		SetAloneBuff(2, false);
	}

	/// <summary>
	/// By default moves one row forward, for example slot 7 to slot 4. A result of zero or less
	/// leaves the squad in place and keeps mData.pos.
	/// </summary>
	public void MoveTo(int pos = -1, float duration = 0.5f)
	{
		if (pos == -1) {
			pos = mData.pos - 3;
		}
        
		if (pos > 0) {
            TweenPosition.Begin(gameObject, duration, BattleController.GetVectorByPos(pos, mIsOwn, 3, 0f));
			mData.pos = pos;
		}
	}
    
	public void MoveForth(Vector3 target, float duration)
	{
		// 目的地向队伍中心点偏移
		if (mIsOwn) {
			target.x = target.x + TRACK_DIST;
			target.y = target.y + 38;
		} else {
			target.x = target.x - 70;
			target.y = target.y - 28;
		}

		mEffectPanel.depth += OVER_DEPTH;

        // Faces the soldiers according to whether the target is above or below the squad.
        PlayReadyAnim((target - localPosition).y > 0 ? UIActionAnimation.Dire.RIGHTDOWN : UIActionAnimation.Dire.LEFTUP);

		TweenPosition tp = TweenPosition.Begin(gameObject, duration, target);

		EventDelegate.Add(tp.onFinished, () => {
			RefreshDepth();
		}, true);
	}

	public void MoveBack(float duration)
	{
		mEffectPanel.depth -= OVER_DEPTH;

		// Returns to the formation position of the current slot, which MoveTo may have changed.
		Vector3 pos = BattleController.GetVectorByPos(mData.pos, mIsOwn, 3, 0f);
		TweenPosition tp = TweenPosition.Begin(gameObject, duration, pos);
		tp.method = UITweener.Method.EaseInOut;

        EventDelegate.Add(tp.onFinished, () => {
			RefreshDepth();
            PlayStandAnim(mIsOwn ? UIActionAnimation.Dire.RIGHTDOWN : UIActionAnimation.Dire.LEFTUP);
		}, true);
    }

	public void BeBack()
	{
        PlayBehitAnim();

		// Row length and centre depend on the model type. Type 2 measures offsets from the
		// mirrored slot 5. Soldiers exactly at the centre use the slot 5 direction instead.
		int line = mTeamConfig.type == 3 ? 5 : 3;
		Vector3 center = mTeamConfig.type == 2 ? BattleController.GetVectorByPos(5, mTeamConfig.gapX, mTeamConfig.gapY, !mIsOwn, line) : Vector3.zero;
		foreach (var kv in mSoldiers)
		{
			int key = (kv.Key - 1) / line;
			Vector3 offset = kv.Value.transform.localPosition - center;
			Vector3 dire = (offset).normalized;
			
			if (dire.x == 0 && dire.y == 0) {
				dire = BattleController.GetVectorByPos(5, mTeamConfig.gapX, mTeamConfig.gapY, mIsOwn, line).normalized;
			}

			// Forces the push away from the enemy: negative x and y for the own side, positive for
			// the other side.
			if (mIsOwn) {
				if (dire.x > 0) {
					dire.x = -dire.x;
				}
				if (dire.y > 0) {
					dire.y = -dire.y;
				}
			} else {
				if (dire.x < 0) {
					dire.x = -dire.x;
				}
				if (dire.y < 0) {
					dire.y = -dire.y;
				}
			}

			// For example, with 3 per row, row 0 moves 51 units and row 2 moves 17. Each later row
			// starts BACK_LINE seconds later.
			Vector3 position = kv.Value.transform.localPosition + dire * (line - key) * BACK_DIRE;
			TweenPosition tp = TweenPosition.Begin(kv.Value.gameObject, BACK_TIME, position);
			tp.method = UITweener.Method.EaseOut;
			tp.delay = key * BACK_LINE;
		}

		// After ATTACK_TIME, soldiers walk back to their stored slot positions and switch to
		// standing once their own return tween ends.
		UpdateManager.GetInstance().DelayCall(() => {
			foreach (var kv in mSoldiers) {
				int key = (kv.Key - 1) / line;
				TweenPosition tp = TweenPosition.Begin(kv.Value.gameObject, BACK_COME, mSoldierPositions[kv.Key]);
				tp.delay = key * BACK_LINE;
				
				UpdateManager.GetInstance().DelayCall((data) => {
					UIActionAnimation anim = data as UIActionAnimation;
					anim.PlayStandAction(UIActionAnimation.Dire.NULL);
				}, BACK_COME + tp.delay, kv.Value);
				kv.Value.PlayMoveAction(UIActionAnimation.Dire.NULL);
			}
		}, ATTACK_TIME);
	}

	public void ChangeDepth(int depth)
	{
		foreach (UIActionAnimation obj in mSoldiers.Values)
		{
			obj.depth += depth;
		}
	}

	public void StartChangeDepth(float time)
	{
		// Picks the hero slot: 5 for types 1 and 2, otherwise 3. mSoldiers must contain that slot,
		// or the indexer throws.
		int pos = mTeamConfig.type == 1 ? 5 : (mTeamConfig.type == 2 ? 5 : 3);
		float scale = mTeamConfig.GetScale(pos - 1);
		GameObject hero = mSoldiers[pos].gameObject;
		// Scales the hero up after 0.5 seconds, holds for time, scales back to its config scale,
		// then lowers every soldier's depth by DEPTH.
		TweenScale ts = TweenScale.Begin(hero, BODY_TIME, scale * BODY_SCALE * Vector3.one);
		ts.delay = 0.5f;
		EventDelegate.Add(ts.onFinished, () => {
			TweenScale tss = TweenScale.Begin(hero, BODY_TIME, scale * Vector3.one);
			tss.delay = time;
			EventDelegate.Add(tss.onFinished, () => {
				ChangeDepth(-DEPTH);
			}, true);
		}, true);
	}
}
