/*
 * Lists battle reports in a single-instance popup and replays the one the player picks. Show
 * builds the popup on its first call, stores the data and requests a refresh. CommitData wraps
 * each MapViderValue in a MapViderData with its index and titles the popup after the model's
 * Difficulty. Clicking an entry requests that report's battle by its key, hides the formation
 * popup and closes this one.
 */
using UnityEngine;

public class ExpeditionReportPopup : UIAutoCommitBehaviour {

	/// <summary>
	/// The single live popup. Close clears it, so the next Show loads a new one.
	/// </summary>
	public static ExpeditionReportPopup mInstance;

	private ExpeditionModel mModel;

	private object mData;

    private UISprite mSprTitle;

    private UILabel mLblTitle;

	private UIButton mBtnClose;

	private UIListContent mList;


	protected override void Start(){

		mModel = ModelManager.GetModel<ExpeditionModel> ();
        mSprTitle = UnityHelper.GetSprite(transform, "Title");

        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");

		mBtnClose = UnityHelper.GetButton (transform, "Btn_close");
		EventDelegate.Add (mBtnClose.onClick, Close);

		mList = UnityHelper.Get<UIListContent> (transform, "ListReport/List");
		mList.ItemRenderer = AssetManager.LoadAtModule ("ExpeditionReportItemRenderer", "Expedition");
		mList.DataProvider = new ListCollection ();
		mList.eventHandler = OnClickReport;

		base.Start ();
	}

	/// <summary>
	/// The report is fetched by BattleKey before the formation popup is hidden and this popup
	/// closes.
	/// </summary>
	private void OnClickReport(string type, object data){
		MapViderData viderData = data as MapViderData;
		ModelManager.GetModel <BattleModel>().RequestExpeBattleKey (viderData.value.BattleKey, true);
		ExpeditionFormationPopup.Hide ();
		Close ();
	}

	protected override void CommitData () {
		// The list is replaced only when the data is a non-empty MapViderValue array; otherwise
		// the previous entries stay.
		if (mData != null) {
            MapViderValue[] value = mData as MapViderValue[];
			if (value != null && value.Length > 0) {
				mList.DataProvider.Clear ();
				for (int i = 0; i < value.Length; i++) {
					MapViderData item = new MapViderData ();
					item.value = value [i];
					item.index = i;
					mList.DataProvider.Add (item);
				}
			}
		}

        // The title follows the difficulty at refresh time; other values leave it unchanged.
        switch (mModel.Difficulty)
        {
            case 1:
                {
                    mSprTitle.spriteName = "easy1";
                    mLblTitle.text = XmlModel.GetLanguage("expedition_easy");
                    break;
                }
            case 2:
                {
                    mSprTitle.spriteName = "normal1";
                    mLblTitle.text = XmlModel.GetLanguage("expedition_normal");
                    break;
                }
            case 3:
                {
                    mSprTitle.spriteName = "hard1";
                    mLblTitle.text = XmlModel.GetLanguage("expedition_hard");
                    break;
                }
        }
	}

	private void Open(Transform parent = null){
		PopupManager.AddPopup (gameObject, true,true,parent);
	}

	private void Close(){
		AudioManager.PlayCloseSound ();
		mInstance = null;
		PopupManager.RemovePopup (gameObject,true);
	}

	/// <summary>
	/// Reuses an open popup and only swaps its data before refreshing.
	/// </summary>
	public static void Show(object data, Transform parent = null) {
		if (mInstance == null) {
			GameObject res = AssetManager.LoadAtModule ("ExpeditionReportPopup", "Expedition");
			GameObject go = UnityEngine.GameObject.Instantiate (res) as GameObject;
			mInstance = go.GetComponent<ExpeditionReportPopup> ();
			mInstance.Open (parent);
		}
		mInstance.mData = data;
		mInstance.InvalidNow ();
	}

	public static void Hide() {
		if (mInstance != null) {
			mInstance.Close ();
		}
	}
	protected void OnDestroy()
	{

	}
}
