/*
 * Popup for renaming the player. Start binds the buttons, localized labels and a "ChangeName"
 * observer on the city model, and Show sets hasCancel before requesting a refresh so CommitData
 * can read it. With hasCancel false, the tips and cancel button are hidden and a random name is
 * filled in. Confirm checks the input locally, then sends the request; the model's "ChangeName"
 * notification updates the user and closes the popup.
 */
using UnityEngine;

public class ChangeNamePopup : UIAutoCommitBehaviour {

	private CityModel mModel;

	private UIInput mInput;
	private UIButton mBtnRandom;
	private UIButton mBtnCancel;
	private UIButton mBtnConfirm;
	private GameObject mTips;

	/// <summary>
	/// Set only by Show; when false the popup has no way to close except through a successful
	/// rename.
	/// </summary>
	private bool hasCancel;

	private UILabel mLblTitle;

	protected override void Start() {
		mModel = ModelManager.GetModel<CityModel>();
		// Must pair with the RemoveObserver in OnDestroy, or the model keeps calling back into a
		// destroyed popup.
		mModel.AddObserver("ChangeName", OnChangeSucceed);

		mInput = UnityHelper.Get<UIInput>(transform, "Input");
		mTips = UnityHelper.GetObject(transform, "Tips");

		mBtnRandom = UnityHelper.GetButton(transform, "btnRandom");
		mBtnCancel = UnityHelper.GetButton(transform, "Buttons/Cancel");
		mBtnConfirm = UnityHelper.GetButton(transform, "Buttons/Confirm");

		EventDelegate.Add(mBtnRandom.onClick, OnClickRandom);
		EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
		EventDelegate.Add(mBtnConfirm.onClick, OnClickConfirm);

		UnityHelper.GetLabel(mBtnCancel.transform, "Label").text = XmlModel.GetLanguage("com_cancel");
		UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
		UnityHelper.GetLabel(mTips.transform, "Label").text = XmlModel.GetLanguage("town_changnameuse");

		mInput.defaultText = XmlModel.GetLanguage("town_inputname");
		
		mLblTitle = UnityHelper.GetLabel(transform,"Title");
		mLblTitle.text = XmlModel.GetLanguage("town_gai");
		base.Start ();
	}

	protected override void CommitData() {
		if (!hasCancel) {
			mTips.SetActive(false);

			mBtnCancel.gameObject.SetActive(false);

			// Pre-fills the input with a random name.
			OnClickRandom();
		}
	}

	private void OnChangeSucceed(object data) {
        // Updates the locally held user's step_point as soon as the server confirms, before the
        // popup is destroyed.
        GlobalModel.GetUser().step_point = 8;
		OnClickCancel();
	}

	private void OnClickRandom() {
		AudioManager.PlayButtonSound();
		// Random.Range with ints excludes the upper bound, so the indices run 0..25, 0..16 and
		// 0..1035; the three tables need at least 26, 17 and 1036 entries.
		mInput.value = CreateController.NO1[Random.Range(0, 26)] + 
                       CreateController.NO2[Random.Range(0, 17)] + 
                       CreateController.NO3[Random.Range(0, 1036)];
	}

	private void OnClickCancel() {
		AudioManager.PlayCloseSound();
		Destroy(gameObject);
	}

	private void OnClickConfirm() {
		AudioManager.PlayButtonSound();
		string name = mInput.value;
		// Checks run in order (empty, shorter than two characters, same as the current nickname),
		// and the first failure shows its alert and stops without a request.
		if (name == null || name == string.Empty) {
			LabelAlert.Show(XmlModel.GetLanguage("town_input"), null, 1.5f, 888);
			return;
		}
		if (name.Length < 2) {
			LabelAlert.Show(XmlModel.GetLanguage("town_guoduan"), null, 1.5f, 888);
			return;
		}
		if(name == GlobalModel.GetUser().nickname){
			LabelAlert.Show(XmlModel.GetLanguage("city_tong"), null, 1.5f, 888);
			return;
		}
		mModel.RequsetChangeName(name);
	}

	public static void Show(bool hasCancel = true, Transform parent = null) {

		GameObject prefab = AssetManager.LoadAtModule(typeof(ChangeNamePopup).Name, "Town");
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		PopupManager.AddPopup(go, true, true, parent);
		ChangeNamePopup popup = go.GetComponent<ChangeNamePopup>();
		popup.hasCancel = hasCancel;
		popup.InvalidNow();
	}

	private void OnDestroy() {		
		// mModel is still null if the object is destroyed before Start ran.
		if (mModel != null) {
			mModel.RemoveObserver("ChangeName", OnChangeSucceed);
		}
	}

}
