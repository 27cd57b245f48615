/*
 * Hospital popup for healing one wounded soldier type. The player picks a count with a slider or
 * +/- buttons, and the popup shows the food cost, resource cost, heal time and the gem price of an
 * instant heal. Show instantiates the prefab and then assigns mSoldierData and mTreatValue; Start
 * reads them, which works because Unity runs Start only after Show has returned. DisplayTreatView
 * recomputes the limits whenever TrainingModel fires "HospitalView", and a non-null payload closes
 * the popup instead. While an earlier heal is still counting down, clicking heal offers FastPopup,
 * whose "FastClearCD" and "CloseFastPopup" notifications are forwarded to the model or close this
 * popup.
 */
using UnityEngine;
using System;

public class TreatSoldierPopup: Popup {
	
	/// <summary>
	/// 默认的拉动一个数字所增加的兵力
	/// </summary>
	private const int DEFAULT_CHANGE = 1;
	
	/// <summary>
	/// 该兵种拥有数量
	/// </summary>
	[Tooltip("该兵种拥有数量")]
	[SerializeField]
	private UILabel mLbSoldierNum;
	
	/// <summary>
	/// 该兵种粮食消耗
	/// </summary>
	[SerializeField]
	[Tooltip("该兵种粮食消耗")]
	private UILabel mLbSoldierCost;
	
	/// <summary>
	/// 治疗兵种拖动条
	/// </summary>
	[SerializeField]
	[Tooltip("治疗兵种拖动条")]
	private UISlider mTreatSlider;
	
	/// <summary>
	/// 治疗兵种拖动条加按钮
	/// </summary>
	[SerializeField]
	[Tooltip("治疗兵种拖动条加按钮")]
	private UIButton mBtnAddSlider;
	
	/// <summary>
	/// 治疗兵种拖动条减按钮
	/// </summary>
	[Tooltip("治疗兵种拖动条减按钮")]
	[SerializeField]
	private UIButton mBtnSubSlider;
	
	/// <summary>
	/// 治疗兵种拖动条标签
	/// </summary>
	[SerializeField]
	[Tooltip("治疗兵种拖动条标签")]
	private UILabel mLbSlider;
	
	/// <summary>
	/// 立刻治疗按钮
	/// </summary>
	[SerializeField]
	[Tooltip("立刻治疗按钮")]
	private UIButton mBtnInmidiate;
	
	/// <summary>
	/// 立刻治疗按钮标签
	/// </summary>
	[SerializeField]
	[Tooltip("立刻治疗按钮标签")]
	private UILabel mLbInmidiate;
	
	/// <summary>
	/// 治疗按钮
	/// </summary>
	[SerializeField]
	[Tooltip("治疗按钮")]
	private UIButton mBtnTreat;
	
	/// <summary>
	/// 治疗按钮标签
	/// </summary>
	[Tooltip("治疗按钮标签")]
	[SerializeField]
	private UILabel mLbTreat;
	
	/// <summary>
	/// 治疗时间消耗标签
	/// </summary>
	[Tooltip("治疗时间消耗标签")]
	[SerializeField]
	private UILabel mLbClock;
	
	/// <summary>
	/// 治疗的兵种数据
	/// </summary>
	private ArenaTrainSoldierValue mSoldierData;
	
	/// <summary>
	/// 治疗出营的兵种数据
	/// </summary>
	private ArenaTrainValue mTreatValue;
	
	/// <summary>
	/// 还需要的时间
	/// </summary>
	private TimeValue mCountTime;
	
	/// <summary>
	/// 立刻治疗应当花费的元宝数
	/// </summary>
	private int mImmidiateCost;
	
	/// <summary>
	/// mGemCalculater prices the heal time and mCoinCalculater, built with true, prices the
	/// resource amount. Their sum is the instant-heal cost.
	/// </summary>
	private CDGemCost mGemCalculater;
	
	private CDGemCost mCoinCalculater;
	private UserValue mUserData;
	private TrainingModel mModel;
	
	private GlobalModel mGlobalModel;
	
	/// <summary>
	/// Currently selected count, kept within 0..MAX_TREAT_NUM by both slider handlers.
	/// </summary>
	private int mSliderNum;
	
	/// <summary>
	/// Upper bound for the selection: the smaller of the wounded count and how many heals the
	/// user's resource can pay for.
	/// </summary>
	private int MAX_TREAT_NUM;
	
	protected override void Start() {
		mModel = ModelManager.GetModel<TrainingModel>();
		mModel.AddObserver("HospitalView", DisplayTreatView);
		mGlobalModel = GlobalModel.GetInstance();
		mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
		mGlobalModel.AddObserver("CloseFastPopup", OnCloseFast);
		mGemCalculater = new CDGemCost(false);
		mCoinCalculater = new CDGemCost(true);
		
		UIButton closeButton = UnityHelper.GetButton(transform, "background/btnCloce");
		EventDelegate.Add(closeButton.onClick, OnClose);
		
		UIEventListener.Get(gameObject).onClick = (go) => {
			OnClose();
		};
		
		UILabel lbTitle = UnityHelper.GetLabel(transform, "background/lbTitle");
		lbTitle.text = XmlModel.GetLanguage("arena_treat_popup_title");
		
		UILabel imidiateLabel = UnityHelper.GetLabel(mBtnInmidiate, "lbName");
		imidiateLabel.text = XmlModel.GetLanguage("arena_treat_imitate");
		
		UILabel treatLabel = UnityHelper.GetLabel(mBtnTreat, "lbName");
		treatLabel.text = XmlModel.GetLanguage("arena_treat");
		
		UISprite soldierBackground = UnityHelper.GetSprite(transform, "background/SoldierBackground");
		// mSoldierData must already be assigned by Show before this line runs.
		soldierBackground.spriteName = mSoldierData.LevelBackground;
		UILabel lbSoldierName = UnityHelper.GetLabel(soldierBackground, "lbName");
		lbSoldierName.text = mSoldierData.xml.name;
		UISprite soldier = UnityHelper.GetSprite(soldierBackground, "Soldier");
		soldier.spriteName = mSoldierData.xml.photo;
		
		UILabel lbAtk = UnityHelper.GetLabel(transform, "background/SoldierData/lbAtk");
		lbAtk.text = mSoldierData.xml.s_atk.ToString();
		UILabel lbHp = UnityHelper.GetLabel(transform, "background/SoldierData/lbHp");
		lbHp.text = mSoldierData.xml.s_hp.ToString();
		UILabel lbWeight = UnityHelper.GetLabel(transform, "background/SoldierData/lbWeight");
		lbWeight.text = mSoldierData.xml.s_weight.ToString();
		
		UnityHelper.GetLabel(lbAtk, "lbTitle").text = XmlModel.GetLanguage("arena_atk");
		UnityHelper.GetLabel(lbHp, "lbTitle").text = XmlModel.GetLanguage("arena_hp");
		UnityHelper.GetLabel(lbWeight, "lbTitle").text = XmlModel.GetLanguage("arena_weight");
		
		UILabel specialLabel = UnityHelper.GetLabel(transform, "background/TreatView/DescInfo/lbSpecial");
		specialLabel.text = string.Format(XmlModel.GetLanguage("arena_special"), mSoldierData.xml.info);
		
		mUserData = GlobalModel.GetInstance().User;
		
		mCountTime = new TimeValue();
		
		UISprite sprType = UnityHelper.GetSprite(mBtnTreat, "Icon");
		sprType.spriteName = mSoldierData.xml.TreatCostTypeString;
		sprType.gameObject.SetActive(true);
		
		EventDelegate.Add(mBtnAddSlider.onClick, () => {
			OnChangeSlider(DEFAULT_CHANGE);
		});
		EventDelegate.Add(mBtnSubSlider.onClick, () => {
			OnChangeSlider(-DEFAULT_CHANGE);
		});
		EventDelegate.Add(mBtnInmidiate.onClick, () => {
			OnClickTreat(1);
		});
		EventDelegate.Add(mBtnTreat.onClick, () => {
			OnClickTreat(0);
		});
		
		EventDelegate.Add(mTreatSlider.onChange, OnSliderChange);
		
		// Runs after the slider's onChange handler is registered, so the slider value set inside
		// DisplayTreatView reaches OnSliderChange.
		DisplayTreatView();
		
		UIButton infoButton = UnityHelper.GetButton(transform, "background/TreatView/btnTips");
		EventDelegate.Add(infoButton.onClick, () => {
			AudioManager.PlayButtonSound();
			
			LabelScrollPopup.Show(
				XmlModel.GetLanguage("arena_treat_info_data"), 
				XmlModel.GetLanguage("arena_treat_info"));
		});
	}
	
	private void DisplayTreatView(object obj = null) {
		if (null != obj) {
			OnClose();
			return;
		}
		int treatNum = mSoldierData.data.num;
		mLbSoldierNum.text = StringHelper.FormatNumber(treatNum);
		
		// Integer division floors the affordable count. For example, 250 of the resource at
		// PerTreatCoin 100 affords 2, so with 5 wounded the limit is 2.
		int availableSoldierTreat = Math.Min(treatNum, mUserData.GetResource(mSoldierData.xml.TreatCostType) / mSoldierData.xml.PerTreatCoin);
		
		bool mNoResource = 0 == availableSoldierTreat;
		mBtnAddSlider.isEnabled = mBtnSubSlider.isEnabled = mBtnInmidiate.isEnabled = mBtnTreat.isEnabled = !mNoResource;
		mTreatSlider.enabled = !mNoResource;
		
		// With nothing affordable, every control is disabled and the slider is zeroed, and
		// OnSliderChange is called directly to refresh the labels.
		if (mNoResource) {
			mSliderNum = MAX_TREAT_NUM = 0;
			mTreatSlider.value = 0f;
			OnSliderChange();
		} else {
			// If the slider already sits at 1, OnSliderChange is called directly so the labels
			// pick up the new maximum. Otherwise, moving the value to 1 reaches OnSliderChange
			// through onChange.
			if (1f == mTreatSlider.value) {
				MAX_TREAT_NUM = availableSoldierTreat;
				OnSliderChange();
			} else {
				MAX_TREAT_NUM = availableSoldierTreat;
				mTreatSlider.value = 1f;
			}
		}
		
		// Uses the same formula as OnSliderChange: count times time, truncated, plus one. For
		// example, 3 soldiers at time 2.5 give 8, and a zero count or zero time gives 0.
		mImmidiateCost = mGemCalculater.CalculateCostAll(0 != mSliderNum && 0f != mSoldierData.xml.time ? (int)(mSliderNum * mSoldierData.xml.time) + 1 : 0)
			+ mCoinCalculater.CalculateCostAll(mSliderNum * mSoldierData.xml.PerTreatCoin);
		mLbInmidiate.text = mImmidiateCost.ToString();
	
		// A non-zero countTime means a heal is already running, so the remaining time is rebuilt
		// from the count being healed for this soldier id.
		if (0 != mTreatValue.countTime) {
			mCountTime.SetTime((int)(mTreatValue.GetTreatNum(mSoldierData.id) * mSoldierData.xml.time) + 1);
		}
		
		// The pending tick is removed first, so repeated refreshes never stack several countdowns.
		UpdateManager.GetInstance().RemoveDelayCall(CounterTreat);
		if (!mCountTime.IsEqualZero()) {
			UpdateManager.GetInstance().DelayCall(CounterTreat, 1f);
		}
	}
	
	/// <summary>
	/// Decrements once per second and reschedules itself until the time reaches zero.
	/// </summary>
	private void CounterTreat() {
		--mCountTime;
		if (!mCountTime.IsEqualZero()) {
			UpdateManager.GetInstance().DelayCall(CounterTreat, 1f);
		}
	}
	
	/// <summary>
	/// Int32.MinValue marks num2 as absent, and the language string is then formatted with one
	/// number instead of two.
	/// </summary>
	private string FormatString(string xmlString, int num1, int num2 = Int32.MinValue) {
		if (Int32.MinValue == num2) {
			return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1));
		}
		return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1), StringHelper.FormatNumber(num2));
	}
	
	private void OnChangeSlider(int num) {
		AudioManager.PlayButtonSound();
		int newNum = mSliderNum + num;
		if (0 > newNum) {
			newNum = 0;
		}
		if (MAX_TREAT_NUM < newNum) {
			newNum = MAX_TREAT_NUM;
		}
		mSliderNum = newNum;
		// Converts the count back to a slider fraction (3 of 12 gives 0.25), and that change then
		// reaches OnSliderChange.
		mTreatSlider.value = (float)newNum / (float)MAX_TREAT_NUM;
	}
	
	private void OnSliderChange() {
		float newNum = mTreatSlider.value * MAX_TREAT_NUM;
		// mSliderNum only follows the slider when it has moved by at least one whole soldier or
		// reached 0. This keeps the count set by OnChangeSlider when the fraction maps back to it,
		// e.g. 0.25*12 keeps 3.
		if (Math.Abs(newNum - (float)mSliderNum) >= DEFAULT_CHANGE || 0f == newNum) {
			mSliderNum = (int)newNum;
		}
		
		// Food cost is count times military, truncated to int.
		mLbSoldierCost.text = FormatString("arena_cost", (int)(mSliderNum * mSoldierData.xml.military));
		mLbSlider.text = FormatString("arena_format", mSliderNum, MAX_TREAT_NUM);
		
		mLbTreat.text = StringHelper.FormatNumber(mSliderNum * mSoldierData.xml.PerTreatCoin);
		
		mLbClock.text = TimeValue.FormatPrint(0 != mSliderNum ? (int)(mSliderNum * mSoldierData.xml.time) + 1 : 0, true);
		
		mImmidiateCost = mGemCalculater.CalculateCostAll(0 != mSliderNum && 0f !=  mSoldierData.xml.time ? (int)(mSliderNum * mSoldierData.xml.time) + 1 : 0)
			+ mCoinCalculater.CalculateCostAll(mSliderNum * mSoldierData.xml.PerTreatCoin);
		mLbInmidiate.text = mImmidiateCost.ToString();
	}
	
	/// <summary>
	/// 请求立刻治疗一定的兵种
	/// </summary>
	private void OnClickTreat(int fast = 0) {
		AudioManager.PlayButtonSound();
		// A heal is requested only when no countdown is running. Otherwise the player is offered
		// FastPopup to finish the current heal.
		if (mCountTime.IsEqualZero()) {
			if (0 != fast) {
				// An instant heal needs mImmidiateCost gold. If the user is short, the alert's
				// right button closes this popup and opens the Pay module.
				if (mUserData.gold < mImmidiateCost) {
					//弹出充值提示
					Alert.Show(XmlModel.GetLanguage("under_payTip"), XmlModel.GetLanguage("com_tips"), Alert.ALERT_TWO_BUTTON, null,
				           (select) => {
								if (Alert.RIGHT == select) {
									OnClose();
									ModuleManager.Show("Pay");	
								}
				           });
				} else {
					GoldAlert.Show(SettingConfig.isGoldTreatSoldier, 
								String.Format(XmlModel.GetLanguage("arena_treat_gem_confirm"), mImmidiateCost),
								XmlModel.GetLanguage("com_tips"), Alert.ALERT_TWO_BUTTON,
								null, 
								(detail) => {
						                if (Alert.RIGHT == detail) {
						                    // The request string is "id:count", for example "12:5"
						                    // for 5 soldiers of id 12, and fast is 1 here.
						                    mModel.TrainSoldier(string.Format("{0}:{1}", mSoldierData.id, mSliderNum), mSliderNum, EArenaType.Hospital, fast);
						                }
					                });
				}
			} else {
				// A normal heal, with fast 0, is sent without confirmation.
				mModel.TrainSoldier(string.Format("{0}:{1}", mSoldierData.id, mSliderNum), mSliderNum, EArenaType.Hospital, fast);
			}
		} else {
			Alert.Show(XmlModel.GetLanguage("arena_fast_text_treat"), XmlModel.GetLanguage("com_tips"), Alert.ALERT_TWO_BUTTON, null,
				(select) => {
					if (Alert.RIGHT == select) {
						// Passes the remaining seconds of the running heal to FastPopup.
						FastPopup.Show(mCountTime.AllSecond, mSoldierData.xml.name, Int32.MinValue, Int32.MinValue, true, EFastType.Normal);
					}
				}, XmlModel.GetLanguage("arena_fast_confirm"), XmlModel.GetLanguage("arena_fast_return"));
		}
	}
	
	private void OnFastClearCD(object obj) {
		SFastClearCD data = (SFastClearCD)obj;
		// Forwards the item choice made in FastPopup to the model's hospital speed-up.
		mModel.FastSoldierProcess(EArenaType.Hospital, data.itemID, data.number, data.buyFlag);
	}
	
	private void OnCloseFast(object obj) {
		OnClose();
	}
	
	protected override void OnClose() {
		if (null != mModel) {
			mModel.RemoveObserver("HospitalView", DisplayTreatView);
		}
		if (null != mGlobalModel) {
			mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
			mGlobalModel.RemoveObserver("CloseFastPopup", OnCloseFast);
		}
		// Stops the countdown so CounterTreat never runs after the popup closes.
		UpdateManager.GetInstance().RemoveDelayCall(CounterTreat);
		base.OnClose();
		// The close sound is skipped while another effect is playing.
		if (!AudioManager.GetInstance().isPlayingEffect) {
			AudioManager.PlayCloseSound();
		}
	}
	
	public static void Show(ArenaTrainSoldierValue soldierData, ArenaTrainValue treatValue) {
		GameObject go = AssetManager.LoadAtModule("TreatSoldierPopup", "Training");
		if (null == go) {
			return;
		}
		GameObject popupGO = GameObject.Instantiate(go) as GameObject;
		PopupManager.AddPopup(popupGO);
		// The fields are set after AddPopup but before Start runs, and Start reads them.
		TreatSoldierPopup popup = popupGO.GetComponent<TreatSoldierPopup>();
		popup.mSoldierData = soldierData;
		popup.mTreatValue = treatValue;
	}
}
