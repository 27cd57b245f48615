/*
 * Shows the outcome of a tavern challenge battle from a MapEmailValue: a win or lose title and
 * text, the reward items, and the attack and defense summaries drawn by two detail renderers on
 * the same mail data. The renderers report their list lengths through OnEventHandler, which keeps
 * both background sprites at one shared height. Clicking either close button, or anywhere on the
 * popup object, removes the popup through the popup manager.
 */
using System;
using UnityEngine;

public class TavernChallengeResultPopup : UIScriptBehaviour
{
	private UILabel mTitle;
	private UILabel mDesc;
	
	private UISprite mSprAttack;
	private UISprite mSprDefense;
	
	private UIMailBigMapDetailItemRenderer mAttackItem;
	private UIMailBigMapDetailItemRenderer mDefenseItem;
	
	private int mAkListCount;
	private int mDfListCount;
	
	protected override void Start ()
	{
		
		mTitle = UnityHelper.GetLabel (transform, "Title/Label");
		mDesc = UnityHelper.GetLabel (transform, "Reward/Label");
		
		mSprAttack = UnityHelper.GetSprite (transform, "BattleBrief/Attack");
		mSprDefense = UnityHelper.GetSprite (transform, "BattleBrief/Defense");
		mAttackItem = mSprAttack.GetComponent<UIMailBigMapDetailItemRenderer> ();
		mDefenseItem = mSprDefense.GetComponent<UIMailBigMapDetailItemRenderer> ();
		// The handlers are attached before SetData so that list-size events raised while the
		// renderers take their data are not missed.
		mAttackItem.eventHandler = OnEventHandler;
		mDefenseItem.eventHandler = OnEventHandler;

		SetData();
		
		mAttackItem.InvalidNow ();
		mDefenseItem.InvalidNow ();
		
		UIButton detail = UnityHelper.GetButton (transform, "Detail");
		UIButton close = UnityHelper.GetButton (transform, "Close");
		UIButton btnClose = UnityHelper.GetButton (transform, "Title/Close");
		UnityHelper.SetLabelText (detail.transform, "Label", "tavern_challenge_detail");
		UnityHelper.SetLabelText (close.transform, "Label", "tavern_challenge_close");
		EventDelegate.Add (detail.onClick, OnClickDetail);
		EventDelegate.Add (close.onClick, OnClickClose);
		EventDelegate.Add (btnClose.onClick, OnClickClose);
		UIEventListener.Get (gameObject).onClick = go => {
			OnClickClose ();
		};
		base.Start ();
	}
	
	private void OnEventHandler (string type, object data)
	{
		// Events are keyed by "ResetBackground" followed by the side. Each event updates only that
		// side's count, and the latest counts of both sides decide the height.
		if (type == "ResetBackground" + BattleSide.Attack) {
			mAkListCount = (int)data;
		} else if (type == "ResetBackground" + BattleSide.Defense) {
			mDfListCount = (int)data;
		}
		
		// The height is 234 plus 30 per row, with a minimum of 420, taken from the longer list and
		// copied to the other sprite. For example, 5 rows give 384, which is raised to 420; 8 rows
		// give 474 for both sprites.
		if (mAkListCount >= mDfListCount) {
			int height = 234 + mAkListCount * 30;
			mSprAttack.height = height <= 420 ? 420 : height;
			mSprDefense.height = mSprAttack.height;
		} else {
			int height = 234 + mDfListCount * 30;
			mSprDefense.height = height <= 420 ? 420 : height;
			mSprAttack.height = mSprDefense.height;
		}
	}
	
	private void SetData ()
	{
		MapEmailValue data = mData as MapEmailValue;
		mAttackItem.Data = data;
		
		// Only the defense renderer is marked as a hero challenge; both renderers get the same
		// mail value.
		mDefenseItem.IsHeroChallenge = true;
		mDefenseItem.Data = data;

		// winSide is appended to the language keys, so each outcome has its own title and text.
		mTitle.text = XmlModel.GetLanguage ("tavern_challenge_title" + data.winSide);
		mDesc.text = XmlModel.GetLanguage ("tavern_challenge_result" + data.winSide);
		
		GameObject po = AssetManager.LoadAtControls ("ItemItemRender");
		UIGrid grid = UnityHelper.Get<UIGrid> (transform, "Reward/Grid");
		// Rewards are '|'-separated, with ':' inside each item. Empty pieces, such as those from a
		// trailing '|' or an empty string, get no row; the rest are passed on with ':' turned into
		// ','.
		string[] reward = data.resinfo.Split ('|');
		for (int i = 0; i < reward.Length; i++) {
			if (reward [i] != string.Empty) {
				GameObject go = NGUITools.AddChild (grid.gameObject, po);
				UIItemItemRenderer render = go.GetComponent<UIItemItemRenderer> ();
				render.Data = reward [i].Replace (":", ",");
			}
		}
		grid.repositionNow = true;
	}
	
	private void OnClickDetail ()
	{
		MapEmailValue data = mData as MapEmailValue;
		AudioManager.PlayButtonSound ();
		MailBigMapBattleDetailPopup.Show (data, null, transform, true);
	}
	
	private void OnClickClose ()
	{
		AudioManager.PlayCloseSound ();
		PopupManager.RemovePopup (gameObject, true);
	}
}
