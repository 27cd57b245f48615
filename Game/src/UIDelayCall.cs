/*
 * Calls onFinished once, after delayTime seconds of frame time, and then disables itself. Begin
 * reuses or adds the component on a GameObject, restarts the timer and replaces any pending
 * callback.
 */
using UnityEngine;

public class UIDelayCall : MonoBehaviour {
	public float delayTime = 0;
	public EventDelegate.Callback onFinished;

	private float currentTime = 0;

	private void Start () {
		currentTime = 0;
	}
	
	private void Update () {
		// A zero delay fires on the first Update after enabling, without waiting.
		if (delayTime == 0) {
			enabled = false;
			if (onFinished != null)
				onFinished ();
			return;
		}

		currentTime += Time.deltaTime;
		if (currentTime >= delayTime) {
			enabled = false;
			currentTime = 0;
			if (onFinished != null)
				onFinished ();
			return;
		}
	}

	/// <summary>
	/// Dropping the callback here keeps it from firing once the object is destroyed.
	/// </summary>
	private void OnDestroy() {
		delayTime = 0;
		enabled = false;
		onFinished = null;
	}

	public static UIDelayCall Begin (GameObject go, float time, EventDelegate.Callback onFinish) {
		UIDelayCall comp = go.GetComponent<UIDelayCall> ();

		if (comp == null) {
			comp = go.AddComponent<UIDelayCall> ();
		}

		comp.delayTime = time;
		comp.currentTime = 0;
		comp.enabled = true;

		comp.onFinished = onFinish;

		return comp;
	}
}
