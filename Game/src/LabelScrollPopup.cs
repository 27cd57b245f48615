/*
 * Scrollable popup that stacks text paragraphs vertically under a title. The static Show loads the
 * prefab, registers it with PopupManager, stores the close handler and calls SetData. Initialize
 * caches the scroll view, the panel and the arrow, and it runs lazily from whichever of SetData or
 * Start comes first. A down arrow marks that more text lies below. A click on the popup closes it,
 * and the close handler runs before the popup is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LabelScrollPopup : DisableBehaviour
{
	public UILabel Title;

	public float padding = 10f;

	public VoidEventHandler eventHandler;

	private Transform mParent;

	private GameObject mPrefab;

	private UISprite mDownArrow;

	protected UIScrollView mDescScroll;

	protected UIPanel mDescPanel;

	private Vector3 mStartPosition;

	private float mPanelHeight;

	private float mListHeight;

	private float mHeight;

	private bool mIsInitialize;

	protected override void Start()
	{
		// Show calls SetData right after Instantiate, before Start, so Initialize has normally run
		// already. The flag keeps it from running twice.
		if (!mIsInitialize)
		{
			Initialize();
		}
		UIEventListener.Get(base.gameObject).onClick = delegate
		{
			OnClose();
		};
	}

	protected void Initialize()
	{
		mParent = UnityHelper.GetObject(base.transform, "ScrollView/List").transform;
		mPrefab = AssetManager.LoadAtControls("LabelScrollItem");
		mDownArrow = UnityHelper.GetSprite(base.transform, "down");
		mDescScroll = UnityHelper.Get<UIScrollView>(base.transform, "ScrollView");
		mDescScroll.onStoppedMoving = OnStopScroll;
		mStartPosition = mDescScroll.transform.localPosition;
		mDescPanel = mDescScroll.GetComponent<UIPanel>();
		// The visible panel height is measured once and then compared with the list height on
		// every refresh.
		mPanelHeight = mDescPanel.GetViewSize().y;
		mIsInitialize = true;
	}

	private void OnStopScroll()
	{
		Vector3 localPosition = mDescScroll.transform.localPosition;
		// At or below the start position the arrow shows. At or past list height minus panel
		// height plus start, it hides. With start 0, list 600 and panel 400, the arrow hides once
		// y reaches 200.
		if (localPosition.y <= mStartPosition.y)
		{
			mDownArrow.gameObject.SetActive(true);
		}
		else if (mDescScroll.transform.localPosition.y >= mListHeight - mPanelHeight + mStartPosition.y)
		{
			mDownArrow.gameObject.SetActive(false);
		}
		else
		{
			mDownArrow.gameObject.SetActive(true);
		}
	}

	public void OnClose()
	{
		if (eventHandler != null)
		{
			eventHandler();
		}
		PopupManager.RemovePopup(base.gameObject, true);
	}

	public void SetData(string[] texts, string title)
	{
		if (!mIsInitialize)
		{
			Initialize();
		}
		Title.text = title;
		// Each label is placed at minus the running height, which then grows by the label's height
		// plus padding. With padding 10 and heights 30 and 50, the labels sit at -10 and -50, and
		// mHeight ends at 100.
		mHeight = 0f + padding;
		for (int i = 0; i < texts.Length; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(mPrefab);
			gameObject.transform.parent = mParent;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = new Vector3(0f, 0f - mHeight);
			UILabel component = gameObject.GetComponent<UILabel>();
			// A literal backslash-n in the source text becomes a real line break.
			component.text = texts[i].Replace("\\n", "\n");
			component.MakePixelPerfect();
			mHeight += (float)component.height + padding;
		}
		RefreshScrollList();
	}

	private void RefreshScrollList()
	{
		// The scroll position is reset before the bounds are read, so mListHeight reflects the
		// newly added labels.
		mDescScroll.ResetPosition();
		mListHeight = mDescScroll.bounds.size.y;
		if (mListHeight > mPanelHeight)
		{
			mDownArrow.gameObject.SetActive(true);
		}
		else
		{
			mDownArrow.gameObject.SetActive(false);
		}
	}

	public static void Show(string texts, string title = "", VoidEventHandler closeHandler = null, bool isOverlay = true)
	{
		// Paragraphs are separated by '|', so "a|b" becomes two stacked labels.
		Show(texts.Split('|'), title, closeHandler, isOverlay);
	}

	public static void Show(string[] texts, string title = "", VoidEventHandler closeHandler = null, bool isOverlay = true)
	{
		GameObject gameObject = AssetManager.LoadAtControls("LabelScrollPopup");
		// If the prefab fails to load, nothing is shown and closeHandler is never called.
		if (!(gameObject == null))
		{
			GameObject go = UnityEngine.Object.Instantiate(gameObject);
			PopupManager.AddPopup(go, true, isOverlay, null);
			LabelScrollPopup component = go.GetComponent<LabelScrollPopup>();
			component.eventHandler = closeHandler;
			component.SetData(texts, title);
		}
	}
}
