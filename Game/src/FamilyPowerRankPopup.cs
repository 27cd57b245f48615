/*
 * Shows a single shared popup that ranks a family's members by power, with a strip for the current
 * user's own rank, power and head icon. Show builds the popup from the "FamilyPowerRankPopup"
 * prefab on its first call, then stores the data and calls InvalidNow. CommitData renders whatever
 * data Show stored, and Start also calls it, so data set before the first frame is shown. List
 * items raise "CheckUserInfo" with a user id, which opens the player info popup. Closing reshows
 * FamilyPublicInformationPopup when that popup exists and clears the shared instance, so the next
 * Show builds a fresh popup.
 */
using System;
using UnityEngine;

/// <summary>
/// Family power rank popup.
/// </summary>
public class FamilyPowerRankPopup : Popup
{
	/// <summary>
	/// The one live popup; null means none exists and Show must instantiate the prefab.
	/// </summary>
	private static FamilyPowerRankPopup mInstance;

	private UIListContent mListContent;

	private GameObject mGoSelfInfo;

	private UISprite mSprSelfHead;

	private UILabel mLblSelfPower;

	private UILabel mLblSelfRank;

	private PresultFamilyPowerListValue mData;

	private ListCollection mListCollection;

	private TypeEventHandler mHandler;

	protected override void Start()
	{
		UnityHelper.GetLabel(base.transform, "Background/Title/Label").text = XmlModel.GetLanguage("family_control_10");
		this.mListContent = UnityHelper.Get<UIListContent>(base.transform, "ScrollView/ListContent");
		this.mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyPoweRankItemRenderer", "Family");
		// Item renderer events come back through Handler below.
		this.mListContent.eventHandler = new TypeEventHandler(this.Handler);
		this.mGoSelfInfo = UnityHelper.GetObject(base.transform, "SelfInfo");
		this.mSprSelfHead = UnityHelper.GetSprite(this.mGoSelfInfo, "Head");
		this.mLblSelfPower = UnityHelper.GetLabel(this.mGoSelfInfo, "Power");
		this.mLblSelfRank = UnityHelper.GetLabel(this.mGoSelfInfo, "Rank");
		EventDelegate.Add(UnityHelper.GetButton(base.transform, "Background/Close").onClick, new EventDelegate.Callback(this.OnClickClose));
		this.CommitData();
		base.Start();
	}

	/// <summary>
	/// Raises the click close event.
	/// </summary>
	private void OnClickClose()
	{
		// IsActive only checks that the instance exists, so a public information popup hidden with
		// SetActive(false) is made visible again here.
		if (FamilyPublicInformationPopup.IsActive)
		{
			FamilyPublicInformationPopup.SetActive(true);
		}
		FamilyPowerRankPopup.mInstance = null;
		PopupManager.RemovePopup(base.gameObject, true);
	}

	/// <summary>
	/// Handler the specified type and data.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="data">Data.</param>
	private void Handler(string type, object data)
	{
		if (type == "CheckUserInfo")
		{
			// The data must be a boxed int; any other type makes this cast throw.
			int uid = (int)data;
			PlayerInfoPopup.Show(uid, false, null, null);
		}
	}

	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData()
	{
		if (this.mData != null)
		{
			// The self strip appears only when selfvo exists and belongs to the logged-in user.
			this.mGoSelfInfo.SetActive(this.mData.selfvo != null && GlobalModel.GetUser().id == this.mData.selfvo.user_id);
			if (this.mData.selfvo != null)
			{
				this.mLblSelfRank.text = string.Format(XmlModel.GetLanguage("family_nidepaiming"), this.mData.selfvo.order_num);
				// "N0" adds group separators with no decimals; for example 1234567 shows as
				// "1,234,567" under an English culture.
				this.mLblSelfPower.text = this.mData.selfvo.battle_num.ToString("N0");
				// The head sprite name is "h" followed by the avatar id; avatarID 5 gives "h5".
				this.mSprSelfHead.spriteName = "h" + this.mData.selfvo.avatarID.ToString();
			}
			// One collection is kept and cleared on each commit instead of being rebuilt.
			if (this.mListCollection == null)
			{
				this.mListCollection = new ListCollection();
			}
			else
			{
				this.mListCollection.Clear();
			}
			if (this.mData.memberinfo != null)
			{
				foreach (AllFamilyPowerListValue value in this.mData.memberinfo)
				{
					this.mListCollection.Add(value);
				}
			}
			// Assigning the provider rebinds the list, even when memberinfo is null and the
			// collection is empty.
			this.mListContent.DataProvider = this.mListCollection;
		}
	}

	public static void Show(PresultFamilyPowerListValue data, TypeEventHandler handler = null, Transform parent = null)
	{
		if (FamilyPowerRankPopup.mInstance == null)
		{
			GameObject gameObject = AssetManager.LoadAtModule("FamilyPowerRankPopup", "Family");
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
			PopupManager.AddPopup(gameObject2, true, true, parent);
			gameObject2.transform.localPosition = Vector3.zero;
			gameObject2.transform.localScale = Vector3.one;
			FamilyPowerRankPopup.mInstance = gameObject2.GetComponent<FamilyPowerRankPopup>();
		}
		FamilyPowerRankPopup.mInstance.gameObject.SetActive(true);
		FamilyPowerRankPopup.mInstance.mData = data;
		FamilyPowerRankPopup.mInstance.mHandler = handler;
		FamilyPowerRankPopup.mInstance.InvalidNow();
	}

	public static void SetActive(bool active)
	{
		if (FamilyPowerRankPopup.mInstance != null)
		{
			FamilyPowerRankPopup.mInstance.gameObject.SetActive(active);
		}
	}

	public static bool IsActive
	{
		get
		{
			// True while the instance exists, even when it is hidden.
			return !(FamilyPowerRankPopup.mInstance == null);
		}
	}
}
