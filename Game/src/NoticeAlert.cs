/*
 * Scrolls queued messages across a single banner that is created on demand. Each message starts at
 * x 250 and slides left until it has passed its own width plus 250. When a slide ends the next
 * message begins, and an empty queue destroys the banner and clears the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoticeAlert : MonoBehaviour
{
	public UILabel label;

	private TweenPosition tween;

	private static NoticeAlert mInstance;

	private Queue<string> mMsg = new Queue<string>();

	private void Push(string msg)
	{
		mMsg.Enqueue(msg);
		// A non-null tween means a message is still sliding, so the new one waits in the queue
		// until onFinished calls NextMsg.
		if (tween == null)
		{
			NextMsg();
		}
	}

	private void NextMsg()
	{
		if (mMsg.Count > 0)
		{
			label.transform.localPosition = new Vector3(250f, 0f);
			label.text = mMsg.Dequeue();
			// The duration is the label width over 40, so a 400-wide message takes 10 seconds.
			// Scrolling also ignores time scale, so it continues while the game is paused.
			float num = (float)label.width / 40f;
			tween = TweenPosition.Begin(label.gameObject, num, new Vector3(-((float)label.width + 250f), 0f));
			tween.ignoreTimeScale = true;
			EventDelegate.Add(tween.onFinished, NextMsg);
		}
		else
		{
			Close();
		}
	}

	private void Close()
	{
		if (mInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			mInstance = null;
			tween = null;
		}
	}

	public static void Show(string msg)
	{
		if (mInstance == null)
		{
			GameObject gameObject = AssetManager.LoadAtCommon("NoticeAlert");
			GameObject go = UnityEngine.Object.Instantiate(gameObject);
			PopupManager.AddPopup(go, false, false, null);
			mInstance = go.GetComponent<NoticeAlert>();
		}
		mInstance.Push(msg);
	}
}
