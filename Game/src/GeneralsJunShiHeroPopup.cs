/*
 * Lets the player choose a hero for a counsellor slot, or take the current one off it. Show passes
 * the slot id and the current hero, if any, before Start runs. Start then shows that hero, enables
 * the take-off button only when one exists, and lists the eligible heroes. Choosing a hero asks
 * for confirmation before the request is sent, and HeroControllerBack, which handles the model's
 * JunshiOn notification, closes the popup.
 */
using UnityEngine;

public class GeneralsJunShiHeroPopup : UIAutoCommitBehaviour
{
	GlobalModel 	mGlobalModel;
    GeneralsModel 	mModel;
	
	UIListLayoutTiled 	mListContent;
	ListCollection		mChooseList;
	UIButton 			mBtnClose;
	UIButton			mBtnDown;
	
	UILabel 			mLblTitle;
	UILabel 			mLblCurTip;
	UIGeneralsHeadRenderer mHead;
	GeneralsItemValue 	mHeroValue;
	GeneralsItemValue   mCurSelete;
    /// <summary>
    /// Slot the chosen hero is requested for; 0 is sent instead when taking a hero off.
    /// </summary>
    int posId = 0;
    /// <summary>
    /// Set while a take-off request is pending, so HeroControllerBack knows to clear the hero's
    /// counsellor mark.
    /// </summary>
    bool isDown = false;


    protected override void Start()
    {
		mModel = ModelManager.GetModel<GeneralsModel>();
		// Close removes this observer.
		mModel.AddObserver("JunshiOn", HeroControllerBack);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

		mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("GeneralHeadItemRenderer", "Generals");
		mListContent.EventHandler = OnClickHeadHandler;
		
		mBtnClose = UnityHelper.GetButton(transform, "btnClose");
		EventDelegate.Add(mBtnClose.onClick, Close);

		mBtnDown = UnityHelper.GetButton(transform, "Down");
		EventDelegate.Add(mBtnDown.onClick, ClickDownJunshi);
		UnityHelper.GetLabel(mBtnDown, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_junShiDown");		
		mLblTitle = UnityHelper.GetLabel(transform, "title");
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_xuanzheng");

		mLblCurTip = UnityHelper.GetLabel(transform, "curHero");
		mLblCurTip.text = XmlModel.GetLanguage("generalsHeroPopu_curjun");
		mHead = UnityHelper.Get<UIGeneralsHeadRenderer>(transform, "Hero");
		mHead.gameObject.SetActive(true);
		if(mHeroValue != null)
		{
		   mHead.Data = mHeroValue;
		}
		else
		{
		   mHead.gameObject.SetActive(false);
		}
		mBtnDown.isEnabled = mHeroValue != null;
        mChooseList = new ListCollection();
		SetListData();

		mCurSelete = null;
        base.Start();
	}
	
	void SetListData()
	{

		mChooseList.Clear();

        // Every hero's drag and selection marks are reset; only heroes that are not isOn and have
        // is_counsellor of 0 or less are offered.
        for (int i = 0; i < mGlobalModel.mHeroCollection.Count; i++)
		{
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isDrag = false;
            (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isSelected = false;
			if(!(mGlobalModel.mHeroCollection[i] as GeneralsItemValue).isOn && (mGlobalModel.mHeroCollection[i] as GeneralsItemValue).hero.is_counsellor <= 0)
			{
                mChooseList.Add(mGlobalModel.mHeroCollection[i] as GeneralsItemValue);
			}
	    }
	
		mListContent.DataProvider = mChooseList;
	}
	
	public static void Show( int pos, GeneralsItemValue heroValue )
	{
		GameObject prefab = AssetManager.LoadAtModule("GeneralsJunShiHeroPopup","Generals");
		GameObject go = Instantiate<GameObject>(prefab);
		GeneralsJunShiHeroPopup item = go.GetComponent<GeneralsJunShiHeroPopup>();
		// Unity runs Start after Instantiate returns, so these fields are already set when Start
		// reads them.
		item.mHeroValue = heroValue;
		item.posId = pos;
		
		PopupManager.AddPopup(go,true,true);
		item.InvalidNow();
	}
	
	void OnClickHeadHandler(string type,object data)
	{
		// Ignores clicks whose data is not a hero entry.
		if(data is GeneralsItemValue)
			UpdateSelected(data as GeneralsItemValue);
	}
	
	void Close()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("JunshiOn", HeroControllerBack);
		}
		if(mCurSelete != null)
			mCurSelete.isSelected = false;
        mChooseList.UpdateItem(mCurSelete);
		PopupManager.RemovePopup(gameObject, true);
	}

    void ClickDownJunshi()
    {
        // Slot 0 takes the current hero off; the reply comes back as JunshiOn.
        mModel.RequestCounsellor(mHeroValue.hero.hero_id, 0);
        isDown = true;
    }

   void HeroControllerBack( object data )
    {
        if (isDown == true)
        {
            for (int i = 0; i < mGlobalModel.HeroValue.Count; i++)
            {
                // Only the first matching hero that is still marked as counsellor is cleared.
                if (mGlobalModel.HeroValue[i].hero_id == mHeroValue.hero.hero_id && mGlobalModel.HeroValue[i].is_counsellor > 0)
                {
                    mGlobalModel.HeroValue[i].is_counsellor = 0;
                    break;
                }
            }
            isDown = false;
        }
       // Either reply, take-on or take-off, closes the popup.
       Close();
    }
	
	void UpdateSelected(GeneralsItemValue value)
	{
		// Keeps one hero highlighted at a time; the confirm prompt opens on every click, including
		// a repeat click on the same hero.
		if(mCurSelete != value)
		{
			if(mCurSelete != null)
			{
				mCurSelete.isSelected = false;
				mChooseList.UpdateItem(mCurSelete);
			}
			
			mCurSelete = value;
			
			mCurSelete.isSelected = true;
			mChooseList.UpdateItem(mCurSelete);
		}
		
		XmlHero hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
		
		Alert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_junshiOn"), hero.name),string.Empty,
		           (int)Operation.OK | (int)Operation.Cancel, null, delegate( int deila ) {
			if ((int)Operation.OK == deila)
		              {
			                // The request is sent only on OK; cancelling leaves the highlight in
			                // place.
			                mModel.RequestCounsellor(value.hero.hero_id, posId);
		              }
	                  }, null, null, false);
    }
	
}
