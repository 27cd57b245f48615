/*
 * Runs the dialog for picking the heroes sent on a big-map expedition, up to the limit given by
 * BigMapHelper.MaxExpeditionHeroCount. The hero list reports each toggle through OnChangeItem, and
 * the Quick, Clear and SetSelectHeroes paths also change mSelectHeroes. Each path flips the shared
 * isSelected flags and refreshes the affected rows through mDataProvider.UpdateItem. Every change
 * ends with UpdateHead, which sorts the selection and fills the head slots, and then
 * UpdateAttribute, which recomputes soldier count, power and hero additions. Confirm hands the
 * selection back through onTrigger with OnTriggerArgs.Select and hides the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBigMapExpeditionSelectHero : UIScriptBehaviour
{
	// Dialog
	private UIBigMapHeroHeadRender[] mHeads;
	private UILabel mSoldierCount;
	private UILabel mSoldierPower;
	
	// Attribute
	private GameObject mAttributeTips;
	private GameObject mAttributePanel;
	private UIListContent mAttributeLayout;
	
	// Bottom
	private UIButton mQuick;
	private UIButton mClear;
	
	// Data
	private int mMaxHeroCount;
	/// <summary>
	/// Every hero the model offers, shared with the scroll list. Row objects are flipped in place
	/// and pushed back through UpdateItem.
	/// </summary>
	private ListCollection mDataProvider;
	/// <summary>
	/// Current picks, kept sorted by UpdateHead. It can be filled by SetSelectHeroes before Start
	/// runs.
	/// </summary>
	private List<BigMapHeroValue> mSelectHeroes;
	private List<UIBigMapHeroAdditionRender> mAdditionRenders;
	private BigMapModel mModel;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<BigMapModel>();
		mDataProvider = mModel.GetAllHeroes();
		mAdditionRenders = new List<UIBigMapHeroAdditionRender>();
		
		Transform canvas = transform.Find("Canvas");
		
		GameObject headsObj = UnityHelper.GetObject(canvas, "Heads");
		mHeads = headsObj.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
		mSoldierCount = UnityHelper.GetLabel(canvas, "SoldierCount");
		mSoldierPower = UnityHelper.GetLabel(canvas, "SoldierPower");
		
		mAttributeTips = UnityHelper.GetObject(canvas, "Attribute/Tips");
		mAttributePanel = UnityHelper.GetObject(canvas, "Attribute/ScrollView");
		mAttributeLayout = UnityHelper.Get<UIListContent>(canvas, "Attribute/ScrollView/Layout");
		mAttributeLayout.ItemRenderer = AssetManager.LoadAtModule("BigMapHeroAdditionRender", "BigMap");
		
		UIListLayoutTiled heros = UnityHelper.Get<UIListLayoutTiled>(canvas, "ScrollView/Layout");
		heros.ItemRenderer = AssetManager.LoadAtModule("BigMapExpeditionHeroRender", "BigMap");
		heros.DataProvider = mDataProvider;
		heros.EventHandler = new TypeEventHandler(OnChangeItem);
		
		mQuick = UnityHelper.GetButton(canvas, "Quick");
		mClear = UnityHelper.GetButton(canvas, "Clear");
		
		UIButton close = UnityHelper.GetButton(canvas, "btnClose");
		UIButton confirm = UnityHelper.GetButton(canvas, "Confirm");
		
		EventDelegate.Add(close.onClick, OnClickClose);
		EventDelegate.Add(mQuick.onClick, OnClickQuick);
		EventDelegate.Add(mClear.onClick, OnClickClear);
		EventDelegate.Add(confirm.onClick, OnClickConfirm);
		
		base.Start();
		
		UnityHelper.SetLabelText(canvas, "Title/Label", "bigmap_title3");
		UnityHelper.SetLabelText(canvas, "Attribute/Tips", "bigmap_tips7");
		UnityHelper.SetLabelText(canvas, "Quick/Label", "bigmap_kuaisu");
		UnityHelper.SetLabelText(canvas, "Clear/Label", "bigmap_qingchu");
		UnityHelper.SetLabelText(canvas, "Confirm/Label", "com_confirm");
		
		mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;
		// SetSelectHeroes may already have stored a list before Start. This keeps that list and
		// only creates an empty one when nothing was handed in.
		if (mSelectHeroes == null)
		{
			mSelectHeroes = new List<BigMapHeroValue>();
		}
		// A pre-set selection is drawn here. With none, the empty state is left as the prefab
		// shows it.
		if (mSelectHeroes.Count > 0)
		{
			UpdateHead();
			UpdateAttribute();
		}
		
		mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;
		// The five head slots are fixed. Slots at or past the limit show a lock that explains
		// itself on click, and the rest show an add marker. With a limit of 3, heads 0–2 show Add
		// and heads 3–4 show Lock.
		for (int i = 0; i < 5; ++i)
		{
			GameObject lockSprite = UnityHelper.GetObject(headsObj, "Head (" + i + ")/Lock");
			GameObject addSprite = UnityHelper.GetObject(headsObj, "Head (" + i + ")/Add");
			
			lockSprite.SetActive(i >= mMaxHeroCount);
			addSprite.SetActive(i < mMaxHeroCount);
			
			UIEventListener.Get(lockSprite).onClick = OnClickLocker;
		}
	}
	
	private void OnClickLocker(GameObject go)
	{
		LabelAlert.Show(XmlModel.GetLanguage("bigmap_expedition_lock_tips"), null, 1.5f, 888);
	}
	
	/// <summary>
	/// Called by the hero list with a row whose isSelected already holds its new state.
	/// </summary>
	private void OnChangeItem(string type, object data)
	{
		BigMapHeroValue v = data as BigMapHeroValue;
		if (v.isSelected)
		{
			// When the selection is full, the hero in the last sorted slot is unselected in its
			// row and replaced by the new one. With a limit of 3 and three picks, the new hero
			// takes index 2, and UpdateHead then re-sorts.
			if (mSelectHeroes.Count >= mMaxHeroCount)
			{
				BigMapHeroValue last = mSelectHeroes[mMaxHeroCount - 1];
				last.isSelected = false;
				mDataProvider.UpdateItem(last);
				mSelectHeroes[mMaxHeroCount - 1] = v;
			}
			else
			{
				mSelectHeroes.Add(v);
			}
		}
		else
		{
			// Only the isSelected flag is read. An unselected row is removed whether or not it was
			// in the list.
			mSelectHeroes.Remove(v);
		}
	
		UpdateHead();
		UpdateAttribute();
	}
	
	private void UpdateHead()
	{
		// Sorting first makes the head order follow HeroValueComparer rather than the order of
		// picking. It also fixes which hero counts as "last" when OnChangeItem replaces one.
		mSelectHeroes.Sort(BigMapHelper.HeroValueComparer.Instance);
		for (int i = 0; i < mHeads.Length; ++i)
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
		// Quick is offered only while slots remain, and Clear only once the selection is exactly
		// full.
		mQuick.gameObject.SetActive(mSelectHeroes.Count < mMaxHeroCount);
		mClear.gameObject.SetActive(mSelectHeroes.Count == mMaxHeroCount);
		
		if (mSelectHeroes.Count == 0)
		{
			mAttributeTips.SetActive(true);
			mAttributePanel.gameObject.SetActive(false);
			
			mSoldierCount.text = "+0";
			mSoldierPower.text = "0";
		}
		else
		{
			mAttributeTips.SetActive(false);
			mAttributePanel.gameObject.SetActive(true);
			
			// The third comma-separated field of the language entry is read as soldiers per
			// quality step. A non-numeric value makes int.Parse throw.
			string[] configs = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
			int levelSoldierCount = int.Parse(configs[2]);
			int soldierCount = 0;
			for (int i = 0; i < mSelectHeroes.Count; ++i)
			{
				// Soldier bonus is the sum of quality_id times that factor. With a factor of 100
				// and qualities 3 and 4, this gives 700, shown as "+700", with group separators
				// once it is large.
				soldierCount += mSelectHeroes[i].hero.quality_id * levelSoldierCount;
			}
			
			mSoldierCount.text = "+" + soldierCount.ToString("N0");
			
			List<BigMapHeroAdditionValue> additions = BigMapHelper.CalculateHeroAddition(mSelectHeroes);
			mAttributeLayout.DataProvider = new ListCollection(additions);
			
			int power = 0;
			for (int i = 0; i < mSelectHeroes.Count; ++i)
			{
				power += mSelectHeroes[i].power;
			}
			
			mSoldierPower.text = power.ToString();
		}
	}
	
	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}
	
	private void OnClickQuick()
	{
		AudioManager.PlayButtonSound();
		
		// Quick does nothing when every listed hero is already picked.
		if (mSelectHeroes.Count < mDataProvider.Count)
		{
			// Only the free slots are filled, taking heroes in list order. With a limit of 3 and
			// one pick, the first two eligible heroes are added.
			int count = mMaxHeroCount - mSelectHeroes.Count;
			for (int i = 0; i < mDataProvider.Count; ++i)
			{
				BigMapHeroValue hero = mDataProvider[i] as BigMapHeroValue;
				if (!hero.isSelected)
				{
					// Heroes that the model reports as already out are passed over, and no slot is
					// used for them.
					if (mModel.IsGoOutHero(hero.hero.hero_id))
					{
						continue;
					}
					
					hero.isSelected = true;
					mDataProvider.UpdateItem(hero);
					mSelectHeroes.Add(hero);
					count--;
					if (count == 0) break;
				}
			}
			
			UpdateHead();
			UpdateAttribute();
		}
	}
	
	private void OnClickClear()
	{
		AudioManager.PlayButtonSound();
		
		for (int i = 0; i < mSelectHeroes.Count; ++i)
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
		// The live list itself is passed on, not a copy.
		onTrigger(OnTriggerArgs.Select, mSelectHeroes);
		OnClickClose();
	}
	
	public void SetSelectHeroes(List<BigMapHeroValue> list)
	{
		//如果在页面显示状态中，需要实时刷新
		if (mIsStart)
		{
			//反选当前选中的
			for (int i = 0; i < mSelectHeroes.Count; ++i)
			{
				//选中列表中不包含当前选中，则反选
				if (list.IndexOf(mSelectHeroes[i]) == -1)
				{
					mSelectHeroes[i].isSelected = false;
					mDataProvider.UpdateItem(mSelectHeroes[i]);
				}
			}
			
			//选最新的
			for (int i = 0; i < list.Count; ++i)
			{
				//当前选中列表中没有包含新选中，则选中
				if (mSelectHeroes.IndexOf(list[i]) == -1)
				{
					list[i].isSelected = true;
					mDataProvider.UpdateItem(list[i]);
				}
			}
			
			// Copying keeps later edits to this dialog's selection out of the caller's list.
			mSelectHeroes = new List<BigMapHeroValue>(list);
						
			UpdateHead();
			UpdateAttribute();
		}
		else
		{
			// Before Start, only a non-empty list is stored, and row flags are left as they are. A
			// null or empty list keeps any earlier selection.
			if (list != null && list.Count > 0)
			{
				mSelectHeroes = new List<BigMapHeroValue>(list);
			}
		}
	}
}
