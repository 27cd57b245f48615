/*
 * Lets the player pick one formation from the global formation list and passes the pick to a
 * caller-supplied handler. Show builds the popup and stores the handler. Start wires the list and
 * buttons, and CommitData marks the formation whose id equals currentFormId as selected. Clicks
 * move the isSelecte flag through UpdateSelected. OnClickChoose reports the pick only when it
 * differs from the current formation, then closes. The flag lives on FormationData objects in the
 * shared model list, so Close clears it so that a later opening does not start with a stale mark.
 */
using System;

public class GeneralsChooseFormPopup : Popup
{
	private GlobalModel mGlobalModel;
	
	private EventHandler eventHandler;
	
	private UILabel mLblTitle;
	private UIButton mBtnClose;
	
	private UIButton mBtnChoose;
	
	private UIListLayoutTiled mScrollView;
	
	private FormationData mCurValue;

	protected override void Start ()
	{
		// Clicking the popup's own background object closes it, the same as the cancel button.
		UIEventListener.Get(gameObject).onClick = delegate(UnityEngine.GameObject go)
		{
			Close();
		};
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
		mLblTitle = UnityHelper.GetLabel(transform, "title");
		mBtnClose = UnityHelper.GetButton(transform, "cancel");
		EventDelegate.Add(mBtnClose.onClick, Close);
		
		mBtnChoose = UnityHelper.GetButton(transform, "choose");
		UnityHelper.GetLabel(mBtnChoose, "Label").text = XmlModel.GetLanguage("generalsHeroPopu_select");
		EventDelegate.Add(mBtnChoose.onClick, OnClickChoose);
		
		
		mScrollView = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/Layout");
		mScrollView.ItemRenderer = AssetManager.LoadAtModule("GeneralsFormItemRenderer", "Generals");
		mScrollView.EventHandler = OnClickSelect;
		mScrollView.DataProvider = mGlobalModel.formationListData;
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		mLblTitle.text = XmlModel.GetLanguage("generalsHeroPopu_chooseForm");
		for(int i = 0;i < mGlobalModel.formationListData.Count;i++)
		{
			// If several entries match, each one is marked and the last becomes mCurValue.
			if((mGlobalModel.formationListData[i] as FormationData).formation.id == mGlobalModel.currentFormId)
			{
				mCurValue = mGlobalModel.formationListData[i] as FormationData;
				mCurValue.isSelecte = true;
				mGlobalModel.formationListData.UpdateItem(mCurValue);
			}
		}
	}
	
	public static void Show(EventHandler handler=null)
	{
		UnityEngine.GameObject asset = AssetManager.LoadAtModule("GeneralsChooseFormPopup", "Generals");
		UnityEngine.GameObject nob = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(asset);
		
		GeneralsChooseFormPopup script = nob.GetComponent<GeneralsChooseFormPopup>();
		PopupManager.AddPopup(nob);
		script.eventHandler = handler;
		script.InvalidNow();
	}
	
	private void Close()
	{
		// This must run before removal; otherwise the shared FormationData keeps isSelecte true
		// for the next reader of formationListData.
		if (mCurValue != null) mCurValue.isSelecte = false;
		PopupManager.RemovePopup(gameObject);
	}
	
	private void OnClickSelect(string type, object data)
	{
		UpdateSelected(data as FormationData);
	}
	
	private void OnClickChoose()
	{
		// Choosing the formation already in use only closes the popup without calling the handler;
		// a null handler is allowed.
		if(mCurValue != null && mCurValue.formation.id != mGlobalModel.currentFormId)
		{
			if(eventHandler != null)
			{
				eventHandler(mCurValue);
			}
		}
		AudioManager.PlayButtonSound();
		Close();
	}
	
	public void UpdateSelected(FormationData value)
	{
		// Re-clicking the current item does nothing, not even the sound; otherwise the old item is
		// unmarked and refreshed first, so only one row shows as selected.
		if (mCurValue != value)
		{
			if (mCurValue != null) 
			{
				mCurValue.isSelecte = false;
				mGlobalModel.formationListData.UpdateItem(mCurValue);
			}
			mCurValue = value;
			mCurValue.isSelecte = true;
			mGlobalModel.formationListData.UpdateItem(mCurValue);
			AudioManager.PlayButtonSound();
		}
	}
	
}
