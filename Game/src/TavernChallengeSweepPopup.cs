/*
 * Runs one or several sweeps of a tavern hero challenge. Start wires the buttons and subscribes to
 * the tavern model's sweep notifications, CommitData works out how many runs the player can
 * afford, and the buttons ask the model to sweep. On success the returned rewards are replayed one
 * row every half second by a timer, followed by a closing row, after which the buttons are enabled
 * again if runs remain. Close is disabled while a request is pending and enabled again on success
 * or failure; closing stops the timer and removes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class TavernChallengeSweepPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Number of runs offered by the multi-run button; it starts at 10 and is recomputed in
	/// CommitData and after each sweep.
	/// </summary>
	private int mTimes = 10;
	private TavernModel mModel;
	private TavernChallengeHeroValue mData;
	
	/// <summary>
	/// Playback state for the last sweep: rewards holds the server's results, playTimes is the
	/// reward count plus one closing row, and index counts timer ticks.
	/// </summary>
	private TavernChallengeSweepValue[] rewards;
	private int playTimes;
	private int index;

	private UILabel mLblTitle;
	private UILabel mLblOne;
	private UILabel mLblTen;
	private UILabel mLblTips;

	private UIButton mBtnClose;
	private UIButton mBtnOne;
	private UIButton mBtnTen;

	private UIScrollView mScrollView;
	private UIRenderLayoutBox mLayOut;

	private List<UITavernChallengeSweepRender> mRenders;
	private GameObject mRenderPrefab;
	
	protected override void Start ()
	{
		mModel = ModelManager.GetModel <TavernModel> ();
		mModel.AddObserver ("ChallengeSweepSucceed", OnSweepSucceed);//扫荡成功
		mModel.AddObserver ("ChallengeSweepFailed", OnSweepFailed);	// 扫荡失败

		mLblTitle = UnityHelper.GetLabel (transform, "Title");
		mLblOne = UnityHelper.GetLabel (transform, "Btn_one/Label");
		mLblTen = UnityHelper.GetLabel (transform, "Btn_ten/Label");
		mLblTips = UnityHelper.GetLabel (transform, "Lbl_tips");

		mLblTitle.text = XmlModel.GetLanguage ("expedition_sweep");
		mLblOne.text = XmlModel.GetLanguage ("expedition_sweepOne");
		mLblTips.text = XmlModel.GetLanguage ("tavern_challenge_saodaotips");

		mBtnClose = UnityHelper.GetButton (transform, "Btn_close");
		mBtnOne = UnityHelper.GetButton (transform, "Btn_one");
		mBtnTen = UnityHelper.GetButton (transform, "Btn_ten");

		EventDelegate.Add (mBtnClose.onClick, OnClickClose);
		EventDelegate.Add (mBtnOne.onClick, OnClickOne);
		EventDelegate.Add (mBtnTen.onClick, OnClickTen);

		mScrollView = UnityHelper.Get<UIScrollView> (transform, "ListSweep");
		mLayOut = UnityHelper.Get<UIRenderLayoutBox> (transform, "ListSweep/List");
		mRenderPrefab = AssetManager.LoadAtModule ("TavernChallengeSweepRender", "Tavern");

		mRenders = new List<UITavernChallengeSweepRender> ();

		base.Start ();
	}
	
	private void OnClickOne ()
	{
		AudioManager.PlayButtonSound ();
		if (mData.num <= 0) {
			LabelAlert.Show (XmlModel.GetLanguage ("tavern_challenge_cishuyongwan"), null, 1.5f, 888);
			return;
		}
		TavernChallengeHeroValue data = mData;
		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (data.id);
		// One run costs cost_energy orders; with too few, the purchase popup opens and no request
		// is sent.
		if (GlobalModel.GetUser().orders < challenge.cost_energy) {
			BuyOrdersPopup.Show();
		} else {
			// Close stays disabled until the model reports success or failure.
			mBtnClose.isEnabled = false;
			mModel.DoChallengeSweep (mData.id, 1);
		}
	}
	
	private void OnClickTen ()
	{
		AudioManager.PlayButtonSound ();
		if (mData.num <= 0) {
			LabelAlert.Show (XmlModel.GetLanguage ("tavern_challenge_cishuyongwan"), null, 1.5f, 888);
			return;
		}
		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (mData.id);
		// The multi-run check uses the full cost of mTimes runs; for example, 7 runs at 6 orders
		// need 42.
		if (GlobalModel.GetUser().orders < challenge.cost_energy * mTimes) {
			BuyOrdersPopup.Show();
		} else {
			mBtnClose.isEnabled = false;
			mModel.DoChallengeSweep (mData.id, mTimes);
		}
	}

	private void OnSweepSucceed (object data)
	{
		mLblTips.gameObject.SetActive (false);

		// Any playback still running from an earlier sweep is stopped before its state is
		// replaced.
		UpdateManager.GetInstance ().RemoveTimerHandler (UpdatePlayTimer);

		// The payload's "data" entry is cast to the reward array, and playTimes adds one extra
		// tick for the closing row.
		rewards = (TavernChallengeSweepValue[])(data as ASObject)["data"];
		playTimes = rewards.Length + 1;
		index = 0;

		// Rows from the previous sweep are destroyed, and the list is moved back to its start
		// position before new rows are added.
		if (null != mRenders && mRenders.Count > 0) {
			for (int i=0; i<mRenders.Count; i++) {
				Destroy (mRenders [i].gameObject);
			}
			mRenders.Clear ();
		}

		mLayOut.transform.localPosition = new Vector3 (0, 142);
		mLayOut.Layout ();

		// The first row appears at once; the timer then adds the rest every 0.5 seconds.
		UpdatePlayTimer ();

		UpdateManager.GetInstance ().AddTimerHandler (UpdatePlayTimer, 0.5f, -1);

		// Both sweep buttons stay disabled during playback; UpdatePlayTimer enables them again
		// after the closing row.
		mBtnOne.isEnabled = false;
		mBtnTen.isEnabled = false;

		mBtnClose.isEnabled = true;

		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (mData.id);
		// This is the same cap as in CommitData, recomputed with the user's current orders.
		mTimes = Mathf.Min (10, Mathf.Min (mData.num, GlobalModel.GetUser().orders / challenge.cost_energy));
		mLblTen.text = string.Format (XmlModel.GetLanguage ("expedition_sweepTen"), mTimes);
	}

	private void OnSweepFailed (object data)
	{
		mBtnClose.isEnabled = true;
	}

	private void UpdatePlayTimer ()
	{
		// Trace with 3 rewards, so playTimes is 4: ticks 1 to 3 add rows for rewards[0] to
		// rewards[2], tick 4 adds the closing row and removes the timer, and any later tick would
		// only remove it again.
		index++;
		if (index > playTimes) {
			UpdateManager.GetInstance().RemoveTimerHandler (UpdatePlayTimer);
		} else if (index == playTimes) {
			TavernChallengeRewardValue data = new TavernChallengeRewardValue ();
			// The closing row carries index + 10000 and no rewards, which sets it apart from the
			// numbered reward rows.
			data.index = index + 10000;
			OnRecvSucceed (data);

			// The buttons come back only if mTimes, as recomputed in OnSweepSucceed, is above
			// zero.
			mBtnOne.isEnabled = mTimes > 0;
			mBtnTen.isEnabled = mTimes > 0;
			
			UpdateManager.GetInstance().RemoveTimerHandler (UpdatePlayTimer);
		} else {
			TavernChallengeRewardValue data = new TavernChallengeRewardValue ();
			data.index = index;
			data.rewards = rewards [index - 1];
			OnRecvSucceed (data);
		}
	}

	private void OnRecvSucceed (TavernChallengeRewardValue data)
	{
		// Each row is created, given its data and validated at once, then the layout is rebuilt so
		// its bounds include the new row.
		GameObject go = NGUITools.AddChild (mLayOut.gameObject, mRenderPrefab);
		UITavernChallengeSweepRender render = go.GetComponent<UITavernChallengeSweepRender> ();
		mRenders.Add (render);
		
		render.Data = data;
		render.Validate ();

		mLayOut.Layout ();
		
		UpdateScroll ();
	}

	private void UpdateScroll ()
	{
		// The bounds are invalidated before dragging because the content has just grown; which
		// branch runs depends on whether the list is taller than 450 units.
		if (mLayOut.bounds.size.y > 450) {
			Vector2 pivotOffset = NGUIMath.GetPivotOffset (UIWidget.Pivot.BottomLeft);
			mScrollView.InvalidateBounds ();
			mScrollView.SetDragAmount (pivotOffset.x, (1.0f - pivotOffset.y), false);
		} else {
			Vector2 pivotOffset = NGUIMath.GetPivotOffset (UIWidget.Pivot.TopLeft);
			mScrollView.InvalidateBounds ();
			mScrollView.SetDragAmount (pivotOffset.x, pivotOffset.y, false);
		}
	}

	/**
	 * 提交数据
	 * 1. 更新UI
	 */
	protected override void CommitData ()
	{
		if(mData != null) {
			//计算可用次数
			XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (mData.id);
			// Affordable runs are capped at 10, at the remaining attempts, and at the whole runs
			// the orders can pay for (integer division). For example, num 7, orders 45 and cost 6
			// give min(10, 7, 7) = 7.
			mTimes = Mathf.Min (10, Mathf.Min (mData.num, GlobalModel.GetUser().orders / challenge.cost_energy));
			mLblTen.text = string.Format (XmlModel.GetLanguage ("expedition_sweepTen"), mTimes);
			// With zero affordable runs, both buttons are disabled.
			mBtnOne.isEnabled = mTimes > 0;
			mBtnTen.isEnabled = mTimes > 0;
		}
	}
	
	private void Open (Transform parent = null)
	{
		PopupManager.AddPopup (gameObject, true, true, parent);
	}
	
	private void OnClickClose ()
	{
		AudioManager.PlayCloseSound ();
		// The playback timer is removed so it stops adding rows once the popup is removed.
		UpdateManager.GetInstance ().RemoveTimerHandler (UpdatePlayTimer);
		PopupManager.RemovePopup (gameObject, true);
	}
	
	/// <summary>
	/// Setting Data only stores the value; the hero popup calls InvalidNow after setting it.
	/// </summary>
	public TavernChallengeHeroValue Data {
		get {
			return mData;
		}
		set {
			mData = value;
		}
	}

	protected void OnDestroy ()
	{
		// mModel is set in Start, so this guard covers a popup destroyed before Start ran.
		if (null != mModel) {
			mModel.RemoveObserver ("ChallengeSweepSucceed", OnSweepSucceed);
			mModel.RemoveObserver ("ChallengeSweepFailed", OnSweepFailed);
		}
	}
}
