/*
 * Shows a confirmation popup for a synthesis result. Show creates it once, stores the item and
 * calls InvalidNow, after which CommitData fills the item renderer and the name line. OK goes
 * through Hide to Close, which clears mInstance before removing the popup.
 */
using UnityEngine;
/// <summary>
/// Confirmation popup showing the item produced by a synthesis, with its name from XmlEquip.
/// </summary>
public class AlchemySyntheticAwardPopup:UIAutoCommitBehaviour
{
	/// <summary>
	/// Shared by Show and Hide; null whenever no popup is open.
	/// </summary>
	private static AlchemySyntheticAwardPopup mInstance = null;
	private ItemValue mData = null;

	private UILabel mLblTitle = null;
	private UILabel mLblTip = null;
	/// <summary>
	/// Unlike the labels filled in Start, this one gets its text in CommitData, from the item's
	/// name.
	/// </summary>
	private UILabel mLblTip2 = null;
	private UILabel mLblOK = null;
	private UIButton mBtnOK = null;
	private UIItemItemRenderer mItem= null;
	protected override void Start()
	{
		mLblTitle = UnityHelper.GetLabel(transform, "Title");
		mLblTip = UnityHelper.GetLabel(transform,"Tip1");
		mLblTip2 = UnityHelper.GetLabel(transform,"Tip2");
		mLblOK = UnityHelper.GetLabel(transform, "Btn/Label");

		mLblTitle.text =  XmlModel.GetLanguage("family_hint");
		mLblTip.text =  XmlModel.GetLanguage("alchemy_synthesisPopTip1");
		mLblOK.text =  XmlModel.GetLanguage("family_ok");

		mBtnOK = UnityHelper.GetButton(transform,"Btn");
		EventDelegate.Add(mBtnOK.onClick,new EventDelegate.Callback(this.OnClickOK));
		mItem = UnityHelper.Get<UIItemItemRenderer>(transform,"ItemItemRender");
		base.Start();
	}

	private void OnClickOK()
	{
		Hide();
	}

	protected override void CommitData()
	{
		// Nothing is drawn until Show has set mData.
		if(mData!=null)
		{
			mItem.Data = mData;
			// mData.item_id must exist in XmlEquip, or the name lookup fails.
			mLblTip2.text =  XmlModel.GetLanguage("alchemy_synthesisPopTip2")+XmlModel.Get<XmlEquip>(mData.item_id).item_name+" :";
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(this.gameObject,true,true,parent);
	}
	private void Close()
	{
		// Cleared first so the next Show builds a new popup instead of reusing this one.
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject,true);
	}
	/// <summary>
	/// Reuses the open instance when present; calling again only replaces the shown item.
	/// </summary>
	public static void Show(ItemValue data, Transform parent = null)
	{
		if(mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("AlchemySyntheticAwardPopup","Alchemy");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<AlchemySyntheticAwardPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
		mInstance.InvalidNow();
	}
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	/// <summary>
	/// Start registers no model observers, so there is nothing to remove here.
	/// </summary>
	protected void OnDestroy()
	{
	}
}
