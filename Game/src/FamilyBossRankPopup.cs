/*
 * Runs a single ranking popup for the family boss. Show builds it once and then stores new
 * FamilyBossTopListValue data and calls InvalidNow. CommitData copies listVO into the list's
 * ListCollection. Clicking a row opens that player's info, and the award button opens the award
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class FamilyBossRankPopup : UIAutoCommitBehaviour
{
	public static FamilyBossRankPopup mInstance;

	public FamilyBossTopListValue mData;

	private FamilyModel mModel;

	private UILabel mLblTitle;

	private UIButton mBtn_award;

	private UIButton mBtn_close;

	private UIListContent mList;

	protected override void Start()
	{
		mModel = ModelManager.GetModel<FamilyModel>();
		mLblTitle = UnityHelper.GetLabel(base.transform, "Title");
		mLblTitle.text = XmlModel.GetLanguage("family_bossRankTitle");
		mBtn_award = UnityHelper.GetButton(base.transform, "Jiaobiao/Award");
		mBtn_close = UnityHelper.GetButton(base.transform, "Btn_close");
		EventDelegate.Add(mBtn_award.onClick, OnClickAward);
		EventDelegate.Add(mBtn_close.onClick, OnClickClose);
		mList = UnityHelper.Get<UIListContent>(base.transform, "ListRank/List");
		mList.ItemRenderer = AssetManager.LoadAtModule("FamilyBossRankItemRenderer", "Family");
		mList.DataProvider = new ListCollection();
		mList.eventHandler = OnClickItem;
		base.Start();
	}

	/// <summary>
	/// Sets the family Huid on the clicked entry object itself, while PlayerInfoPopup receives only
	/// user_id.
	/// </summary>
	private void OnClickItem(string type, object data)
	{
		DefianterValue defianterValue = data as DefianterValue;
		defianterValue.huid = mModel.selfFamilyValue.familyVO.Huid;
		PlayerInfoPopup.Show(defianterValue.user_id);
	}

	private void OnClickAward()
	{
		AudioManager.PlayButtonSound();
		FamilyBossAwardPopup.Show();
	}

	private void OnClickClose()
	{
		AudioManager.PlayCloseSound();
		Hide();
	}

	protected override void CommitData()
	{
		// A null or empty listVO leaves the rows from the previous data on screen.
		if (mData != null && mData.listVO != null && mData.listVO.Length > 0)
		{
			mList.DataProvider.Clear();
			for (int i = 0; i < mData.listVO.Length; i++)
			{
				mList.DataProvider.Add(mData.listVO[i]);
			}
			mList.InvalidAnimateNow(2);
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(base.gameObject, true, true, parent);
	}

	/// <summary>
	/// Clearing mInstance lets the next Show create a new popup.
	/// </summary>
	private void Close()
	{
		mInstance = null;
		PopupManager.RemovePopup(base.gameObject, true);
	}

	public static void Show(FamilyBossTopListValue data, TypeEventHandler handler = null, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject original = AssetManager.LoadAtModule("FamilyBossRankPopup", "Family");
			GameObject popupObject = UnityEngine.Object.Instantiate(original);
			mInstance = popupObject.GetComponent<FamilyBossRankPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = data;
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
	}
}
