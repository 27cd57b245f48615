/*
 * Shows the victory popup with rewards, hero results and an animated player exp bar. Show
 * instantiates and registers the prefab, and SetData calls Invalidate once to look up widgets
 * before CommitData fills them. Data is either a BattleMapResultValue, a '|'-separated reward
 * string, or null, which shows only the title and buttons. CommitData schedules the title move at
 * 1s and, at 2s, shows the buttons and sets the static isPlay flag. That flag lets the OnUpdate
 * handler start filling the exp bar. Close reports 0 for confirm and 1 for replay to the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleWinPopup : Script
{
    /// <summary>
    /// Shared by all instances. It gates the exp animation until the buttons appear and is cleared
    /// in OnDestroy.
    /// </summary>
    public static bool isPlay;
    public EventHandler eventHandler;

    private object mData;
    private GameObject mVictory;
    private UILabel mLbLevel;
    private UILabel mLbMineReward;
    private UISlider mExpBar;
    private UILabel mLblAddition;
    private GameObject mFullEffect;
    private UILabel mLbExp;
    private GameObject mRewardPanel;
    private UIListContent mItemList;
    private UIListContent mHeroList;
    private GameObject mButtons;
    private UIButton mBtnConfirm;
    private UIButton mBtnAgain;
    private bool mIsUpGrade;
    private bool mHasSound;
    private float mCurValue;
    private float mMaxValue;
    private UserValue mUser;
    private BattleModel mBattleModel;
    private bool mInvalidate;

    protected override void Start()
    {
        AudioManager.GetInstance().PlayMusic("battle_victory", false, false);
        // SetData may already have run Invalidate before Start, so the lookups are guarded against
        // running twice.
        if (!mInvalidate)
        {
            Invalidate();
        }
    }

    private void Invalidate()
    {
        mVictory = UnityHelper.GetObject(transform, "Victory/Sprite");
        mExpBar = UnityHelper.Get<UISlider>(transform, "ExpBar");
        mLbLevel = UnityHelper.GetLabel(mExpBar, "Level/Label");
        mLblAddition = UnityHelper.GetLabel(mExpBar, "Addition");
        mLbExp = UnityHelper.GetLabel(mExpBar, "Label");
        mFullEffect = UnityHelper.GetObject(mExpBar, "FullEffect");
        mFullEffect.SetActive(false);
        mRewardPanel = UnityHelper.GetObject(transform, "Reward");
        mLbMineReward = UnityHelper.GetLabel(mRewardPanel.transform, "lbMineReward");
        mLbMineReward.gameObject.SetActive (false);
        mItemList = UnityHelper.Get<UIListContent>(mRewardPanel.transform, "ItemScrollView/ListContent");
        mItemList.ItemRenderer = AssetManager.LoadAtControls("ItemNameRender");
        mItemList.eventHandler = OnClickItem;
        mHeroList = UnityHelper.Get<UIListContent>(mRewardPanel.transform, "HeroScrollView/ListContent");
        mHeroList.ItemRenderer = AssetManager.LoadAtControls("HeroExpItemRender");
        mButtons = UnityHelper.GetObject(transform, "Buttons");
        mBtnConfirm = UnityHelper.GetButton(transform, "Buttons/btnConfirm");
        EventDelegate.Add(mBtnConfirm.onClick, delegate()
		{
			AudioManager.PlayButtonSound();
            Close(0);
		});
        UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
        mBtnAgain = UnityHelper.GetButton(transform, "Buttons/btnAgain");
        // During the guide the replay button is hidden and never wired.
        if (GlobalModel.GetInstance().isInGuide)
        {
            mBtnAgain.gameObject.SetActive(false);
        }
        else
        {
            EventDelegate.Add(mBtnAgain.onClick, delegate()
			{
				AudioManager.PlayButtonSound();
                Close(1);
			});
            UnityHelper.GetLabel(mBtnAgain.transform, "Label").text = XmlModel.GetLanguage("battle_replay");
        }
        mBattleModel = ModelManager.GetModel<BattleModel>();
        mInvalidate = true;
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveUpdateHandler(OnUpdate);
        isPlay = false;
    }
    
    private void CommitData()
    {
        if (mData != null)
        {
            ListCollection rewardList = new ListCollection();
            ListCollection heroList = new ListCollection();
			List<HeroValue>  upSkillHeros = new List<HeroValue>();
            if (mData is BattleMapResultValue)
            {
                BattleMapResultValue result = mData as BattleMapResultValue;
                mUser = GlobalModel.GetUser();
                // The level label starts at the pre-battle level and is raised one step per bar
                // wrap in OnUpdate. Example: lastExp 300 of lastMaxExp 1000 starts the bar at 0.3
                // and shows "30%".
                mLbLevel.text = mBattleModel.lastLevel.ToString();
                mIsUpGrade = mUser.level > mBattleModel.lastLevel;
                mMaxValue = (float)mUser.exp / mUser.max_exp;
                mCurValue = (float)mBattleModel.lastExp / mBattleModel.lastMaxExp;
                mExpBar.value = mCurValue;
                mLbExp.text = ((int)(mCurValue * 100)) + "%";
                if (result.rewardinfo != null)
                {
                    for (int i = 0; i < result.rewardinfo.Length; i++)
                    {
                        // Entries with bid 16, 17 or 18 are left out of the list. Any bid 2 entry
                        // turns on the sound played when the buttons appear. The same filter
                        // applies to the extra rewards.
                        if (result.rewardinfo[i].bid > 15 && result.rewardinfo[i].bid < 19)
                        {
                            continue;
                        }
                        if (result.rewardinfo[i].bid == 2)
                        {
                            mHasSound = true;
                        }
                        rewardList.Add(result.rewardinfo[i]);
                    }
                }
                if (result.extrewardinfo != null)
                {
                    for (int i = 0; i < result.extrewardinfo.Length; i++)
                    {
                        if (result.extrewardinfo[i].bid > 15 && result.extrewardinfo[i].bid < 19)
                        {
                            continue;
                        }
                        if (result.extrewardinfo[i].bid == 2)
                        {
                            mHasSound = true;
                        }
                        rewardList.Add(result.extrewardinfo[i]);
                    }
                }
                mItemList.DataProvider = rewardList;

				if (result.herolist!=null)
				{
					for (int i=0; i<result.herolist.Length;i++)
					{
						heroList.Add(result.herolist[i]);
						HeroValue hero = mBattleModel.GetOldHeroData(result.herolist[i].hero_id);
						// A hero counts as having a new skill level when the reward's skill level
						// beats the pre-battle snapshot. Writing the new level into the snapshot
						// copy means that copy is what SkillAlert receives.
						if (hero != null && result.herolist[i].skill_lv > hero.skill_lv)
						{
							upSkillHeros.Add(hero);
							hero.skill_lv = result.herolist[i].skill_lv;
						}
					}
				}

                mHeroList.DataProvider = heroList;
            }
            else if (mData is string)
            {
                // String data has no replay option. Each '|'-separated part becomes one reward
                // entry.
                mBtnAgain.gameObject.SetActive(false);
                string[] strs = mData.ToString().Split('|');
                for (int i = 0; i < strs.Length; i++)
                {
                    rewardList.Add(strs[i]);
                }
                mItemList.DataProvider = rewardList;
            }
            if (mBattleModel.battleType == BattleType.BATTLE_MAP)
            {
                TweenPosition tw = TweenPosition.Begin(mExpBar.gameObject, 0.3f, new Vector3(-180f, 128f));
                tw.method = UITweener.Method.EaseOut;
                tw.delay = 1.5f;
                mLblAddition.text = mBattleModel.lastAddition;
            }
            else if (mBattleModel.battleType == BattleType.BATTLE_FARM)
            {
                mLbMineReward.gameObject.SetActive(true);
                mLbMineReward.text = mBattleModel.tempData.ToString();
                mLbMineReward.GetComponent<UIAddSpriteAtLabel>().Refresh();
            }
            else if (mBattleModel.battleType == BattleType.BATTLE_PLACE && rewardList.Count <= 0)
            {
                mLbMineReward.gameObject.SetActive(true);
                if (mBattleModel.ownerUser.level >= mBattleModel.enemyUser.level + 10)
                {
                    mLbMineReward.text = XmlModel.GetLanguage("place_dengjiguogao").Replace("\\n", "\n");
                }
                if (mBattleModel.tempData is int && (int)mBattleModel.tempData == 1)
                {
                    mLbMineReward.text = XmlModel.GetLanguage("place_shihaoyou");
                }
            }
            // Farm and place battles always slide the reward panel in, because their message label
            // lives inside it even when the lists are empty.
            if (rewardList.Count > 0 || heroList.Count > 0 || mBattleModel.battleType == BattleType.BATTLE_FARM || mBattleModel.battleType == BattleType.BATTLE_PLACE)
            {
                TweenPosition tp = TweenPosition.Begin(mRewardPanel, 0.5f, new Vector3(0, -80f));
                tp.method = UITweener.Method.EaseOut;
                tp.delay = 1.5f;
            }
            // 延时显示于退出按钮
            UpdateManager.GetInstance().DelayCall(delegate()
            {
                if (mHasSound)
                {
                    AudioManager.PlaySound("get_gold");
                }
                mButtons.SetActive(true);
                mBattleModel.NotifyAnObserver("ShowWin");
                isPlay = true;
				// Skill alerts are staggered 1.2s apart (0, 1.2, 2.4…) after the buttons appear.
				for (int i=0; i<upSkillHeros.Count;i++)
				{
					UpdateManager.GetInstance().DelayCall(delegate(object skillData) 
					{
						SkillAlert.Show(skillData);
					}, i*1.2f, upSkillHeros[i]);
				}
            }, 2f);
            UpdateManager.GetInstance().DelayCall(delegate()
            {
                TweenPosition.Begin(mVictory.transform.parent.gameObject, 0.5f, new Vector3(0, 260f, 0));
            }, 1.0f);
            UpdateManager.GetInstance().AddUpdateHandler(OnUpdate);
        }
        else
        {
            // With no data the title is placed directly without tweens, and the buttons show at
            // once.
            mVictory.transform.parent.transform.localScale = Vector3.one;
            mVictory.transform.parent.transform.localPosition = new Vector3(0, 200f, 0);
            mExpBar.gameObject.SetActive(false);
            mRewardPanel.gameObject.SetActive(false);
            mButtons.SetActive(true);
        }
    }

    private void OnUpdate(float deltaTime)
    {
        if (isPlay)
        {
            if (mIsUpGrade)
            {
                // Rises by the number of levels gained per second. For example, two levels fill
                // two bar widths in one second, and each wrap past 1 raises the model's lastLevel
                // by one until it reaches the user's level. LevelUpPopup is called on every wrap
                // when the user level is above 5.
                mCurValue += deltaTime * (mUser.level - mBattleModel.lastLevel);
                if (mCurValue >= 1)
                {
                    mFullEffect.SetActive(true);
                    mCurValue -= 1;
                    mBattleModel.lastLevel++;
                    mIsUpGrade = mUser.level > mBattleModel.lastLevel;
                    mLbLevel.text = mBattleModel.lastLevel.ToString();
                    if (mUser.level > 5)
                    {
                        LevelUpPopup.Show(mUser.level, mUser.orders);
                    }
                }
            }
            else
            {
                // After the last wrap the bar rises at mMaxValue per second toward the final
                // fraction, then pins there and removes this handler. With string data both values
                // are 0, so it stops on the first tick at 0%.
                mCurValue += deltaTime * mMaxValue;
                if (mCurValue >= mMaxValue)
                {
                    mExpBar.value = mMaxValue;
                    mLbExp.text = ((int)(mMaxValue * 100)) + "%";
                    UpdateManager.GetInstance().RemoveUpdateHandler(OnUpdate);
                    return;
                }
            }
            mExpBar.value = mCurValue;
            mLbExp.text = ((int)(mCurValue * 100)) + "%";
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "Select")
        {
            ItemDescPopup.Show(data);
        }
    }

    public void SetData(object data)
    {
        mData = data;
        if (!mInvalidate)
        {
            Invalidate();
        }
        CommitData();
    }

    /// <summary>
    /// The caller's handler runs before the popup is removed, followed by the close sound.
    /// </summary>
    private void Close(int type)
    {
        if (eventHandler != null)
        {
            eventHandler(type);
        }
        PopupManager.RemovePopup(gameObject);
        AudioManager.PlayCloseSound();
    }

    public static void Show(object data, EventHandler eventHandler = null, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("BattleWinPopup",  "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, false, parent);
        BattleWinPopup script = go.GetComponent<BattleWinPopup>();
        script.SetData(data);
        script.eventHandler = eventHandler;
    }
}
