/*
 * Shows a preview popup for one hero army skill. Show creates one shared instance on first use,
 * then stores the skill data and requests a refresh. Start builds five renderer rows under the
 * grid, and CommitData fills those rows and the header. Every row gets the same data and differs
 * only by its 1-based Index.
 */
using UnityEngine;

public class GeneralsHeroArmySkillPreviewPopup : Popup {
	
	private static GeneralsHeroArmySkillPreviewPopup mInstance;

	// 战法效果预览界面
	// 各级战法技能
	private UIGrid mGrid;
	// 战法技能ICON
	private UISprite mSprIcon;
	// 材料提示
	private UILabel mLblTips;
	// 品质不同提示
	private UILabel mQualityTips;
	private UILabel mLblName;

	private GameObject mPrefab;

	private GeneralsHeroArmySkillStarValueItemValue mData;

	// 战法数据
	private UIGeneralsHeroArmySkillQualityValueItemRenderer[] mItems;

	protected override void Start()
	{
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		mSprIcon = UnityHelper.GetSprite(transform, "Icon");
		mLblTips = UnityHelper.GetLabel(transform, "Tips");
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mQualityTips = UnityHelper.GetLabel(transform, "QualityTips");

		
		EventDelegate.Add(UnityHelper.GetButton(this.transform,"Background/Close").onClick,CloseNoParam);
		// A click on the popup's own object also closes it, in addition to the Background/Close
		// button.
		UIEventListener.Get(gameObject).onClick = Close;
		mPrefab = AssetManager.LoadAtModule ("GeneralsHeroArmySkillQualityValueItemRenderer", "Generals");
		// Exactly five rows are built because CommitData indexes mItems 0 to 4 without a length
		// check.
		for (int i = 0; i < 5; ++i)
		{
			var go = (GameObject)Instantiate(mPrefab);
			go.transform.parent = mGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		mGrid.repositionNow = true;

		mItems = mGrid.GetComponentsInChildren<UIGeneralsHeroArmySkillQualityValueItemRenderer>();
		// Unity runs Start after Show has already assigned mData, so this call renders the first
		// data set.
		CommitData();
		base.Start();
	}

	void Close(GameObject go)
	{
		PopupManager.RemovePopup(gameObject,true);
	}
	void CloseNoParam()
	{
		PopupManager.RemovePopup(gameObject,true);
	}
	
	protected override void CommitData ()
	{
		if (mData != null)
		{
			for (var i = 0; i < 5; ++i)
			{
				mItems[i].Index = i + 1;
				mItems[i].Data = mData;
			}
			
			XmlHero hdata = XmlModel.Get<XmlHero>(mData.hero.hero_id);
			XmlHeroAdditionDesc hafData = XmlModel.Get<XmlHeroAdditionDesc>(mData.effect_type);
			mSprIcon.spriteName = hafData.technology_id;
			// The percentage is the parsed base value times the star multiplier, divided by ten.
			// For example, "12" with a multiplier of 5 gives 12 * 5 / 10 = 6, shown as name+6%. A
			// non-numeric entry makes float.Parse throw.
			mLblName.text = hdata.Army_skillclients[mData.index] + "+" + float.Parse(hdata.Armyskill_values[mData.index]) * hdata.Armyskill_star_values(mData.hero.new_star) / 10f + "%";
			mLblTips.text = XmlModel.GetLanguage("generals_kaifangtip");
			mQualityTips.text = XmlModel.GetLanguage("generals_pinzhitips");
		}
	}

	public static void Show(GeneralsHeroArmySkillStarValueItemValue data,Transform parent)
	{
		if (mInstance == null)
		{
			var res = AssetManager.LoadAtModule("GeneralsHeroArmySkillPreviewPopup", "Generals");
			var go = (GameObject)Instantiate(res);
			
			PopupManager.AddPopup(go, true, false, parent);
			
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			// Later calls reuse this instance and only replace mData.
			mInstance = go.GetComponent<GeneralsHeroArmySkillPreviewPopup>();
		}
		mInstance.mData = data;

		mInstance.InvalidNow();
	}
}
