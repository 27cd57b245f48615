/*
 * Shows a single popup that lists pending applications to join the player's family and passes the
 * player's choices back to the caller. Show builds the popup from the Family module prefab only
 * when none is open, then sets its data and handler and calls InvalidNow. CommitData turns each
 * entry of data.listVO into a list row and refreshes the member count. Row events and the two bulk
 * buttons are forwarded to the handler under fixed event names. The model's
 * CLEAN_FAMILY_APPLY_LIST notification empties the list; the observer is added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;

public class FamilyApplyListPopup : UIAutoCommitBehaviour {
	/// <summary>
	/// Holds the open popup; Show and Hide use it, and Close sets it back to null.
	/// </summary>
	public static FamilyApplyListPopup mInstance;
	
	/// <summary>
	/// Null after Close, and each forwarding method checks for null before calling it.
	/// </summary>
	TypeEventHandler eventHandler;
	public FamilyApplyListValue data;
	FamilyModel mModel;
	
	UILabel mLblTitle;
	UILabel mLblFamilyMemberNum;
	UILabel mLblMemberNum;
	UILabel mLblAllAgree;
	UILabel mLblAllRefuse;
	UIButton mBtnAllAgree;
	UIButton mBtnAllRefuse;
	
	UIButton mBtnClose;
	UIListContent mList;
	
	protected override void Start () {
		
		mModel = ModelManager.GetModel<FamilyModel>();
		mModel.AddObserver( "CLEAN_FAMILY_APPLY_LIST", CleanFamilyApplyList );
		
		mLblTitle = UnityHelper.GetLabel( transform, "Title" );
		mLblFamilyMemberNum = UnityHelper.GetLabel( transform, "FamilyMemberNum" );
		mLblMemberNum = UnityHelper.GetLabel( transform, "MemberNum" );
		mLblAllAgree = UnityHelper.GetLabel( transform, "Btn_allAgree/Label" );
		mLblAllRefuse = UnityHelper.GetLabel( transform, "Btn_allRefuse/Label" );
		
		mLblTitle.text = XmlModel.GetLanguage( "family_applyTitle" );
		mLblFamilyMemberNum.text = XmlModel.GetLanguage( "family_memberNum" );
		mLblAllAgree.text = XmlModel.GetLanguage( "family_allAgree" );
		mLblAllRefuse.text = XmlModel.GetLanguage( "family_allRefuse" );
		
		mList = UnityHelper.Get<UIListContent>( this.transform, "ListApply/List" );
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtModule("FamilyApplyItemRenderer", "Family");
		mList.eventHandler = OnApplyHandler;
		
		mBtnAllAgree = UnityHelper.GetButton( transform, "Btn_allAgree" );
		mBtnAllRefuse = UnityHelper.GetButton( transform, "Btn_allRefuse" );
		mBtnClose = UnityHelper.GetButton( transform, "Btn_close" );
		
		EventDelegate.Add( mBtnAllAgree.onClick, OnClickAllAgree );
		EventDelegate.Add( mBtnAllRefuse.onClick, OnClickAllRefuse );
		EventDelegate.Add( mBtnClose.onClick, Close );		
		
		base.Start();
	}
	
	/// <summary>
	/// Empties the visible rows only; data keeps its entries, so the next CommitData fills the list
	/// again.
	/// </summary>
	void CleanFamilyApplyList(object data){
		mList.DataProvider.Clear();
	}
	
	/// <summary>
	/// Null data leaves the list as it is. The list is cleared before it is filled, so committing
	/// the same data again does not add rows twice.
	/// </summary>
	protected override void CommitData () {
		if(data != null){
			mList.DataProvider.Clear();
			if(data.listVO != null && data.listVO.Length > 0){
				for(int i = 0; i < data.listVO.Length; i ++){
					ApplyListData item = new ApplyListData();
					item.value = data.listVO[i];
					// The row index is the entry's position in listVO.
					item.index = i;
					mList.DataProvider.Add( item );
				}
			}
			// The count adds the pending agreeNum to the current members, e.g. Cur_player 10,
			// agreeNum 1, Max_player 30 gives "11/30". agreeNum is then reset so the bump shows
			// only once.
			mLblMemberNum.text = (mModel.selfFamilyValue.familyVO.Cur_player + mModel.agreeNum).ToString() + "/" + mModel.selfFamilyValue.familyVO.Max_player.ToString();
			mModel.agreeNum = 0;
		}
	}
	
	void OnApplyHandler( string type, object Data )
	{	
		if(type == "agree"){
			// Set to 1 rather than added to, so one agree raises the shown count by at most one.
			mModel.agreeNum = 1;
			if(eventHandler != null) eventHandler( "oneAgree", Data );
		}else if(type == "refuse"){
			if(eventHandler != null) eventHandler( "oneRefuse", Data );
		}
	}
	
	void OnClickAllAgree()
	{	
		AudioManager.PlayButtonSound();
		if(eventHandler != null) eventHandler( "allAgree", null );
	}
	
	void OnClickAllRefuse()
	{	
		AudioManager.PlayButtonSound();
		if(eventHandler != null) eventHandler( "allRefuse", null );
	}
	
	private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(base.gameObject, true, true, parent);
    }

    private void Close()
    {
		AudioManager.PlayCloseSound();
        // Clearing the handler and the static reference makes the next Show build a new popup.
        eventHandler = null;
        mInstance = null;
        PopupManager.RemovePopup(base.gameObject, true);
    }
	
	/// <summary>
	/// Reuses the open popup if there is one, and replaces its data and handler each call. The
	/// handler defaults to null, and clicks skip it when it is null.
	/// </summary>
	public static void Show(FamilyApplyListValue val, TypeEventHandler handler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
			GameObject tmpRoot = AssetManager.LoadAtModule("FamilyApplyListPopup", "Family");

            GameObject tmpGO = GameObject.Instantiate<GameObject>(tmpRoot);
            mInstance = tmpGO.GetComponent<FamilyApplyListPopup>();
            mInstance.Open(parent);
        }
		mInstance.data = val;
        mInstance.eventHandler = handler;
		mInstance.InvalidNow();
		
    }
	
	public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
	
	protected void OnDestroy()
    {
		// mModel is null if Start never ran, and then no observer was added.
		if(mModel != null){
			mModel.RemoveObserver( "CLEAN_FAMILY_APPLY_LIST", CleanFamilyApplyList );
		}
    }
}
