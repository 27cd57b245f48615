/*
 * Shows a short tip text next to a given UI element, then fades it out and removes it. Show lazily
 * creates one shared instance, held in the static field, and reuses it while it exists. Open only
 * stores the position and text and starts the fade. CommitData is what writes the stored values to
 * the view.
 */
using UnityEngine;

/// <summary>
/// Buff类提示框
/// </summary>
public class BuffTipsPopup : UIAutoCommitBehaviour
{
	private static BuffTipsPopup mInstance;

	private Transform mView;
	private UILabel mLbTips;
	private string mDesc = null;
	private Vector3 mPos;

	protected override void Start()
	{
		mView = UnityHelper.GetObject(transform, "View").transform;
		mLbTips = UnityHelper.GetLabel(mView, "Label");
		base.Start();
	}

	private void Close()
	{
		// Clearing the static reference makes the next Show build a fresh popup instead of reusing
		// the removed one.
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}

	protected override void CommitData()
	{
		mView.localPosition = mPos;
		mLbTips.text = mDesc;
	}

	/// <summary>
	/// 打开此界面
	/// </summary>
	public void Open(string desc, Transform parent, float offsetX, float offsetY)
	{
		// The parent's world position is converted into the UI panel's local space, so the tip
		// lands beside the parent. The offsets are then added; with the defaults it shifts 25
		// right and 25 down.
		mPos = ModuleManager.UIPanel.transform.InverseTransformPoint(parent.position);
		mPos += new Vector3(offsetX, offsetY);
		mDesc = desc;

		// The tip stays fully opaque for 2 seconds, then fades from alpha 1 to 0 over 0.5 seconds.
		// The finished handler is added as one-shot and calls Close.
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.5f, 0);
		ta.from = 1;
		ta.delay = 2f;
		EventDelegate.Add(ta.onFinished, Close, true);
	}

	public static void Show(string desc, Transform parent, float offsetX = 25f, float offsetY = -25f)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("BuffTipsPopup", "City");
			GameObject select = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(select, false, false, ModuleManager.UIPanel.transform);
			mInstance = select.GetComponent<BuffTipsPopup>();
		}
		mInstance.Open(desc, parent, offsetX, offsetY);
		// Open has only stored the values, so the view is invalidated here to have CommitData
		// apply them.
		mInstance.InvalidNow();
	}
}
