/*
 * Shows short floating text messages using three reused labels, with the newest at the bottom and
 * older ones stacked above. Show creates the shared instance on demand and passes each message to
 * AddMessage. The message goes to the oldest label, and the stack is then laid out again. Each
 * label fades out after a pause. Once none is visible, the object destroys itself and clears the
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextAlert : MonoBehaviour
{
	private struct MessageFormat
	{
		public string text;
		public Color color;
		public int size;
	}

	private Queue<MessageFormat> mMessages;
	private Queue<UILabel> mLabelPools;
	private List<UILabel> mLabels;
	private bool mInitialize;

	private void Initialize()
	{
		mMessages = new Queue<MessageFormat>();
		mLabelPools = new Queue<UILabel>();
		mLabels = new List<UILabel>();
		// The prefab must contain children Label1 to Label3; they start hidden.
		for (int i = 1; i <= 3; i++)
		{
			UILabel label = UnityHelper.GetLabel(transform, "Label" + i);
			label.gameObject.SetActive(false);
			mLabels.Add(label);
		}
		mInitialize = true;
	}

	private void AddMessage(MessageFormat msg)
	{
		if (!mInitialize)
		{
			Initialize();
		}
		mMessages.Enqueue(msg);
		// The message is enqueued and immediately dequeued, so the queue never holds more than one
		// between calls.
		CreateMessage();
		LayoutMessage();
	}

	private void CreateMessage()
	{
		// Takes the oldest label, even if it is still showing, and moves it to the end of the list
		// as the newest.
		UILabel render = mLabels[0];
		MessageFormat msg = mMessages.Dequeue();

		render.text = msg.text;
		render.color = msg.color;
		render.fontSize = msg.size;
		render.gameObject.SetActive(true);
		mLabels.RemoveAt(0);
		mLabels.Add(render);

		// Stops a fade left running from the label's previous message.
		TweenAlpha tween = render.GetComponent<TweenAlpha>();
		if (tween != null)
		{
			tween.enabled = false;
		}
		// After 1.5 s the label fades to 0 over 1 s and is then hidden.
		UIDelayCall.Begin(render.gameObject, 1.5f, delegate
		{
			tween = TweenAlpha.Begin(render.gameObject, 1, 0);
			EventDelegate.Add(tween.onFinished, () =>
			{
				render.gameObject.SetActive(false);
				CheckStatus();
			}, true);
		});
	}

	private void CheckStatus()
	{
		bool isInvalid = true;
		// The object is destroyed only when no label is active.
		for (int i = 0; i < mLabels.Count; i++)
		{
			if (mLabels[i].gameObject.activeSelf)
			{
				isInvalid = false;
			}
		}

		if (isInvalid)
		{
			Destroy(gameObject);
			mInstance = null;
		}
	}

	private void LayoutMessage()
	{
		float baseline = 0;
		float totalHeight = 0;
		// Example with heights 40 and 30: the newest (40) gets y = 40 - 20 - 20 = 0, and the older
		// (30) gets y = 70 - 20 - 15 = 35.
		for (int i = mLabels.Count - 1; i >= 0; i--)
		{
			int height = mLabels[i].height;
			if (i == mLabels.Count - 1)
			{
				baseline = height / 2f;
			}
			totalHeight += height;
			Vector3 position = mLabels[i].transform.localPosition;
			position.y = totalHeight - baseline - height / 2f;
			mLabels[i].transform.localPosition = position;
		}
	}

	private static TextAlert mInstance;
	public static void Show(string text, Color color, int size = 45, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtCommon("TextAlert");
			// Without a parent, the first UIRoot is used.
			if (parent == null && UIRoot.list.Count > 0)
			{
				parent = UIRoot.list[0].transform;
			}

			GameObject go = NGUITools.AddChild(parent.gameObject, prefab);
			mInstance = go.GetComponent<TextAlert>();
		}

		MessageFormat format;
		format.text = text;
		format.color = color;
		format.size = size;
		mInstance.AddMessage(format);
	}
}
