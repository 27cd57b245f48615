/*
 * Popup listing the rounds of a team battle. Show stores the close callback, wraps the rounds in a
 * ListCollection and requests a refresh; CommitData hands the collection to the list. A "Click"
 * event from a row opens the battle report for the key the row sends.
 */
using UnityEngine;
using LitJson;

public class TeamReportPopup : UIAutoCommitBehaviour {

	public VoidEventHandler closeHandler;

	private UIListContent mList;
	private ListCollection mListCollection;

	private UILabel mLblTitle;

	protected override void Start() {
		mList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mList.ItemRenderer = AssetManager.LoadAtModule("TeamReportItemRender", "TeamBattle");
		mList.eventHandler = OnClickReport;

		UIButton btnClose = UnityHelper.GetButton(transform, "background/btnClose");
		EventDelegate.Add(btnClose.onClick, delegate() {
			if (closeHandler != null) {
				// The close callback runs before the popup is removed.
				closeHandler();
			}
			PopupManager.RemovePopup(gameObject);
		});

		mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
		mLblTitle.text = XmlModel.GetLanguage("family_tianxiaReport");
		base.Start();
	}

	public void SetData(BattleRoundInfoValue[] data) {
		// A null array leaves the previous collection in place, which is null on a new popup, so
		// the list gets no data.
		if (data != null) {
			mListCollection = new ListCollection();
			foreach (BattleRoundInfoValue item in data) {
				mListCollection.Add(item);
			}
		}
	}

	protected override void CommitData() {
		mList.DataProvider = mListCollection;
	}

	private void OnClickReport(string type, object data) {
		// Events other than "Click" are ignored; the item renderer sends the round's battleKey as
		// data.
		if (type == "Click") {
			BattleController.ShowReport(data.ToString());
		}
	}

	public static void Show(BattleRoundInfoValue[] rounds, VoidEventHandler closeHandler = null, Transform parent = null) {
		GameObject prefab = AssetManager.LoadAtModule("TeamReportPopup", "TeamBattle");
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		PopupManager.AddPopup(go, true, true, parent);
		TeamReportPopup popup = go.GetComponent<TeamReportPopup>();
		popup.closeHandler = closeHandler;
		popup.SetData(rounds);
		popup.InvalidNow();
	}

}
