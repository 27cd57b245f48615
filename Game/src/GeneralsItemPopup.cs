/*
 * Shows the equipment slot for the selected hero. The worn item, held at index 0 of mHaveValue,
 * appears in a detail view with a strengthen button, and the unworn candidates from mItemData
 * appear in a scrolling list. Clicking a candidate opens GeneralsItemShowPopup to compare and
 * equip it, and the models answer through observer callbacks that move the item between mHaveValue
 * and the list and mirror the change into GlobalModel's Items and HeroValue. Strengthening locks
 * the window; StrengSueecss and StringSuccess then add the gained levels and reprice the button
 * through SetStringthenCost. Any equip, unequip or strengthen sets isChangeItem, so Close notifies
 * eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;


public class GeneralsItemPopup : Popup
{
	/// <summary>
	/// Unworn candidate items; Show fills this, CommitData copies it into mListData, and the two
	/// are then edited together as items are worn or taken off.
	/// </summary>
	public List<ItemValue> mItemData;
	/// <summary>
	/// Worn item list; only index 0 is ever read, and TakeOnSucess clears it before adding the one
	/// newly worn item.
	/// </summary>
	public List<ItemValue> mHaveValue;
	/// <summary>
	/// Called with null from Close, and only when isChangeItem is set.
	/// </summary>
	public EventHandler eventHandler;

	private GeneralsModel mModel;
	private GlobalModel  mGlobalModel;
	private SmithyModel mSmithyModel;

	private LoginModel mLoginModel;


	
	private UIButton mBtnBack;
	private UIButton mBtnClose;	
	private UIPanel  mScrollView;
	private UIListLayout mListContent;
	private ListCollection mListData;
	private UIItemItemRenderer mItem;
	private ItemDescView mItemDesc;
	private ItemValue mCurValue;
	private UILabel mLblTitle;
	private UILabel mLblNull;
	private UISprite mSpBorder;
	/// <summary>
	/// Set by any equip, unequip or strengthen success; Close clears it after the handler runs.
	/// </summary>
	private bool isChangeItem;

	private UIButton mBtnStrone;
	private UILabel mLblBtnStringthenInfo; //道具强化与强化石
	private UISprite mSprStringthenIcon; //强化的金币图标
	private UILabel mLblStringthenNum;//需要强化的金币数值额度
	private UILabel mLblStringthenMax;// 满强化

	private UIPanel mLockWindow;
	private UIAnimation mSprEffect;

	private GameObject  mLabelPrefab; 
	private UIPanel mTextPanel;
	/// <summary>
	/// Blocks a second strengthen request while one is pending; cleared on an error reply, at the
	/// end of StringSuccess, or by the login model's EnterSucceed event.
	/// </summary>
	private bool mIsTouch;

	/// <summary>
	/// Latest strengthen reply; StringSuccess collapses its is_crit array to a single summed entry.
	/// </summary>
	private ResultStrengthenListValue mStringthenSuccessValue;
		
	protected override void Start ()
	{
		// A click anywhere on the popup's own object closes it, as do the two buttons below.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go){
			Close();
        };

		// OnDestroy removes every observer added here, so these callbacks stop once the popup is
		// destroyed.
		mModel =  ModelManager.GetModel<GeneralsModel>();
		mModel.AddObserver("TakeDownItem",TakeDownSucess);
		mModel.AddObserver("requestUpdateItemData",TakeOnSucess);

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mSmithyModel = ModelManager.GetModel<SmithyModel>();
		mSmithyModel.AddObserver("strengSueecss", StrengSueecss);

		mLoginModel = ModelManager.GetModel<LoginModel>();		
		mLoginModel.AddObserver("EnterSucceed", SetIsTouch);

		mBtnBack = UnityHelper.GetButton(transform,"Back");
		mBtnClose = UnityHelper.GetButton(transform,"close");
		EventDelegate.Add(mBtnBack.onClick,new EventDelegate.Callback(Close));
		EventDelegate.Add(mBtnClose.onClick,new EventDelegate.Callback(Close));
		mLblTitle = UnityHelper.GetLabel(transform,"nameBg/Label");
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_chuangdai");
		mLblNull = UnityHelper.GetLabel(transform,"bg/Label");
		mLblNull.text = XmlModel.GetLanguage("generalsHeroPopu_wuzhuangbei");
		mScrollView = UnityHelper.Get<UIPanel>(transform,"ScrollView");
		mListContent = UnityHelper.Get<UIListLayout>(mScrollView,"Layout");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender","Controls");
		mListContent.EventHandler = OnClickItem;
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform,"ItemDescView/Item");
		mSpBorder = UnityHelper.GetSprite(mItem, "Border");
		mItemDesc = UnityHelper.GetObject(transform,"ItemDescView").GetComponent<ItemDescView>();
		mItemDesc.eventHandler = UseItem;

		// Created empty here and filled only in CommitData.
		mListData = new ListCollection();

		//装备强化
		mBtnStrone = UnityHelper.GetButton(transform, "ItemDescView/btnForce");
		EventDelegate.Add(mBtnStrone.onClick, ClickStroneItem);
		mLblBtnStringthenInfo = UnityHelper.GetLabel(mBtnStrone, "Label");
		mLblBtnStringthenInfo.text = XmlModel.GetLanguage("smithy_strengthen5");
		mSprStringthenIcon = UnityHelper.GetSprite(mBtnStrone, "Sprite");
		mLblStringthenNum = UnityHelper.GetLabel(mBtnStrone, "LabelNum");
		mLblStringthenMax = UnityHelper.GetLabel(mBtnStrone, "LabelMax");
		mLblStringthenMax.text = XmlModel.GetLanguage("smithy_max");
		// The max label appears only when SetStringthenCost finds no levels left to add.
		mLblStringthenMax.gameObject.SetActive(false);


		// The lock panel stays hidden except while a strengthen reply is being handled.
		mLockWindow = UnityHelper.GetObject(transform, "PanelLock").GetComponent<UIPanel>();
		mLockWindow.gameObject.SetActive(false);

		mSprEffect = UnityHelper.GetObject(transform, "ItemDescView/Effect").GetComponent<UIAnimation>();
		mSprEffect.gameObject.SetActive(false);

		mLabelPrefab = AssetManager.LoadAtModule ("BattleLabel","Battle");
		mTextPanel = UnityHelper.GetObject(transform,"TextPanel").GetComponent<UIPanel>();

		base.Start ();
	}

	void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("TakeDownItem",TakeDownSucess);
			mModel.RemoveObserver("requestUpdateItemData",TakeOnSucess);
		}

		if(mSmithyModel!=null)
		{
			mSmithyModel.RemoveObserver("strengSueecss", StrengSueecss);
		}

		if(mLoginModel!=null)
		{
			mLoginModel.RemoveObserver("EnterSucceed", SetIsTouch);
		}
	}

	protected override void CommitData ()
	{
		// Appends rather than replaces, so each candidate becomes one row of the list.
		for(int i = 0;i < mItemData.Count; i++)
		{
            mListData.Add(mItemData[i]);
		}
		
		mListContent.DataProvider = mListData;
		
		//显示穿在身上的装备
		if(mHaveValue.Count != 0)
		{
			mItem.Data = mHaveValue[0];
			mSpBorder.gameObject.SetActive(true);
			// The worn item is shown unselected even if it was highlighted in a list before.
			mHaveValue[0].isSelect = false;
			mItemDesc.SetData(mHaveValue[0],4);
			mItemDesc.gameObject.SetActive(true);
			mBtnStrone.gameObject.SetActive(true);//强化按钮显示

			// An item below the player's level can still be strengthened, so upgrade flags go on
			// the item icon and the button; for example, intensifyLv 20 with user level 25 shows
			// them.
			if (mHaveValue[0].intensifyLv < mGlobalModel.User.level)
			{
				CityController.AddFlag(mItem.transform, 41, -39, "upFlag", 0, false);
				CityController.AddFlag (mBtnStrone.transform,77,30,"flag",0,false);
			}
            
			SetStringthenCost();//设置强化价钱
			
		}
		else
		{
			mItem.Data = null;
			mSpBorder.gameObject.SetActive(false);
			mItemDesc.SetData(null,0);
			mItemDesc.gameObject.SetActive(false);
			mBtnStrone.gameObject.SetActive(false);
		}
		
		// The empty-list message appears only when there are no candidates.
		mLblNull.gameObject.SetActive(mListData.Count <= 0);
		
	}

	void UseItem(string type, object data)
	{
		// This only sends the request; TakeDownSucess applies the result when the model posts
		// TakeDownItem.
		if(type == "TurnDownItem")
			mModel.RequestTakeDown(mHaveValue[0].tid);
	}
	
	/// <summary>
	/// Handles the TakeDownItem notification: the worn item goes back to the candidate list and is
	/// unlinked from the hero in GlobalModel.
	/// </summary>
	void TakeDownSucess(object data)
	{
		//取消装备部分穿戴显示
		CityController.RemoveFlag(mItem.transform,false);
		CityController.RemoveFlag (mBtnStrone.transform,false);
		
		mItem.Data = null;
		mSpBorder.gameObject.SetActive(false);
		mItemDesc.gameObject.SetActive(false);
		mItemDesc.SetData(null,0);
		mBtnStrone.gameObject.SetActive(false);//强化按钮消失
		
		// The item returns to both lists so the data and the shown rows stay in step.
		if(mHaveValue.Count > 0)
		{
			mItemData.Add(mHaveValue[0]);
            mListData.Add(mHaveValue[0]);
		}

		// Marks the shared item record, found by tid, as worn by no hero (hero_id 0).
		for( int i = 0; i < mGlobalModel.Items.Count; i++)
		{
			if(mGlobalModel.Items[i].tid == mHaveValue[0].tid)
			{
				mGlobalModel.Items[i].hero_id = 0;
			    break;
			}
			
		}

		for( int i = 0; i< mGlobalModel.HeroValue.Count; i++)
		{
			// The hero is selectHero, or the first hero in mHeroCollection when none is selected;
			// TakeOnSucess makes the same choice.
			if(mGlobalModel.HeroValue[i].hero_id == (mGlobalModel.selectHero != null ? mGlobalModel.selectHero.hero.hero_id : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id ) )
			{
	            for(int j=0; j<mGlobalModel.HeroValue[i].hasPut.Count; j++)
	            {
					// Entries in hasPut are matched by item_id, and only the first match is
					// removed.
					if(mGlobalModel.HeroValue[i].hasPut[j].item_id == mHaveValue[0].item_id)
					{
						mGlobalModel.HeroValue[i].hasPut.Remove(mGlobalModel.HeroValue[i].hasPut[j]);
					    break;
					}
	            }
			}
		}

		// Removed last, because every step above reads mHaveValue[0].
		mHaveValue.Remove(mHaveValue[0]);
		AudioManager.PlaySound("item_unload");
		isChangeItem = true;
	}
	
	/// <summary>
	/// Handles requestUpdateItemData: data is an int array whose first entry is the tid of the item
	/// just worn.
	/// </summary>
	void TakeOnSucess(object data)
	{
		int[]tid = data as int[];
		// Only one item is worn at a time, so the old entry is dropped before the match is added.
		mHaveValue.Clear();
		
		mItemDesc.gameObject.SetActive(true);
		for(int i = 0; i < mItemData.Count; i++)
		{
			if(mItemData[i].tid == tid[0])
			{								
				mItem.Data = mItemData[i];
				mSpBorder.gameObject.SetActive(true);
				mItemData[i].isSelect = false;
				// The item is tagged with the current hero's id so the two GlobalModel loops below
				// find the right records.
				mItemData[i].hero_id = mGlobalModel.selectHero != null ? mGlobalModel.selectHero.hero.hero_id : (mGlobalModel.mHeroCollection[0] as GeneralsItemValue).hero.hero_id;
				mItemDesc.SetData(mItemData[i],4);
				mBtnStrone.gameObject.SetActive(true);//穿上装备后显示强化按钮
				mHaveValue.Add(mItemData[i]);
				if (mHaveValue[0].intensifyLv < mGlobalModel.User.level)
				{
					CityController.AddFlag(mItem.transform, 41, -39, "upFlag", 0, false);
					CityController.AddFlag (mBtnStrone.transform,77,30,"flag",0,false);
				}

                SetStringthenCost();//设置强化需要的银币钱数

				//点击装备
				for( int j = 0; j < mGlobalModel.Items.Count; j++)
				{
					if(mGlobalModel.Items[j].tid == mItemData[i].tid)
					{
						mGlobalModel.Items[j].hero_id = mItemData[i].hero_id;
					    break;
					}
				}
				
				for( int j = 0; j< mGlobalModel.HeroValue.Count; j++)
				{
					if(mGlobalModel.HeroValue[j].hero_id == mItemData[i].hero_id)
					{
						mGlobalModel.HeroValue[j].hasPut.Add(mItemData[i]);
					    break;
					}
				}
				
				// The worn item leaves both the shown list and mItemData.
				mListData.Remove(mItemData[i]);
				mItemData.Remove(mItemData[i]);
			}
		}
		
		mLblNull.gameObject.SetActive(mListData.Count <= 0);		 
		
		isChangeItem = true;
		AudioManager.PlaySound("item_load");

		// When a compose flag is pending and SmithyComposeController no longer reports a compose
		// tip, the flag on the Smithy building is removed and isCompose is reset; if the building
		// isn't found, both stay as they are.
		if (mGlobalModel.isCompose)
		{
			UIHomeBuild build = HomeController.GetBuildByName("Smithy");
			if (SmithyComposeController.CheckComposeTip() == false && build != null)
			{
				mGlobalModel.isCompose = false;
				CityController.RemoveFlag(build.transform, false);
			}
		}

	}
	
	/// <summary>
	/// Selects the clicked candidate, then opens the comparison popup with the worn list on one
	/// side and this item on the other.
	/// </summary>
	void OnClickItem(string type,object data)
	{
		ItemValue value = data as ItemValue;
		UpdateSelected(value);
		GeneralsItemShowPopup.Show( mHaveValue, value );
	}
	
	/// <summary>
	/// Keeps at most one candidate marked isSelect, and clicking the same item again changes
	/// nothing. UpdateItem refreshes each changed row, and selecting also clears the item's isNew
	/// mark.
	/// </summary>
	public void UpdateSelected(ItemValue value)
	{
		if(mCurValue != value)
		{
			if(mCurValue != null)
			{
				mCurValue.isSelect = false;
				mListData.UpdateItem(mCurValue);
			}
			mCurValue = value;
			mCurValue.isSelect = true;
			mCurValue.isNew = false;
			mListData.UpdateItem(mCurValue);
		}
	}

	/// <summary>
	/// Loads and opens the popup, then hands it the lists and the handler; Unity runs Start after
	/// Instantiate returns, so these fields are in place when Start runs.
	/// </summary>
	public static void Show(List<ItemValue> curData,List<ItemValue> value, EventHandler handler, int palce)
	{
		GameObject prefab = AssetManager.LoadAtModule("GeneralsItemPopup","Generals");
        GameObject go = Instantiate<GameObject>(prefab);
		GeneralsItemPopup item = go.GetComponent<GeneralsItemPopup>();
		PopupManager.AddPopup(go,true,true);
		item.mItemData = value;
		item.mHaveValue = curData;
		item.eventHandler = handler;
		item.InvalidNow();
	}
	
	void Close()
	{
		// The caller is told only if something changed while the popup was open.
		if(eventHandler != null && isChangeItem)
		{
			eventHandler(null);
		}
		isChangeItem = false;
		if(mCurValue != null)
			mCurValue.isSelect = false;
		PopupManager.RemovePopup(gameObject, true);
	}

	void ClickStroneItem()
	{
		// Ignores the click while an earlier strengthen request is still pending.
		if(mIsTouch)
			return;
		mIsTouch = true;

		AudioManager.PlayButtonSound();
		// The result arrives through the strengSueecss observer and is handled by StrengSueecss.
		mSmithyModel.RequestStrengthenTenTimesEquip(mHaveValue[0].tid);
	}

	void SetIsTouch(object obj = null)
	{
		mIsTouch = false;
	}
	
	/// <summary>
	/// Handles the strengthen reply: a string is an error code, and anything else is treated as a
	/// ResultStrengthenListValue.
	/// </summary>
	void StrengSueecss(object data)
	{
        // The lock panel covers the popup until this reply has been fully applied.
        mLockWindow.gameObject.SetActive(true);
	    
		// A string reply is an error code: one code leads to the shop prompt, the others show
		// their text, and then the lock and the click guard are released.
		if(data is string)
		{
			//银币不足
			if(((string)data).Equals("100_12_2"))
			{
				IsGoToShop();
			}
			else
			{
				LabelAlert.Show(ActionResult.PrintMsg((string)data));
			}
            mIsTouch = false;  
			mLockWindow.gameObject.SetActive(false);
			return;
		}

        isChangeItem = true;
		AudioManager.PlaySound("item_up");		
		mSprEffect.gameObject.SetActive(true);
		// Plays the effect at 15 frames per second and hides it again when the animation finishes.
		mSprEffect.framerate = 15;
		mSprEffect.isPlay = true;
		mSprEffect.onFinished = delegate()
		{
			mSprEffect.gameObject.SetActive(false);
		};
		mStringthenSuccessValue = data as ResultStrengthenListValue;
		
		// The flags follow the level in the reply: they stay while the item is below the player's
		// level and are removed once it reaches that level.
		if (mStringthenSuccessValue.listVO[0].intensifyLv < mGlobalModel.User.level )
        {			
            CityController.AddFlag(mItem.transform,41,-39,"upFlag",0,false);
            CityController.AddFlag (mBtnStrone.transform, 77, 30, "flag", 0, false);
		}
        else
        {
            CityController.RemoveFlag(mItem.transform, false);
            CityController.RemoveFlag(mBtnStrone.transform, false);
        }
        StringSuccess();		
	}
	
	/// <summary>
	/// Spawns a floating text at a fixed point in TextPanel, tinted with the given color and
	/// tweened by UIBattleLabel.
	/// </summary>
	protected void ShowLabel(string text, Color color)
	{
		GameObject obj = Instantiate<GameObject>(mLabelPrefab);
		obj.transform.parent = mTextPanel.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(250f, 1f, 1f);
		UIBattleLabel label = obj.GetComponent<UIBattleLabel>();
		label.label.color = color;
		label.label.text = text;
		label.StartTween(1.0f, 1.0f);
	}
	
	/// <summary>
	/// Asks whether to open the resource-use popup; choosing OK opens it, and any other choice does
	/// nothing.
	/// </summary>
	void IsGoToShop(object data = null)
	{
		Alert.Show(XmlModel.GetLanguage("not_enough_silver"), 
		           XmlModel.GetLanguage("com_tips"), 
		           (int)Operation.Cancel,
		               null, delegate( int select) 
		        {
			               if ((int)Operation.OK == select)
		                   {
				                BigMapResourceUsePopup.Show(OpenType.Gold, null, 55, 0, 5);
		                   }
	            }, null,null,false);
	}
    
    //强化弹窗的获取成功的数值取成功次数
    void StringSuccess()
    {
        // Sums the level gains listed in is_crit.
        int crit_times = 0;
       
        for (int i = 0; i < mStringthenSuccessValue.is_crit.Length; i++)
        {			 
                crit_times = crit_times + mStringthenSuccessValue.is_crit[i];
        }
         

		// The crit message appears when the total exceeds the entry count: entries {1, 2, 1} give
		// 4, which is more than 3, so the crit text shows with 4; entries {1, 1, 1} give 3, so the
		// plain text shows + 3.
		if(crit_times > mStringthenSuccessValue.is_crit.Length)
		{
			ShowLabel(XmlModel.GetLanguage("smithy_crit_sstrengthen_success")+crit_times, ColorConfig.Green);
		}
		else
		{
			ShowLabel(XmlModel.GetLanguage("smithy_strengthen")+" + "+crit_times, new Color(255, 255, 0));
		}
			
        // The reply is rewritten to hold one entry, the total, which is then added to the worn
        // item's level.
        mStringthenSuccessValue.is_crit = new int[1];
        mStringthenSuccessValue.is_crit[0] = crit_times;
        
        mHaveValue[0].intensifyLv += mStringthenSuccessValue.is_crit[0];
        mItemDesc.SetData(mHaveValue[0], 4);
        mItemDesc.gameObject.SetActive(true);

        // Copies the new level to the matching GlobalModel item, found by tid, so other views see
        // it.
        for (int i = 0; i < mGlobalModel.Items.Count; i++)
        {
            if (mGlobalModel.Items[i].tid == mHaveValue[0].tid)
            {
                mGlobalModel.Items[i].intensifyLv = mHaveValue[0].intensifyLv;
                break;
            }
        }
        
        // Only now is the lock released and a new strengthen click allowed.
        mLockWindow.gameObject.SetActive(false);
         mIsTouch = false;
		 
		// Reprices for the new level, or shows max once the item has reached the player's level.
		SetStringthenCost();
    }
	
	//根据装备当前等级和id来查询强化消耗的金钱  返回:强化消耗的金钱
    public string EquipmentGold(int lv, int id)
	{
		// cost_client is split on underscores into one entry per level, so level lv reads entry
		// lv-1; for example, lv 1 reads the first entry.
		string[] cost = (XmlModel.Get("XmlStrengthenGlod", id) as XmlStrengthenGlod).cost_client.Split('_');
		return cost[lv-1];
	}
	
	 //设置强化价钱
    void SetStringthenCost()
    {
    	// Below the player's level the button shows the price of the next levels; at or above it,
    	// the button is disabled and the max label is shown.
    	if(mHaveValue[0].intensifyLv < mGlobalModel.User.level)
        {
            mBtnStrone.isEnabled = true;
            mLblBtnStringthenInfo.gameObject.SetActive(true);

			// Prices at most ten levels: with user level 30 and intensifyLv 25 it sums the costs
			// at levels 25 to 29 (five entries), and with intensifyLv 5 it stops after ten, at
			// levels 5 to 14.
			int java = mGlobalModel.User.level - mHaveValue[0].intensifyLv >= 10 ? 10 :(mGlobalModel.User.level - mHaveValue[0].intensifyLv);
			int money = 0;
			for(int i=0;i<java;i++)
			{
				money += int.Parse(EquipmentGold(mHaveValue[0].intensifyLv + i, mHaveValue[0].item_id));
			}

			// Totals over 1000 are shown in whole thousands, so 2500 shows as 2K; exactly 1000 is
			// shown in full.
			if(money > 1000)
			{
				mLblStringthenNum.text = (money / 1000).ToString()+"K";
			}
			else
			{
				mLblStringthenNum.text = money.ToString();
			}
			
            mSprStringthenIcon.gameObject.SetActive(true);
			// Places the icon at the label's x position minus half the label's width, keeping the
			// icon's own height.
			mSprStringthenIcon.transform.localPosition = new Vector3(
				mLblStringthenNum.transform.localPosition.x - mLblStringthenNum.localSize.x/2, mSprStringthenIcon.transform.localPosition.y);
            mLblStringthenMax.gameObject.SetActive(false);
        }
        else
        {
            mBtnStrone.isEnabled = false;
            mLblBtnStringthenInfo.gameObject.SetActive(false);
            mLblStringthenNum.text = string.Empty;
            mLblStringthenMax.gameObject.SetActive(true);
            mSprStringthenIcon.gameObject.SetActive(false);
        }
    }
}
