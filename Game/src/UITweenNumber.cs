/*
 * Counts a UILabel's number from one integer to another over delayTime seconds. Each frame it
 * writes the value with text placed before it when isFore is set, or after it otherwise, using
 * stringFormat if one is given. At the end it writes the target and calls onFinished. The Begin
 * overloads reuse or add the component on the label's GameObject, and two of them read the
 * starting number from the label's current text.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UILabel))]
public class UITweenNumber : MonoBehaviour {
	/// <summary>
	/// Matches each run of non-digit characters.
	/// </summary>
	private const string regex = @"\D+";
	public EventDelegate.Callback onFinished;
	public int from = 0;
	public int to = 0;
	public string text;
	public bool isFore;
	public string stringFormat;

	[HideInInspector]
	public UILabel label = null;
	public float delayTime = 1f;

	private float currentTime = 0;
	private float currentValue = 0;
	private float deltaValue = 0;

	public void SetEnable () {
		currentValue = (float)from;
		deltaValue = (float)(to - from);
	}

	private void Start () {
		SetEnable ();
	}

	private void Update () {
		if (label == null)
			return;

		if (delayTime == 0) {
			enabled = false;
			// Without a delay, the final text is written on the first Update.
			label.text = isFore ? text + GetStringFormat(to) : GetStringFormat(to) + text;
			if (onFinished != null)
				onFinished ();
			return;
		}

		currentTime += Time.deltaTime;
		if (currentTime >= delayTime) {
			enabled = false;
			currentTime = 0;
			label.text = isFore ? text + GetStringFormat(to) : GetStringFormat(to) + text;
			if (onFinished != null)
				onFinished ();
			return;
		}

		// The shown value is truncated toward zero: counting from 0 to 100 over 1 second shows 50
		// at half a second.
		currentValue += Time.deltaTime * deltaValue / delayTime;
		label.text = isFore ? text + GetStringFormat((int)currentValue) : GetStringFormat((int)currentValue) + text;
	}

	private string GetStringFormat(int num) {
		return string.IsNullOrEmpty(stringFormat) ? num.ToString () : num.ToString (stringFormat);
	}

	public static void Begin (UILabel label, int to, float time = 1f, string text = "", bool isFore = true, EventDelegate.Callback onFinish = null) {
		int from = 0;
		MatchCollection collection = Regex.Matches (label.text, regex);

		// The text is parsed only when it is non-empty and all digits; text such as "-3" or "x5"
		// starts the count from 0.
		if (collection.Count <= 0 && label.text != string.Empty)
			from = int.Parse (label.text);

		Begin (label, from, to, time, text, isFore, onFinish);
	}

	/// <summary>
	/// This overload leaves stringFormat unchanged, so a format set earlier on the same component
	/// still applies.
	/// </summary>
	public static void Begin (UILabel label, int from, int to, float time = 1f, string text = "", bool isFore = true, EventDelegate.Callback onFinish = null) {
		// Equal values start nothing and never call onFinish.
		if (from == to)
			return;

		UITweenNumber comp = label.gameObject.GetComponent<UITweenNumber> ();

		if (comp == null) {
			comp = label.gameObject.AddComponent<UITweenNumber> ();
		}

		comp.delayTime = time;
		comp.currentTime = 0;
		comp.to = to;
		comp.from = from;
		comp.text = text;
		comp.isFore = isFore;
		comp.label = label;
		comp.enabled = true;
		comp.SetEnable ();

		comp.onFinished = onFinish;
	}

	public static void Begin(UILabel label, int to, string format, float time = 1f, string text = "", bool isFore = true, EventDelegate.Callback onFinish = null) {
		int from = 0;

		MatchCollection collection = Regex.Matches (label.text, regex);

		if (collection.Count <= 0 && label.text != string.Empty)
			from = int.Parse (label.text.Replace(",",string.Empty));
		else {
			// Removes every non-digit run, so "1,234 gold" becomes "1234" and the count starts at
			// 1234. If nothing is left, the count starts at 0.
			string result = label.text;
			foreach (Match match in collection) {
				result = result.Replace (match.Value, string.Empty);
			}
			if (!string.IsNullOrEmpty (result))
				from = int.Parse (result);
		}

		if (from == to)
			return;

		UITweenNumber comp = label.gameObject.GetComponent<UITweenNumber> ();

		if (comp == null) {
			comp = label.gameObject.AddComponent<UITweenNumber> ();
		}

		comp.delayTime = time;
		comp.currentTime = 0;
		comp.to = to;
		comp.from = from;
		comp.text = text;
		comp.stringFormat = format;
		comp.isFore = isFore;
		comp.label = label;
		comp.enabled = true;
		comp.SetEnable ();

		comp.onFinished = onFinish;
	}
}
