/*
 * Animates a UIProgressBar from one value to another over delayTime seconds, optionally wrapping
 * through count extra full turns. Begin sets up or reuses the component on the bar's GameObject.
 * Update then advances the value each frame, and at the end snaps it to the target and calls
 * onFinished.
 */
using UnityEngine;

[RequireComponent(typeof(UIProgressBar))]
public class UITweenBar : MonoBehaviour {
	public EventDelegate.Callback onFinished;
	[Range(0, 1f)]
	public float from = 0;
	[Range(0, 1f)]
	public float to = 0;
	[Range(0, 10)]
	public int count = 0;

	[HideInInspector]
	public UIProgressBar bar = null;
	public float delayTime = 1f;

	private float currentTime = 0;
	private float currentValue = 0;
	private float deltaValue = 0;

	public void SetEnable () {
		currentValue = from;
		// Each unit of count adds one full bar to the distance: from 0.2 to 0.5 with count 2
		// covers 2.3, so the value wraps past 1 twice.
		deltaValue = to - from + count;
	}

	private void Start () {
		SetEnable ();
	}

	private void Update () {
		if (bar == null)
			return;

		if (delayTime == 0) {
			enabled = false;
			bar.value = to;
			if (onFinished != null)
				onFinished ();
			return;
		}

		currentTime += Time.deltaTime;
		if (currentTime >= delayTime) {
			enabled = false;
			currentTime = 0;
			bar.value = to;
			if (onFinished != null)
				onFinished ();
			return;
		}
			
		currentValue += Time.deltaTime * deltaValue / delayTime;
		// A rising value wraps from above 1 back toward 0, and a falling one wraps from 0 up
		// toward 1; the falling case needs to < from and count = 0.
		if (deltaValue >= 0) {
			if (currentValue >= 1f) {
				currentValue -= 1f;
			}
		} else {
			if (currentValue <= 0) {
				currentValue += 1f;
			}
		}
		bar.value = currentValue;
	}

	public static void Begin (UIProgressBar bar, float to, float time = 1f, int count = 0, EventDelegate.Callback onFinish = null) {
		// If the bar already shows the clamped target, nothing starts and onFinish is never
		// called.
		if (bar.value == Mathf.Clamp01(to))
			return;

		UITweenBar comp = bar.gameObject.GetComponent<UITweenBar> ();

		if (comp == null) {
			comp = bar.gameObject.AddComponent<UITweenBar> ();
		}

		comp.currentTime = 0;
		comp.delayTime = time;
		comp.from = bar.value;
		comp.to = Mathf.Clamp01(to);
		comp.count = Mathf.Clamp (count, 0, 10);
		comp.bar = bar;
		comp.enabled = true;
		comp.SetEnable ();

		comp.onFinished = onFinish;
	}
}
