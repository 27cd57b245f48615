/*
 * Shows a reward popup loaded from the Quest module. In auto mode it slides and fades in, holds
 * for closeTime seconds, then slides and fades out and removes itself. Show instantiates and
 * registers the popup, hands over the data and starts PlayAnimation, and CloseCallback unregisters
 * it and runs onClose.
 */
using UnityEngine;

public class QuestRewardPopup : RewardPopup
{
	public QuestRewardPopup () { }

	protected override void Start ()
	{
		base.Start ();
		// Set after base.Start, so this collider ends up enabled whatever the base setup did.
		mBoxCollider.enabled = true;
	}
	
	public static void Show (object data, string title = "", float closeTime = 1.5f, bool isAuto = true, VoidEventHandler onClose = null) {
		GameObject prefab = AssetManager.LoadAtModule ("QuestRewardPopup", "Quest");
		GameObject go = GameObject.Instantiate (prefab) as GameObject;
		PopupManager.AddPopup (go, !isAuto, false, null);

		QuestRewardPopup script = go.GetComponent<QuestRewardPopup> ();
		script.SetData (data, title, !isAuto);
		script.onClose = onClose;
		script.InvalidNow ();
		script.PlayAnimation (closeTime);
	}
	
	public void PlayAnimation (float closeTime) {
		if (mIsAuto == true) {
			TweenPosition tweenPosition = TweenPosition.Begin (this.gameObject, 0.2f, Vector3.zero);
			tweenPosition.method = UITweener.Method.EaseOut;
			tweenPosition.from = new Vector3 (0, -100);
			TweenAlpha tweenAlpha = TweenAlpha.Begin (this.gameObject, 0.2f, 1f);
			tweenAlpha.from = 0f;
			// Runs once, when the intro ends. With the default 1.5 s hold, the popup is gone about
			// 0.2 + 1.5 + 0.3 = 2 seconds after Show.
			EventDelegate.Add (tweenPosition.onFinished, delegate {
				this.GetComponent<UIPanel> ().alpha = 1;
				tweenPosition = TweenPosition.Begin (this.gameObject, 0.3f, new Vector3 (0, 100));
				tweenPosition.delay = closeTime;
				tweenPosition.method = UITweener.Method.EaseIn;
				
				tweenAlpha = TweenAlpha.Begin (this.gameObject, 0.3f, 0f);
				tweenAlpha.delay = closeTime;
				
				EventDelegate.Add (tweenPosition.onFinished, delegate {
					// Closing waits for the outro tween to finish, so onClose runs only after the
					// popup has faded away.
					this.CloseCallback ();
				}, true);
			}, true);
		}
	}
	
	private void CloseCallback (GameObject go = null) {
		PopupManager.RemovePopup (this.gameObject);
		if (onClose != null) {
			onClose ();
		}
	}
}
