/*
 * Lets the player pick heroes and soldier counts, then sends a tavern challenge fight. Start binds
 * the UI, asks the big map model for heroes already out and asks the training model for the city
 * army. When that "ArenaView" reply arrives, Initialize builds one soldier render per soldier type
 * the player has. Heroes are then auto-picked and soldiers auto-filled. The picked heroes set
 * mAdditionSoldier, and UpdateInfo turns that into the soldier cap mMaxSoldier. Render changes
 * pass through OnChangeSoldier, which keeps the running total within that cap. Confirm encodes the
 * choices into strings for DoChallengeFight. A successful challenge closes and destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TavernChallengeExpeditionPopup : UIScriptBehaviour {
    private UILabel mTitle;
    private UILabel mSoldierCount;
    private UILabel mSoldierMax;
    private UILabel mConfirmLabel;
    private UILabel mPrompt;
    private UILabel mPower;
    private UIBigMapHeroHeadRender[] mHeads;
    private UIButton mBtnSelectHero;
    private UIButton mBtnHeads;
    private UIButton mBtnQuick;
    private UIButton mBtnClear;
    private UILabel mQuickLabel;
    private int mMaxSoldier;
    private int mCurrentSolider;
    private int mCurrentWeight;
    private int mAdditionSoldier;
    private float mAdditionWeight;
    private int mMaxHeroCount;
    private List<UIBigMapExpeditionRender> mListRender;
	private List<BigMapHeroValue> mListSelectHeroes;
	
	private UIBigMapExpeditionSelectHero mSelectHero;
    
    private TrainingModel mTrainingModel;
	private TavernModel mTavernModel;
    private BigMapModel mBigMapModel;

    /// <summary>
    /// Picks the sort order OnClickQuick fills soldiers by: 1 uses ArmyValueComparer1, any other
    /// value uses ArmyValueComparer2.
    /// </summary>
    private int mSelectQuickType = 1;
    
    protected override void Start() {
        Transform canvas = transform.Find("Canvas");
        
        mTitle = UnityHelper.GetLabel(canvas, "Title/Label");
        mTitle.text = XmlModel.GetLanguage("bigmap_title2");
        mSoldierCount = UnityHelper.GetLabel(canvas, "SoldierCount/Label1");
        mSoldierMax = UnityHelper.GetLabel(canvas, "SoldierCount/Label2");
        mBtnHeads = UnityHelper.GetButton(canvas, "Heads");
        mHeads = mBtnHeads.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
        mQuickLabel = UnityHelper.GetLabel(canvas, "Quick/Label");
        mQuickLabel.text = XmlModel.GetLanguage("bigmap_gaojie");
        mConfirmLabel = UnityHelper.GetLabel(canvas, "Confirm/Label");
        mConfirmLabel.text = XmlModel.GetLanguage("bigmap_chufa");
        mPrompt = UnityHelper.GetLabel(canvas, "Prompt");
        mPrompt.text = XmlModel.GetLanguage("bigmap_meiyoushibing");
        mPower = UnityHelper.GetLabel(canvas, "Power");
        mBtnSelectHero = UnityHelper.GetButton(canvas, "SelectHero");
        mBtnQuick = UnityHelper.GetButton(canvas, "Quick");
        mBtnClear = UnityHelper.GetButton(canvas, "Clear");
        UIButton btnSelectHeroQuick = UnityHelper.GetButton(canvas, "SelectHero/Quick");
        UIButton btnConfirm = UnityHelper.GetButton(canvas, "Confirm");
        UIButton btnClose = UnityHelper.GetButton(canvas, "btnClose");

        EventDelegate.Add(mBtnSelectHero.onClick, OnClickSelectHero);
        EventDelegate.Add(mBtnHeads.onClick, OnClickSelectHero);
        EventDelegate.Add(btnSelectHeroQuick.onClick, OnClickSelectHeroQuick);
        EventDelegate.Add(mBtnQuick.onClick, OnClickQuick);
        EventDelegate.Add(mBtnClear.onClick, OnClickClear);
        EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        UnityHelper.SetLabelText(canvas, "SelectHero/Label", "bigmap_tips4");
        UnityHelper.SetLabelText(canvas, "SelectHero/Quick/Label", "bigmap_kuaisu");
        UnityHelper.SetLabelText(canvas, "Quick/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(canvas, "Clear/Label", "bigmap_qingchu");
        UnityHelper.SetLabelText(canvas, "TypeSelector/Type1/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(canvas, "TypeSelector/Type2/Label", "bigmap_fuzhong");

        mTavernModel = ModelManager.GetModel<TavernModel>();
        // A successful fight closes the popup through OnAttackSucceed.
        mTavernModel.AddObserver("ChallengeSucceed", OnAttackSucceed);
        mBigMapModel = ModelManager.GetModel<BigMapModel>();
        mBigMapModel.DoGetGoOutHero();

        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        // Everything that needs army data waits for this reply, because Initialize reads
        // GlobalModel.ArmyValue.
        mTrainingModel.AddObserver("ArenaView", OnGetSoldierSucced);
        mTrainingModel.OpenArenaView(EArenaType.City);
        
        base.Start();
    }
    
    protected override void CommitData() {
		UpdateInfo();
	}
	
	private void UpdateInfo() {
	    // The cap is recomputed from the current hero bonus on every refresh. The quick-fill
	    // button shows only at zero soldiers and the clear button only above zero.
	    mMaxSoldier = BigMapHelper.CalculateSoldierNum(mAdditionSoldier);
	    mSoldierCount.text = mCurrentSolider.ToString("N0");
	    mSoldierMax.text = "/" + mMaxSoldier.ToString("N0");
	    mBtnQuick.gameObject.SetActive(mCurrentSolider == 0);
        mBtnClear.gameObject.SetActive(mCurrentSolider > 0);
    }

    private void OnDestroy ()
    {
        // Observers are added in Start, so their removal is tied to mIsStart.
        if (mIsStart) {
            mTavernModel.RemoveObserver("ChallengeSucceed", OnAttackSucceed);
            mTrainingModel.RemoveObserver("ArenaView", OnGetSoldierSucced);
        }
    }

    private void Initialize ()
    {
        // The render pool is kept across calls and only ever grows. The hero selection is
        // restarted each time.
        if (mListRender == null) {
            mListRender = new List<UIBigMapExpeditionRender>();
        }
        mListSelectHeroes = new List<BigMapHeroValue>();

        UIGrid gridContent = UnityHelper.Get<UIGrid>(transform, "Canvas/ScrollView/Grid");
        GameObject obj = AssetManager.LoadAtModule("BigMapExpeditionRender", "BigMap");

        ArenaOpenSoldierValue model = GlobalModel.GetInstance().ArmyValue;
        List<ArenaSoldierValue> soldierDatas = new List<ArenaSoldierValue>();
        // Soldier types with a count of zero get no render.
        for (int i = 0; i < model.soldierList.Length; i++) {
            if (model.soldierList[i].num > 0) {
                soldierDatas.Add(model.soldierList[i]);
            }
        }

        // Only the missing renders are created. With 3 pooled renders and 5 soldier types, 2 are
        // added.
        for (int i = mListRender.Count; i < soldierDatas.Count; i++) {
            GameObject box = NGUITools.AddChild(gridContent.gameObject, obj) as GameObject;
            UIBigMapExpeditionRender render = box.GetComponent<UIBigMapExpeditionRender>();
            render.eventHandler = OnChangeSoldier;
            mListRender.Add(render);
        }

        // Every render is reset to 0. Renders beyond the current soldier types are hidden and keep
        // their old Data.
        for (int i = 0; i < mListRender.Count; i++) {
            mListRender[i].Value = 0;
            mListRender[i].gameObject.SetActive(i < soldierDatas.Count);
            if (i < soldierDatas.Count) {
                mListRender[i].Data = soldierDatas[i];
            }
        }
        gridContent.repositionNow = mListRender.Count > 0;
        mPrompt.gameObject.SetActive(mListRender.Count == 0);

        mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;
        // Five head slots are laid out. With mMaxHeroCount 3, slots 0 to 2 show Add and slots 3
        // and 4 show Lock.
        for (int i = 0; i < 5; i++) {
            GameObject lockObj = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Lock");
            GameObject addObj = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Add");
            lockObj.SetActive(i >= mMaxHeroCount);
            addObj.SetActive(i < mMaxHeroCount);
        }

	}

	private void SetSelectHeroes (List<BigMapHeroValue> list)
	{
		mListSelectHeroes = new List<BigMapHeroValue>(list);

		// An empty selection shows the select button again and zeroes both bonuses, so the cap
		// falls back to its base.
		if(list == null || list.Count == 0) {
		    mBtnSelectHero.gameObject.SetActive(true);
		    mBtnHeads.gameObject.SetActive(false);
            mAdditionSoldier = 0;
            mAdditionWeight = 0f;
		    UpdateInfo();
            return;
        }

        int power = 0;

		mBtnSelectHero.gameObject.SetActive(false);
		mBtnHeads.gameObject.SetActive(true);
		int i = 0;
        // Heads beyond the list are hidden. Power is summed only over the heads shown.
        for (; i < mHeads.Length; i++) {
			if(i < list.Count) {
                mHeads[i].gameObject.SetActive(true);
                mHeads[i].Data = list[i].hero;
                power += list[i].power;
            } else {
                mHeads[i].gameObject.SetActive(false);
            }
        }
        mPower.text = power.ToString();
        
        // The third comma field of the config text is the per-quality soldier bonus. With a bonus
        // of 100, heroes of quality 3 and 4 give mAdditionSoldier 700.
        string[] config = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
        int levelAddition = int.Parse(config[2]);
        mAdditionSoldier = 0;
        for (i = 0; i < list.Count; i++) {
            mAdditionSoldier += list[i].hero.quality_id * levelAddition;
        }
        
        List<BigMapHeroAdditionValue> list1 = BigMapHelper.CalculateHeroAddition(list);
        // Only the addition with id 1009 sets the weight bonus. If several match, the last one
        // wins.
        for (i = 0; i < list1.Count; i++) {
            if (list1[i].id == 1009) {
                mAdditionWeight = list1[i].value;
            }
        }
        UpdateInfo();
	}

    /// <summary>
    /// Set up in this order: build renders first, then auto-pick heroes, which sets the cap, then
    /// fill soldiers up to that cap.
    /// </summary>
    private void OnGetSoldierSucced (object data) {
        Initialize();
        OnClickSelectHeroQuick();
        OnClickQuick();
    }

    private void OnAttackSucceed (object data) {
        OnClickClose();
    }


    private void OnChangeSoldier (string type, object data) {
        UIBigMapExpeditionRender render = data as UIBigMapExpeditionRender;

        // Totals are rebuilt from scratch, summing every other render, before the changed render
        // is added.
        mCurrentSolider = 0;
        mCurrentWeight = 0;
        int value = render.Value;
		for (int i = 0; i < mListRender.Count; i++)
		{
            if (mListRender[i] != render && mListRender[i].Value > 0) {
                mCurrentSolider += mListRender[i].Value;
                mCurrentWeight += mListRender[i].Value * mListRender[i].Weight;
            }
        }
        // The changed render is clamped to the room left. With a cap of 1000 and 700 elsewhere, a
        // request of 500 becomes 300. If the others already exceed the cap, it becomes 0.
        int max = mMaxSoldier - mCurrentSolider;
        if(value > max) {
            value = Mathf.Max(0, max);
            render.Value = value;
        }
        mCurrentSolider += value;
        mCurrentWeight += value * render.Weight;


        UpdateInfo();
    }

    private void OnClickSelectHero () {
        // The hero picker is created once. Each opening passes the current selection, and its
        // result comes back through OnSelectHero.
        if(mSelectHero == null) {
            GameObject obj = AssetManager.LoadAtModule("BigMapExpeditionSelectHero", "BigMap");        
            GameObject box = NGUITools.AddChild(this.gameObject, obj) as GameObject;
            mSelectHero = box.GetComponent<UIBigMapExpeditionSelectHero>();
            mSelectHero.onTrigger = OnSelectHero;
        }
        mSelectHero.SetSelectHeroes(mListSelectHeroes);
        mSelectHero.gameObject.SetActive(true);
    }


    private void OnSelectHero(string type, object data) {
        SetSelectHeroes(data as List<BigMapHeroValue>);
    }

    private void OnClickSelectHeroQuick () {
        List<BigMapHeroValue> list = new List<BigMapHeroValue>();
        ListCollection heroes = mBigMapModel.GetAllHeroes();
        for (int i = 0; i < heroes.Count; i++) {
            BigMapHeroValue bigMapHeroValue = heroes[i] as BigMapHeroValue;
            // Heroes already sent out are skipped. Picked heroes are flagged isSelected in the
            // model list until mMaxHeroCount is reached.
            if (mBigMapModel.IsGoOutHero(bigMapHeroValue.hero.hero_id)) {
                continue;
            }
            bigMapHeroValue.isSelected = true;
            heroes.UpdateItem(bigMapHeroValue);
			list.Add(bigMapHeroValue);
			if(list.Count >= mMaxHeroCount) {
			    break;
            }
        }
        // When no hero is free, only the alert shows and the previous selection stays.
        if(list.Count == 0) {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips5"));
            return;
        }
        SetSelectHeroes(list);
    }

    private void OnClickQuick() {
        // Renders exist only after Initialize, so a click before the army reply does nothing.
        if (mListRender == null) {
            return;
        }
        AudioManager.PlayButtonSound();

        ArenaOpenSoldierValue model = GlobalModel.GetInstance().ArmyValue;
        List<ArenaSoldierValue> soldierDatas = new List<ArenaSoldierValue>(model.soldierList);
        if (mSelectQuickType == 1) {
            soldierDatas.Sort(BigMapHelper.ArmyValueComparer1.Instance);
        } else {
            soldierDatas.Sort(BigMapHelper.ArmyValueComparer2.Instance);
        }

        Dictionary<object, UIBigMapExpeditionRender> dict =
            new Dictionary<object, UIBigMapExpeditionRender>();
        // Each render is reset and indexed by its soldier Data, so sorted soldiers can be matched
        // back to their render.
        for (int i = 0; i < mListRender.Count; i++) {
            mListRender[i].Value = 0;
            dict.Add(mListRender[i].Data, mListRender[i]);
        }

        int total = 0;
        int num = 0;
        for (int i = 0; i < soldierDatas.Count; i++) {
            // The fill is greedy in sorted order. With a cap of 1000 and sorted counts 600 and
            // 500, the renders get 600 and 400. The num > 0 check also keeps zero-count soldiers,
            // which have no render, out of the dictionary lookup.
            num = Mathf.Min(mMaxSoldier - total, soldierDatas[i].num);
            if (num > 0) {
                dict[soldierDatas[i]].Value = num;
            }
            total += num;
            if (total >= mMaxSoldier) {
                break;
            }
        }
    }

    private void OnClickClear() {
        AudioManager.PlayButtonSound();

        // Nothing is reset when no soldiers are assigned.
        if (mCurrentSolider == 0) {
            return;
        }
        for (int i = 0; i < mListRender.Count; i++)
        {
            mListRender[i].Value = 0;
        }
    }
	
	private void OnClickConfirm() {
	    AudioManager.PlayButtonSound();
        if (mCurrentSolider == 0) {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips6"));
            return;
        }

		string armyInfo = string.Empty;
        string hero = string.Empty;
		// Soldiers are encoded as id:count pairs joined by "|", for example "101:300|102:200".
		// Heroes are encoded as hero ids joined by ",".
		for (int i = 0; i < mListRender.Count; i++) {
            if (mListRender[i].Value > 0) {
                ArenaSoldierValue value = mListRender[i].Data as ArenaSoldierValue;
                if (armyInfo != string.Empty) {
                    armyInfo += "|";
                }
                armyInfo += (value.id + ":" + mListRender[i].Value);
            }
		}
		for (int i = 0; i < mListSelectHeroes.Count; i++)
		{
		    if (hero != string.Empty) {
                hero += ",";
            }
            hero += mListSelectHeroes[i].hero.hero_id;
		}
		
		// The challenge being fought comes from this popup's mData.
		TavernChallengeHeroValue value1 = mData as TavernChallengeHeroValue;
		mTavernModel.DoChallengeFight(value1.id, 1, hero, armyInfo);
	}

	private void OnClickClose () {
        AudioManager.PlayCloseSound();

        // Hero selections in the big map model are cleared before the popup object is destroyed.
        mBigMapModel.ClearHeroes();

        Destroy(this.gameObject);
    }
}
