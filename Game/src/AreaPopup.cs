/*
 * Shows one short-lived text popup under the first UI root, replacing any popup still on screen.
 * Once its text is committed it waits 1.5 seconds, fades its alpha to zero over 0.5 seconds, and
 * then destroys itself.
 */
using System;
using UnityEngine;

public class AreaPopup : UIScriptBehaviour
{
	private UILabel mLabel;

	/// <summary>
	/// Holds the live popup's GameObject so Show can remove it. OnClose clears it, so a later Show
	/// does not try to destroy an object that is already gone.
	/// </summary>
	private static GameObject mInstance;

	protected override void Start()
	{
		mLabel = UnityHelper.GetLabel(base.transform, "Label");
		base.Start();
	}

	protected override void CommitData()
	{
		mLabel.text = mData.ToString();
		UIDelayCall.Begin(base.gameObject, 1.5f, delegate
		{
			TweenAlpha tweenAlpha = TweenAlpha.Begin(base.gameObject, 0.5f, 0f);
			// The object is destroyed only when the fade finishes, so the popup is visible for
			// about two seconds in total.
			EventDelegate.Add(tweenAlpha.onFinished, OnClose);
		});
	}

	private void OnClose()
	{
		mInstance = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public static void Show(string text)
	{
		if (mInstance != null)
		{
			UnityEngine.Object.Destroy(mInstance);
		}
		GameObject gameObject = AssetManager.LoadAtControls("AreaPopup");
		mInstance = NGUITools.AddChild(UIRoot.list[0].gameObject, gameObject);
		AreaPopup component = mInstance.GetComponent<AreaPopup>();
		component.Data = text;
	}
}
