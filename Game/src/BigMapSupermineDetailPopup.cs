/// <summary>
/// Lists the players gathering at a super mine. CommitData asks the model for the members of the
/// mine's family, and the reply arrives through the "GetMineMemberSucceed" observer added in Start
/// and removed in OnDestroy. OnGetMemberSucceed then fills the scroll list or shows the empty
/// notice.
/// </summary>
public class BigMapSupermineDetailPopup : UIScriptBehaviour
{
	//================================================================================
	// UIScript
	//================================================================================
	UIListContent mLayout;
	UnityEngine.GameObject mEmpty;
	
	BigMapModel mModel;
	//================================================================================
	protected override void Start ()
	{
		mLayout     = UnityHelper.Get<UIListContent> (transform, "ScrollView/Layout");
		mEmpty      = UnityHelper.GetObject (transform, "Empty");
		
		UIButton closeButton = UnityHelper.GetButton (transform, "Close");
		
		EventDelegate.Add (closeButton.onClick, OnClickClose);
		
		UnityHelper.SetLabelText (transform, "Title/Label", "bigmap_caijiwanjia");
		UnityHelper.SetLabelText (transform, "Empty/Label", "bigmap_wurencaiji");
		
		mModel = ModelManager.GetModel<BigMapModel> ();
		mModel.AddObserver ("GetMineMemberSucceed", OnGetMemberSucceed);
		
		base.Start ();
	}
	
	protected override void CommitData ()
	{
		var info = mData as BigMapInfoListValue;
		// The request is keyed by the super mine's familyId, and the result is handled later in
		// OnGetMemberSucceed.
		mModel.DoGetMimeMember (info.superMineInfo.familyId);
	}
	
	void OnDestroy ()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver ("GetMineMemberSucceed", OnGetMemberSucceed);
		}
	}
	
	void OnGetMemberSucceed (object data)
	{
		// A reply that isn't a BigMapMineListByFidValue array counts as null. The item renderer
		// prefab is set only before the first DataProvider is assigned. A null reply hides the
		// list and shows the empty notice, while an empty array shows both the list object and the
		// notice and replaces the list data.
		var value = data as BigMapMineListByFidValue[];
		if (mLayout.DataProvider == null)
		{
			mLayout.ItemRenderer = AssetManager.LoadAtModule ("BigMapSupermineDetailRender", "BigMap");
		}
		mLayout.gameObject.SetActive (value != null);
		mEmpty.SetActive (value == null || value.Length == 0);
		
		if (value != null)
		{
			mLayout.DataProvider = new ListCollection (value);
		}
	}
	
	//================================================================================
	// UIEvent
	//================================================================================
	void OnClickClose ()
	{
		gameObject.SetActive (false);
	}
} // BigMapSupermineDetailPopup
