/*
 * Lets the player choose heroes for a wall expedition from a screened hero list, shows the chosen
 * heroes as head icons, adds up a soldier bonus, lists the combined hero additions, and hands the
 * choice back through onTrigger("Select") on confirm. The selection lives in two places that must
 * agree: the isSelected flag on each BigMapHeroValue in mDataProvider, and the ordered
 * mSelectHeroes list. Every change to the selection ends with UpdateHead and then UpdateAttribute.
 * SetSelectHeroes may be called before Start; in that case it only copies the list, and Start
 * passes that stored list back into it once the view is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWallExpeditionSelectHero : UIScriptBehaviour
{
	private UIBigMapHeroHeadRender[] mHeads;
	private UILabel mSoldiderCount;
	private UILabel mAttributeTips;
	private GameObject mAttributePanel;
	private UIListContent mAttributeLayout;
	private UIListLayoutTiled mLayout;
	private UIButton mQuick;
	private UILabel mQuickLabel;
	private UIButton mClear;
	private UILabel mClearLabel;
	private ListCollection mDataProvider;
	private List<BigMapHeroValue> mSelectHeroes;
	private List<UIWallHeroAdditionRender> mAdditionRenders;
	private WallModel mModel;
	private int mMaxHeroCount;

	protected override void Start ()
	{
		mModel = ModelManager.GetModel<WallModel>();
		mModel.GetAllHeroes();

		mAdditionRenders = new List<UIWallHeroAdditionRender>();

        GameObject go = UnityHelper.GetObject(transform, "Canvas/Heads");
        mHeads = go.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
        mSoldiderCount = UnityHelper.GetLabel(transform, "Canvas/SoldierCount");
		mAttributeTips = UnityHelper.GetLabel(transform,"Canvas/Attribute/Tips");
		mAttributePanel = UnityHelper.GetObject(transform,"Canvas/Attribute/ScrollView");
		mAttributeLayout = UnityHelper.Get<UIListContent>(transform,"Canvas/Attribute/ScrollView/Layout");
        mAttributeLayout.ItemRenderer = AssetManager.LoadAtModule("WallHeroAdditionRender","Wall");
        mLayout = UnityHelper.Get<UIListLayoutTiled>(transform,"Canvas/ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("WallExpeditionHeroRender", "Wall");
        mLayout.EventHandler = OnChangeItem;

		mQuick = UnityHelper.GetButton(transform,"Canvas/Quick");
		mQuickLabel = UnityHelper.GetLabel(transform,"Canvas/Quick/Label");
		mClear = UnityHelper.GetButton(transform,"Canvas/Clear");
		mClearLabel = UnityHelper.GetLabel(transform,"Canvas/Clear/Label");
		UIButton btnConfirm = UnityHelper.GetButton(transform,"Canvas/Confirm");
		UILabel labelConfirm = UnityHelper.GetLabel(transform,"Canvas/Confirm/Label");

		mQuickLabel.text = XmlModel.GetLanguage("wall_fastselecthero");
		mClearLabel.text = XmlModel.GetLanguage("wall_fastclearhero");
		mAttributeTips.text = XmlModel.GetLanguage("wall_seleteherotip").Replace("\\n","\n");
		labelConfirm.text = XmlModel.GetLanguage("com_confirm");

		EventDelegate.Add(mQuick.onClick,OnClickQuick);
		EventDelegate.Add(mClear.onClick,OnClickClear);
		EventDelegate.Add(btnConfirm.onClick,OnClickConfirm);
		base.Start();

		mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;
		// Five head slots are hard-coded; slots past mMaxHeroCount show the Lock object and answer
		// clicks with a tip. For example, with a maximum of 3, Head4 and Head5 are locked and
		// Head1 to Head3 show Add.
		for (int i = 1; i <= 5; i++)
		{
			GameObject locker = UnityHelper.GetObject(go,"Head" + i + "/Lock");
			GameObject add = UnityHelper.GetObject(go,"Head" + i + "/Add");
			locker.SetActive(i > mMaxHeroCount);
			add.SetActive(i <= mMaxHeroCount);
			UIEventListener.Get(locker).onClick = OnClickLocker;
		}

		if (mSelectHeroes == null)
		{
			mSelectHeroes = new List<BigMapHeroValue>();
		}
		// These two updates run again inside SetSelectHeroes below, which rebuilds the list from
		// the data provider.
		if (mSelectHeroes.Count > 0)
		{
			UpdateHead();
			UpdateAttribute();
		}
		SetSelectHeroes(mSelectHeroes);
	}

	/// <summary>
	/// The item renderer has already flipped isSelected before this runs. When every slot is full,
	/// the hero in the last slot is evicted: with a maximum of 3 and three heroes chosen, index 2
	/// is deselected, redrawn in the list and replaced by the new hero.
	/// </summary>
	private void OnChangeItem(string type, object data)
	{
		BigMapHeroValue hero = data as BigMapHeroValue;
		if (hero.isSelected)
		{
			if(mSelectHeroes.Count >= mMaxHeroCount)
			{
				BigMapHeroValue old = mSelectHeroes[mMaxHeroCount - 1];
				old.isSelected = false;
				mDataProvider.UpdateItem(old);
				mSelectHeroes[mMaxHeroCount - 1] = hero;
			}
			else
			{
				mSelectHeroes.Add(hero);
			}
		}
		else
		{
			mSelectHeroes.Remove(hero);
		}
		UpdateHead();
		UpdateAttribute();
	}

	private void OnClickLocker(GameObject go)
	{
		LabelAlert.Show(XmlModel.GetLanguage("bigmap_expedition_lock_tips"),null,1.5f,888);
	}

	private void UpdateHead()
	{
		// Sorting decides which hero ends up at index mMaxHeroCount - 1, and so which one
		// OnChangeItem evicts next.
		mSelectHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		for (int i = 0; i < mHeads.Length; i++)
		{
            if (i < mSelectHeroes.Count)
            {
                mHeads[i].gameObject.SetActive(true);
                mHeads[i].Data = mSelectHeroes[i].hero;
            }
            else
            {
                mHeads[i].gameObject.SetActive(false);
            }
		}
	}

	private void UpdateAttribute()
	{
		// Quick and Clear are mutually exclusive, so Quick is only reachable while nothing is
		// selected.
		mQuick.gameObject.SetActive(mSelectHeroes.Count == 0);
		mClear.gameObject.SetActive(mSelectHeroes.Count > 0);
		if (mSelectHeroes.Count == 0)
		{
			mAttributeTips.gameObject.SetActive(true);
			mAttributePanel.gameObject.SetActive(false);
			mSoldiderCount.text = "+0";
		}
		else
		{
			mAttributeTips.gameObject.SetActive(false);
			mAttributePanel.gameObject.SetActive(true);

			// The third comma-separated entry of the config is the rate per quality point. The
			// bonus is the sum of quality_id times rate; with a rate of 100 and qualities 2 and 3
			// it shows "+500". "N0" adds group separators.
			string[] values = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
			int rate = int.Parse(values[2]);
			int sum = 0;
			for (int i = 0; i < mSelectHeroes.Count; i++)
			{
				sum += mSelectHeroes[i].hero.quality_id * rate;
			}
			mSoldiderCount.text = "+" + sum.ToString("N0");

			List<BigMapHeroAdditionValue> additions = BigMapHelper.CalculateHeroAddition(mSelectHeroes);
			mAttributeLayout.DataProvider = new ListCollection(additions);
		}
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	private void OnClickQuick()
	{
		if(mSelectHeroes.Count < mDataProvider.Count)
		{
			// count holds the free slots; heroes are taken in data-provider order, defending
			// heroes are skipped, and the loop stops when the slots are filled.
			int count = mMaxHeroCount - mSelectHeroes.Count;
			for (int i = 0; i < mDataProvider.Count; i++)
			{
				BigMapHeroValue hero = mDataProvider[i] as BigMapHeroValue;
                if (mModel.IsDefendHero(hero.hero.hero_id))
                {
                    continue;
                }
				if (hero.isSelected == false)
				{
					hero.isSelected = true;
					mDataProvider.UpdateItem(hero);
					mSelectHeroes.Add(hero);
					count--;
					if (count == 0)
					{
						break;
					}
				}
			}

			UpdateHead();
			UpdateAttribute();
		}
	}

	public void OnClickClear()
	{
		AudioManager.PlayButtonSound();
		// Each hero is deselected and redrawn before the list is cleared, so that the list rows
		// and mSelectHeroes stay in step.
		for (int i = 0; i < mSelectHeroes.Count; i++)
		{
			mSelectHeroes[i].isSelected = false;
			mDataProvider.UpdateItem(mSelectHeroes[i]);
		}
		mSelectHeroes.Clear();
		UpdateHead();
		UpdateAttribute();
	}

	private void OnClickConfirm()
	{
        AudioManager.PlayButtonSound();
		// The live mSelectHeroes list is passed, not a copy.
		onTrigger("Select",mSelectHeroes);
		OnClickClose();
	}

	private void ResetHerosData()
	{
		// This builds fresh hero values for the model's current group, so any isSelected flags
		// from before have to be set again below.
		mDataProvider = mModel.ScreeningHeroes(mModel.mCurrentGroupId);
		mLayout.DataProvider = mDataProvider;
	}

	/// <summary>
	/// Heroes are matched by hero.id, and mSelectHeroes ends up holding the provider's own objects
	/// rather than the caller's. A null or empty list clears every flag.
	/// </summary>
	public void SetSelectHeroes(List<BigMapHeroValue> list)
	{
		if(mIsStart)
		{
			ResetHerosData();
			List<BigMapHeroValue> selected = new List<BigMapHeroValue>();
			if(list == null || list.Count == 0)
			{
				for (int i = 0; i < mDataProvider.Count; i++)
				{
					BigMapHeroValue hero = mDataProvider[i] as BigMapHeroValue;
					hero.isSelected = false;
					mDataProvider.UpdateItem(hero);
				}
			}else
			{
				for (int i = 0; i < mDataProvider.Count; i++)
				{
					BigMapHeroValue hero = mDataProvider[i] as BigMapHeroValue;
					foreach(BigMapHeroValue item in list)
					{
						if(item.hero.id == hero.hero.id)
						{
							hero.isSelected = true;
							mDataProvider.UpdateItem(hero);
							selected.Add(hero);
							break;
						}
					}
				}
			}
			mSelectHeroes = selected;

			UpdateHead();
			UpdateAttribute();
		}else
		{
			// The list is copied so that the caller's list is not changed when the selection
			// changes later.
			mSelectHeroes = list != null ? new List<BigMapHeroValue>(list) : new List<BigMapHeroValue>();
		}
	}
}
