/*
 * Drives the ranking window, which has a three-tab option list (power, prosperity, family) and one
 * main list showing the chosen ranking. InitView registers observers on RankingModel, then fires
 * all three requests. Each reply stores its list and the player's own rank and rebuilds the tabs.
 * Only the power reply also fills the main list, so power is the view shown first. Clicking a tab
 * swaps the main list's renderer and data and moves the highlight, and OnDestroy removes the same
 * three observers.
 */
using UnityEngine;



public class RankingController : Window
{
    private RankingModel mModel;
    private UIListContent mOptionListContent;
    private ListCollection mRankingOptionCollection;

    private UIListContent mListContent;
    private ListCollection mRankingCollection;

    private UILabel mLblTitle;

    private RankFamilyListValue[] mListRankFamily;
    private BattleProsperityListValue[] mListBattleProsperity;
    private RankUserPowerValue[] mListRankUserPower;

    private int mFightingForce;
    private int mRnkingFamily;
    private int mRankingProsperity;
  
    private OptionItemValue mOptionItemValue;
    /// <summary>
    /// One flag per main list, indexed 0 family, 1 prosperity, 2 power, which differs from the tab
    /// type numbering.
    /// </summary>
    private bool[] isAnimate;
    protected override void InitView()
    {
		HideTab();
        title = XmlModel.GetLanguage("ranking_title");
		isAnimate = new bool[3];
		for (int i = 0; i < 3; i++) {
			isAnimate[i] = false;
		}
		// Observers are added before the requests below, so no reply arrives unheard.
		mModel = ModelManager.GetModel<RankingModel>();
		mModel.AddObserver ("Open_prosperity_ranking", UpdateProsperityData);
        mModel.AddObserver("Open_family_ranking", UpdateFamilyData);
        mModel.AddObserver("Open_user_power", UpdateData);
        mOptionListContent = UnityHelper.GetObject(transform, "Panel/ScrollView/ListContent").GetComponent<UIListContent>();
        mOptionListContent.ItemRenderer = AssetManager.LoadAtModule("RankingOptionItemRender", "Ranking");
        mOptionListContent.eventHandler = OnClickItem;
        mListContent = UnityHelper.GetObject(transform, "Panel/RankingScrollView/ListContent").GetComponent<UIListContent>();
		mModel.RangingFamily ();
		mModel.RankingProsperity ();
		mModel.RankingUserPower ();
    }

    protected override void OnDestroy()
    {
		// mModel stays null if InitView never ran, and then there is nothing to remove.
		if (mModel != null) {
			mModel.RemoveObserver("Open_prosperity_ranking", UpdateProsperityData);
			mModel.RemoveObserver ("Open_family_ranking", UpdateFamilyData);
			mModel.RemoveObserver ("Open_user_power", UpdateData);
		}
        base.OnDestroy();
    }

	//刷新数据
	private void UpdateData(object data) {
		UpdateFightingForceData(data);
		UpdateUIListContentUserPowerData();
	}

    /// <summary>
    /// Rebuilds all three tabs from the stored ranks each time any reply arrives. A rank not yet
    /// received stays 0, and the highlight goes back to tab 0, the power tab.
    /// </summary>
    private void SetOptionList(object data = null)
    {
        mRankingOptionCollection = new ListCollection();
        for (int i = 0; i < 3; i++ ) {
			OptionItemValue optionItemValue = new OptionItemValue();
			optionItemValue.type = i;
			if (i == 0) {
				optionItemValue.ranking = mFightingForce;
			}
			if (i == 1) {
				optionItemValue.ranking = mRankingProsperity;
			}
			if (i == 2) {
				optionItemValue.ranking = mRnkingFamily;
			}
			
			if (i == 0) {
				optionItemValue.isLight = true;
				mOptionItemValue = optionItemValue;
			}        
			mRankingOptionCollection.Add(optionItemValue);
        }

		mOptionListContent.DataProvider = mRankingOptionCollection;
    }

    private void UpdateFamilyData(object data)
    {
        RankFamilyInfoValue value = data as RankFamilyInfoValue;
        mListRankFamily = value.list_vo;
        mRnkingFamily =  value.myRank;
		SetOptionList();
    }

    private void UpdateProsperityData(object data)
    {
		RankProsperityInfoValue value = data as RankProsperityInfoValue;
		mListBattleProsperity = value.list_vo;
		mRankingProsperity = value.myRank;
		SetOptionList();
    }

    private void UpdateFightingForceData(object data)
    {
		RankUserPowerListValue value = data as RankUserPowerListValue;
		mListRankUserPower = value.list_vo;
		mFightingForce = value.myRank;
		SetOptionList();
    }

	//家族排行
    private void UpdateUIListContentFamilyData()
    {
        mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingFamilyItemRender", "Ranking");
		mRankingCollection = new ListCollection();
		// With no family data the renderer still changes and the list is emptied.
		if (mListRankFamily == null) {
			mListContent.DataProvider = mRankingCollection;
			return;
		}
		// Rank comes from list position, so the server's order decides it: the third element gets
		// mRanking 3.
		for (int i = 0; i < mListRankFamily.Length; i++) {
			mListRankFamily[i].mRanking = i + 1;
			mRankingCollection.Add(mListRankFamily[i]);
		}
		mListContent.DataProvider = mRankingCollection;
		Animate (0);


		
    }

	//士兵阵营排行
    private void UpdateUIListContentProsperityData()
    {
        mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingProsperityItemRender", "Ranking");
		mRankingCollection = new ListCollection();
		if (mListBattleProsperity == null) {
			mListContent.DataProvider = mRankingCollection;
			return;
		}
		for (int i = 0; i < mListBattleProsperity.Length; i++) {
			mListBattleProsperity[i].mRanking = i + 1;
			mRankingCollection.Add(mListBattleProsperity[i]);
		}
        mListContent.DataProvider = mRankingCollection;
		Animate (1);
    }

	//战力排行
    private void UpdateUIListContentUserPowerData()
    {
		mListContent.ItemRenderer = AssetManager.LoadAtModule("RankingUserPowerItemRender", "Ranking");
		mRankingCollection = new ListCollection();
		if (mListRankUserPower == null) {
			mListContent.DataProvider = mRankingCollection;
			return;
		}
		// Power entries are added unchanged, because their renderer reads rank from each entry's
		// own order field.
		for (int i = 0; i < mListRankUserPower.Length; i++) {
			mRankingCollection.Add(mListRankUserPower[i]);
		}
		mListContent.DataProvider = mRankingCollection;
		Animate (2);
    }

	//动画
	private void Animate(int num) {

		// Only the first showing of each list plays the entry animation, and later switches show
		// it at once.
		if (!isAnimate [num]) {
			mListContent.InvalidAnimateNow(2);
			isAnimate [num] = true;
		}
	}

    private void OnClickItem(string type, object data)
    {
		AudioManager.PlaySound ("switch_interface");
		OptionItemValue optionItemValue = data as OptionItemValue;
		// Clicking the tab that is already lit does nothing beyond the sound.
		if (optionItemValue.type == mOptionItemValue.type) {
			return;
		}
        // Types map to lists as 0 power, 1 prosperity, 2 family, matching how SetOptionList
        // assigns ranks.
        if (optionItemValue.type == 0) {
            UpdateUIListContentUserPowerData();
        }
        if (optionItemValue.type == 1) {
            UpdateUIListContentProsperityData();
        }
        if (optionItemValue.type == 2) {
            UpdateUIListContentFamilyData();
        }
		
		// The old tab is dimmed and the new one lit, and each is pushed through UpdateItem so both
		// rows redraw.
		mOptionItemValue.isLight = false;
		mOptionListContent.DataProvider.UpdateItem(mOptionItemValue);
		mOptionItemValue = optionItemValue;
		optionItemValue.isLight = true;
		mOptionListContent.DataProvider.UpdateItem(optionItemValue);
    }
}
