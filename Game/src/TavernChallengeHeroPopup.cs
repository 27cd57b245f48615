/*
 * Shows one tavern hero challenge. Start looks up the widgets, sets the fixed texts, loads the
 * reward and soldier row prefabs and subscribes to the global model's "UpdateResource"
 * notification; CommitData then fills the view from the TavernChallengeHeroValue in mData. Reward
 * and soldier rows are pooled: each commit adds only the rows that are missing and hides any
 * extras, because closing only deactivates the object and it can be filled again later. Fight and
 * Sweep first check the remaining attempts, then open the expedition or sweep popup under the same
 * parent, pass it the same data and hide this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TavernChallengeHeroPopup : UIScriptBehaviour
{
	private UITexture mBody;
	private UISprite mCareer;
	private UILabel mName;
	private UILabel mPower;
	private UILabel mOrders;
	private UILabel mTimes;
	private UIButton mFight;
	private UIButton mSweep;
	private GameObject mRewardPrefab;
	private UIGrid mRewardGrid;
	/// <summary>
	/// Pool of reward rows that only grows; CommitData hides the entries past the current reward
	/// count rather than destroying them.
	/// </summary>
	private List<UIItemRenderer> mRewardRenders;
	private GameObject mSoldierPrefab;
	private UIGrid mSoldierGrid;
	private List<UITavernChallengeSoldierRender> mSoldiers;
	private GlobalModel mGlobalModel;
	protected override void Start ()
	{
		GameObject canvas = UnityHelper.GetObject (transform, "Canvas");
		
		UILabel label = UnityHelper.GetLabel (canvas, "Title/Label");
		label.text = XmlModel.GetLanguage ("tavern_challenge_title");
		label = UnityHelper.GetLabel (canvas, "Soldiers/Title/Label");
		label.text = XmlModel.GetLanguage ("tavern_challenge_budui");
		
		GameObject hero = UnityHelper.GetObject (canvas, "Hero");
		mBody = UnityHelper.Get<UITexture> (hero, "Body");
		mCareer = UnityHelper.GetSprite (hero, "Career");
		mName = UnityHelper.GetLabel (hero, "Name");
		mPower = UnityHelper.GetLabel (hero, "Power");
		
		GameObject right = UnityHelper.GetObject (canvas, "Reward");
		mOrders = UnityHelper.GetLabel (right, "Orders/Label");
		mTimes = UnityHelper.GetLabel (right, "Times/Label");
		label = UnityHelper.GetLabel (canvas, "Reward/Label");
		label.text = XmlModel.GetLanguage ("tavern_challenge_reward");
		
		
		mRewardPrefab = AssetManager.LoadAtControls ("ItemItemRender");
		mRewardGrid = UnityHelper.Get<UIGrid> (right, "Grid");
		mRewardRenders = new List<UIItemRenderer> ();
		
		mSoldierPrefab = AssetManager.LoadAtModule ("TavernChallengeSoldierRender", "Tavern");
		mSoldierGrid = UnityHelper.Get<UIGrid> (canvas, "Soldiers/Grid");
		mSoldiers = new List<UITavernChallengeSoldierRender> ();
		
		mFight = UnityHelper.GetButton (right, "Fight");
		mSweep = UnityHelper.GetButton (right, "Sweep");
		UnityHelper.SetLabelText (mFight.transform, "Label", "tavern_challenge_fight");
		UnityHelper.SetLabelText (mSweep.transform, "Label", "tavern_challenge_sweep");
		UnityHelper.SetLabelText (right.transform, "Times", "tavern_challenge_cishu");
		UnityHelper.SetLabelText (canvas.transform, "Soldiers/Label", "tavern_challenge_tips2");
		
		UIButton close = UnityHelper.GetButton (canvas, "btnClose");
		
		EventDelegate.Add (UnityHelper.GetButton (right, "Orders/Add").onClick, OnGotoOrder);
		EventDelegate.Add (mFight.onClick, OnClickFight);
		EventDelegate.Add (mSweep.onClick, OnClickSweep);
		EventDelegate.Add (close.onClick, OnClickClose);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel> ();

		// The model is kept in a field so OnDestroy can unsubscribe; whenever resources change,
		// OnUpdateOrder refreshes the order text.
		mGlobalModel.AddObserver("UpdateResource", new NotificationObserver(OnUpdateOrder));
		
		base.Start ();	
	}
	
	protected override void CommitData ()
	{
		TavernChallengeHeroValue value = mData as TavernChallengeHeroValue;
		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (value.id);
		XmlHero hero = XmlModel.Get<XmlHero> (challenge.hero_id);
		// The allowed attempts grow by three for every ten levels, rounding up: level 25 gives
		// ceil(2.5) = 3, so 9; level 10 gives 3; level 11 gives 6.
		int totalNum = 3 * Mathf.CeilToInt(GlobalModel.GetUser().level / 10.0f);
		mBody.mainTexture = AssetManager.Load<Texture> (AssetURI.GetHeroBodyPath (hero.body_photo_id));
		mBody.MakePixelPerfect ();
		mCareer.spriteName = hero.arms_id.ToString ();
		mName.text = challenge.name;
		mPower.text = challenge.power_num.ToString ();
		mOrders.text = mGlobalModel.User.orders + "/" + challenge.cost_energy;
		mTimes.text = value.num + "/" + totalNum;
		// The remaining attempts turn red once they reach zero or below.
		mTimes.color = value.num <= 0 ? Color.red : Color.white;
		
		// is_fight decides which action is offered: 1 shows only Fight, 2 shows only Sweep, and
		// any other value shows neither.
		mFight.gameObject.SetActive (value.is_fight == 1);
		mSweep.gameObject.SetActive (value.is_fight == 2);
		
		// Rewards are '|'-separated underscore triples, and a coin entry scaled by the player's
		// level is appended. For example, level 20 with coin_num 50 adds "2_1_1000", which the
		// renderer receives as "2,1,1000".
		List<string> rewards = new List<string> (challenge.reward_client.Split ('|'));
		rewards.Add ("2_1_" + mGlobalModel.User.level * challenge.coin_num);
		// Only the rows the pool lacks are created. With 3 pooled rows and 5 rewards, two are
		// added; with 5 pooled and 3 rewards, none are added and the next loop hides the last two.
		for (int i=mRewardRenders.Count; i<rewards.Count; i++) {
			GameObject go = NGUITools.AddChild (mRewardGrid.gameObject, mRewardPrefab);
			UIItemItemRenderer render = go.GetComponent<UIItemItemRenderer> ();
			render.eventHandler = OnClickReward;
			mRewardRenders.Add (render);
		}
		for (int i=0; i<mRewardRenders.Count; i++) {
			mRewardRenders [i].gameObject.SetActive (i < rewards.Count);
			if (i < rewards.Count) {
				mRewardRenders [i].Data = rewards [i].Replace ("_", ",");
			}
		}
		// The grid is asked to reposition because rows may have been shown, hidden or added.
		mRewardGrid.repositionNow = true;
		// Soldier rows use the same grow-and-hide pooling, one row per '|'-separated army entry,
		// and each row gets the raw string.
		string[] armys = challenge.army.Split ('|');
		for (int i=mSoldiers.Count; i<armys.Length; i++) {
			GameObject go = NGUITools.AddChild (mSoldierGrid.gameObject, mSoldierPrefab);
			UITavernChallengeSoldierRender render = go.GetComponent<UITavernChallengeSoldierRender> ();
			mSoldiers.Add (render);
		}
		for (int i=0; i<mSoldiers.Count; i++) {
			mSoldiers [i].gameObject.SetActive (i < armys.Length);
			if (i < armys.Length) {
				mSoldiers [i].Data = armys [i];
			}
		}
		mSoldierGrid.repositionNow = true;
	}
	
	private void OnDestroy ()
	{
		// mGlobalModel is only set in Start, so a popup destroyed before Start ran has nothing to
		// unsubscribe.
		if (null != mGlobalModel) {
			mGlobalModel.RemoveObserver ("UpdateResource", new NotificationObserver (OnUpdateOrder));
		}
	}
	
	private void OnUpdateOrder (object data)
	{
		// A resource update only changes the order count, so only that label is rebuilt from the
		// current user and the challenge cost.
		TavernChallengeHeroValue value = mData as TavernChallengeHeroValue;
		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (value.id);
		mOrders.text = mGlobalModel.User.orders + "/" + challenge.cost_energy;
	}
	
	private void OnClickFight ()
	{
		TavernChallengeHeroValue data = mData as TavernChallengeHeroValue;
		// The attempt check runs first, so when no attempts are left a shortage of orders is never
		// reported.
		if (data.num <= 0) {
			LabelAlert.Show (XmlModel.GetLanguage ("tavern_challenge_cishuyongwan"), null, 1.5f, 888);
			return;
		}
		XmlHeroChallenge challenge = XmlModel.Get<XmlHeroChallenge> (data.id);
		// If orders are short, the purchase popup opens and this popup stays open. Otherwise the
		// expedition popup is created under this popup's parent, given the same data, and this
		// popup is hidden.
		if (GlobalModel.GetUser().orders < challenge.cost_energy) {
			BuyOrdersPopup.Show();
		} else {
			GameObject ghost = AssetManager.LoadAtModule ("TavernChallengeExpeditionPopup", "Tavern");
			GameObject obj = NGUITools.AddChild (transform.parent.gameObject, ghost);
			obj.transform.localPosition = new Vector3 (-100.0f, 40.0f);
			TavernChallengeExpeditionPopup popup = obj.GetComponent<TavernChallengeExpeditionPopup> ();
			popup.Data = mData;
			OnClickClose ();
		}
	}
	
	private void OnClickSweep ()
	{
		// Unlike Fight, this path does no order check; the sweep popup checks orders on each of
		// its buttons, for one run or several.
		TavernChallengeHeroValue data = mData as TavernChallengeHeroValue;
		if (data.num <= 0) {
			LabelAlert.Show (XmlModel.GetLanguage ("tavern_challenge_cishuyongwan"), null, 1.5f, 888);
			return;
		}
		GameObject go = AssetManager.LoadAtModule ("TavernChallengeSweepPopup", "Tavern");
		GameObject obj = NGUITools.AddChild (transform.parent.gameObject, go);
		obj.transform.localPosition = new Vector3 (-100.0f, 40.0f);
		TavernChallengeSweepPopup popup = obj.GetComponent<TavernChallengeSweepPopup> ();
		// The Data setter only stores the value, so InvalidNow is called on the new popup right
		// after it.
		popup.Data = data;
		popup.InvalidNow ();
		OnClickClose ();
	}
	
	private void OnClickClose ()
	{
		// This only deactivates the object: the observer and the pooled rows stay, so the popup
		// can be reused and committed again.
		gameObject.SetActive (false);
	}
	
	private void OnClickReward (string type, object data)
	{
		AudioManager.PlayButtonSound ();
		// A reward row calls back with its item data, which is shown in the item description
		// popup.
		ItemDescPopup.Show (data, null, 1);
	}
	
	private void OnGotoOrder ()
	{
		BuyOrdersPopup.Show ();
	}
}
