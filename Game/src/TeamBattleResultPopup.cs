/*
 * Result popup for a team battle. It shows the two union emblems and names and a victory marker
 * for the winning side. Show adds the popup, fills it from a TeamInfoValue and stores an optional
 * callback. Confirm invokes that callback with 1 and removes the popup.
 */
using UnityEngine;
using LitJson;

public class TeamBattleResultPopup : UIAutoCommitBehaviour {

	public EventHandler eventHandler;

	private BattleShaker mShaker;
	private UIFamilyEM mAkEm;
	private UIFamilyEM mDfEm;
	private GameObject mAkVictory;
	private GameObject mDfVictory;

	private UIButton mBtnConfirm;

	/// <summary>
	/// 1 marks the attacker as winner and 2 the defender; any other value shows neither victory
	/// marker.
	/// </summary>
	private int mResult;
	private string mAkEmId;
	private string mAkName;
	private string mDfEmId;
	private string mDfName;


	protected override void Start() {
		mShaker = UnityHelper.Get<BattleShaker>(transform, "FamilyEM");
		mAkEm = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM/AkFamilyEM");
		mDfEm = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM/DfFamilyEM");
		mAkVictory = UnityHelper.GetObject(transform, "background/akVictory");
		mDfVictory = UnityHelper.GetObject(transform, "background/dfVictory");
		mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
		UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");

		EventDelegate.Add(mBtnConfirm.onClick, delegate() {
			Close(1);
		});

		base.Start();
	}

	protected override void CommitData() {
		if (mResult == 1) {
			mAkVictory.SetActive(true);

		} else if (mResult == 2) {
			mDfVictory.SetActive(true);
		}
		mAkEm.SetData(mAkEmId, mAkName);
		mDfEm.SetData(mDfEmId, mDfName);
	}

	public void Shake() {
		// Horizontal shake of the emblem group lasting 0.2 seconds; nothing in this class calls
		// it.
		mShaker.Shake(0.2f, BattleShaker.Type.Horizontal);
	}

	public void SetData(TeamInfoValue info) {
		mResult = info.win;
		mAkEmId = info.akFamilyHuId;
		mAkName = info.akUnionName;
		mDfEmId = info.dfFamilyHuId;
		mDfName = info.dfUnionName;
		// Requests a refresh so CommitData applies the stored values.
		InvalidNow();
	}

	private void Close(int type) {
		// The callback runs before the popup is removed, so it can still reach this object.
		if (eventHandler != null) {
			eventHandler(type);
		}
		PopupManager.RemovePopup(gameObject);
	}

	public static void Show(TeamInfoValue info, EventHandler eventHandler = null, Transform parent = null) {

		GameObject prefab = AssetManager.LoadAtModule(typeof(TeamBattleResultPopup).Name, "TeamBattle");
		GameObject go = Instantiate(prefab) as GameObject;
		// Unlike the other popups here, the third AddPopup argument is false.
		PopupManager.AddPopup(go, true, false, parent);
		TeamBattleResultPopup popup = go.GetComponent<TeamBattleResultPopup>();
		popup.SetData(info);
		// The handler is assigned after SetData, so a handler call made during SetData could not
		// reach it.
		popup.eventHandler = eventHandler;
	}

}
