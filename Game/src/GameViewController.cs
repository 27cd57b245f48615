/*
 * Builds a settings page: it fills labels from XmlModel language keys and wires handlers for
 * music, language, forum and support links, a debug-only report lookup, invites, account binding
 * and two on/off switches. The music and switch handlers write static SettingConfig flags, and the
 * two switches also notify GlobalModel observers so other views can react. Account binding works
 * through PlatformManager, whose Callback is pointed at SetBindView. Start must assign mInput,
 * mLbChangeServer and mBtnBind before it first calls SetBindView, because SetBindView reads all
 * three.
 */
using UnityEngine;

public class GameViewController : Script {
	private UIInput mInput;
	private UILabel mLbChangeServer;
	private UIButton mBtnBind;
	/// <summary>
	/// The first onChange call is skipped so that no button sound plays when the page opens.
	/// </summary>
	private bool mIsFirstMusic = true;

	protected override void Start() {
		base.Start();
		UIToggle togMusic = UnityHelper.Get<UIToggle>(transform, "togMusic");
		togMusic.value = SettingConfig.isOpenMusic;
		// A single toggle drives both music and sound effects.
		EventDelegate.Add(togMusic.onChange, delegate() {
			SettingConfig.isOpenMusic = togMusic.value;
			SettingConfig.isOpenSound = togMusic.value;
			if (!mIsFirstMusic) {
				AudioManager.PlayButtonSound();
			} else {
				mIsFirstMusic = false;
			}
		});
		
		UILabel lbMusic = UnityHelper.Get<UILabel>(togMusic, "Label");
		lbMusic.text = XmlModel.GetLanguage("set_music");
		
		UILabel lbChangeAccount = UnityHelper.Get<UILabel>(transform, "bindAccount/input/lbTitle");
		lbChangeAccount.text = XmlModel.GetLanguage("set_currentaccount");
		mLbChangeServer = UnityHelper.GetLabel(transform, "bindAccount/btnBindAccount/Label");

		UILabel lbBBS = UnityHelper.Get<UILabel>(transform, "btnBBS/Label");
		lbBBS.text = XmlModel.GetLanguage("set_bbs");

		UILabel lbKefu = UnityHelper.Get<UILabel>(transform, "btnKefu/Label");
		lbKefu.text = XmlModel.GetLanguage("set_kefu");

		UILabel lbInvite = UnityHelper.Get<UILabel>(transform, "btnInvite/Label");
		lbInvite.text = XmlModel.GetLanguage("invide_invidefriend");

		UIButton btnLanguage = UnityHelper.GetButton(transform, "btnLanguage");
		// The button is hidden unless Config.canChangeLanguage is true, but its click handler is
		// still added.
		btnLanguage.gameObject.SetActive(Config.canChangeLanguage);
		EventDelegate.Add(btnLanguage.onClick, delegate() {
			AudioManager.PlayButtonSound();
			LanguagePopup.Show();
		});
		// The title and language name are written only when an XmlLangue entry exists for
		// Config.Language; otherwise the prefab's own text stays.
		XmlLangue langue = XmlModel.Get<XmlLangue>(Config.Language);
		if(langue!=null){
			UILabel lbTitle =  UnityHelper.GetLabel(btnLanguage, "lbTitle");
			lbTitle.text = langue.tip;
			UILabel lbLanguageName = UnityHelper.GetLabel(btnLanguage,"lbLanguageName");
			lbLanguageName.text = langue.name;
		}

		mInput = UnityHelper.Get<UIInput>(transform, "bindAccount/input");
		// Submitting the input field sends the same platform bind request as the bind button does
		// in the tourist state.
		EventDelegate.Add(mInput.onSubmit, OnReturnAccount);

		UIButton btnBBS = UnityHelper.GetButton(transform, "btnBBS");
		EventDelegate.Add(btnBBS.onClick, delegate() {
			AudioManager.PlayButtonSound();
			Application.OpenURL(XmlModel.GetLanguage("set_bbsweb"));
		});
		UIButton btnKefu = UnityHelper.GetButton(transform, "btnKefu");
		EventDelegate.Add(btnKefu.onClick, delegate() {
			AudioManager.PlayButtonSound();
			Application.OpenURL(XmlModel.GetLanguage("set_kefuweb"));
		});
		UIButton btnReport = UnityHelper.GetButton(transform, "btnReport");
		// Only shown when Config.IsDebug is set; the entered key is passed as text to
		// BattleController.ShowReport with true.
		btnReport.gameObject.SetActive(Config.IsDebug);
		EventDelegate.Add(btnReport.onClick, delegate() {
			AudioManager.PlayButtonSound();
			InputAlert.Show("查看战报", "请输入战报", delegate(object key) {
				BattleController.ShowReport(key.ToString(), true);
			});
		});

		// This assignment must come before SetBindView("Sdk_Binding") below, which sets this
		// button's click handler.
		mBtnBind = UnityHelper.GetButton(transform, "bindAccount/btnBindAccount");
		UIButton btnInvite = UnityHelper.GetButton(transform, "btnInvite");
		EventDelegate.Add(btnInvite.onClick, delegate() {
			AudioManager.PlayButtonSound();
			InvideViewController.Show(transform.parent);
		});
		
		PlatformManager mPlatformManager = PlatformManager.GetInstance();
		// The platform sends binding results back through SetBindView, and it is also called here
		// once to set the initial state.
		mPlatformManager.Callback  = SetBindView;
		SetBindView("Sdk_Binding");

		UIButton btnHelper = UnityHelper.GetButton(transform, "btnHelper");
		UILabel lbSwitch = UnityHelper.GetLabel(btnHelper, "lbSwitch");
		string strClose = XmlModel.GetLanguage("com_off");
		string strOpen = XmlModel.GetLanguage("com_on");
		// A true flag shows the "com_on" text and false shows "com_off"; each click flips the
		// flag, relabels the button, and sends "ChangeHelperSetting" to GlobalModel observers.
		lbSwitch.text = !SettingConfig.isOpenHelper?  strClose: strOpen;

		EventDelegate.Add(btnHelper.onClick, delegate() {
			AudioManager.PlayButtonSound();
			SettingConfig.isOpenHelper = !SettingConfig.isOpenHelper;
			lbSwitch.text = !SettingConfig.isOpenHelper? strClose: strOpen;
			ModelManager.GetModel<GlobalModel>().NotifyAnObserver("ChangeHelperSetting");
		});

		UILabel lbHelperTitle = UnityHelper.GetLabel(btnHelper, "lbTitle");
		lbHelperTitle.text = XmlModel.GetLanguage("set_helper");

		UIButton btnTaskShotcut = UnityHelper.GetButton(transform, "btnTaskShotcut");
		UILabel lblTaskSwitch = UnityHelper.GetLabel(btnTaskShotcut, "lbSwitch");
		// Same pattern as the helper switch, driven by SettingConfig.isTaskShotcut and announced
		// as "ChangeTaskSetting".
		lblTaskSwitch.text = !SettingConfig.isTaskShotcut ? strClose : strOpen;

		EventDelegate.Add(btnTaskShotcut.onClick, delegate() {
			AudioManager.PlayButtonSound();
			SettingConfig.isTaskShotcut = !SettingConfig.isTaskShotcut;
			lblTaskSwitch.text = !SettingConfig.isTaskShotcut ? strClose : strOpen;
			ModelManager.GetModel<GlobalModel>().NotifyAnObserver("ChangeTaskSetting");
		});

		UILabel lbTaskTitle = UnityHelper.GetLabel(btnTaskShotcut, "lbTitle");
		lbTaskTitle.text = XmlModel.GetLanguage("set_task");
	}
	
	/// <summary>
	/// Only the event type is read; any type other than "Sdk_Binding" leaves the view unchanged.
	/// </summary>
	private void SetBindView(string eventType, object data=null){
		if(eventType == "Sdk_Binding"){
			// Tourist accounts get a bind action, while bound accounts get a return-to-login
			// action instead.
			bool isBind = Config.IsTourist;
			mInput.value = Config.UserAccount;
			mLbChangeServer.text = isBind? XmlModel.GetLanguage("set_bindaccount") : XmlModel.GetLanguage("set_changeserver");
			// Each "Sdk_Binding" event replaces the click handler, so only the latest state
			// drives the button.
			EventDelegate.Set(mBtnBind.onClick, delegate() {
				AudioManager.PlayButtonSound();
				if(isBind){
					OnReturnAccount();
				}else{
					GameManager.GetInstance().RetrunLogin();
				}
			});
		}
	}

	/// <summary>
	/// Called from the input's submit event and from the bind button when the account is a tourist
	/// account.
	/// </summary>
	private void OnReturnAccount() {
		AudioManager.PlayButtonSound();
		// The bind request is sent only for these two targets; on any other target nothing
		// happens.
		if (Config.Target == PlatformTarget.LordenixGoogle) {
			PlatformManager.GetInstance().ExtraFunction("Binding");
		}else if(Config.Target == PlatformTarget.LordenixAppStore){
			PlatformManager.GetInstance().ExtraFunction("3001");
		}
	}
}
