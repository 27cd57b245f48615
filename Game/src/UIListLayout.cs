using UnityEngine;
/// <summary>
/// A list of item renderers bound to a ListCollection: one renderer (a copy of the ItemRenderer
/// prefab) per item, or childrenCount if that is more; the children past the data are hidden. The
/// list follows the collection's changes (added, removed or cleared items rebuild it, an updated
/// item redraws its renderer) and hands EventHandler to every renderer. Subclasses place the
/// children in ResetPosition; the children move with the UIScrollView above the list, which
/// ResetPosition scrolls back to the start. Changes made before Start are applied when it runs.
/// </summary>
public class UIListLayout : MonoBehaviour
{
    // Seconds between the entry animations of two renderers (InvalidAnimateNow)
    private const float ANIMATE_TIME = 0.2f;

    public int childrenCount;

    public VoidEventHandler onValidate;

    protected ListCollection mDataProvider;
    protected GameObject mItemRenderer;
    protected TypeEventHandler mHandler;
    protected bool mIsStart;
    protected bool mInvalidData;
    protected bool mInvalidRenderer;
    // Position (from 1) of the first renderer that animates in at the next validate; 0: none
    protected int mAnimateIndex;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected BetterList<Transform> mChildren = new BetterList<Transform>();
    protected System.Collections.Generic.Dictionary<object, UIItemRenderer> mRenderMap = new System.Collections.Generic.Dictionary<object, UIItemRenderer>();

    protected virtual void Start()
    {
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mPanel != null)
        {
            mPanel.onClipMove += OnClipMove;
        }
        mIsStart = true;
        enabled = false;
        Validate();
    }

    protected virtual void OnDestroy()
    {
        if (mPanel != null)
        {
            mPanel.onClipMove -= OnClipMove;
        }
        if (mDataProvider != null)
        {
            mDataProvider.OnAddItem -= OnAddItem;
            mDataProvider.OnRemoveItem -= OnRemoveItem;
            mDataProvider.OnUpdateItem -= OnUpdateItem;
            mDataProvider.OnClearItem -= OnClearItem;
            mDataProvider = null;
        }
    }

    private void OnClipMove(UIPanel panel)
    {
        if (mDataProvider != null)
        {
            UpdateContent();
        }
    }

    protected void Validate()
    {
        if (mInvalidRenderer)
        {
            mInvalidRenderer = false;
            ClearChildren();
        }

        if (mInvalidData)
        {
            mInvalidData = false;
            CheckCount();
            CalculateBounds();
            ResetPosition();
            if (mAnimateIndex > 0)
            {
                Animate(mAnimateIndex - 1);
                mAnimateIndex = 0;
            }
            if (onValidate != null)
            {
                onValidate();
            }
        }
    }

    /// <summary>
    /// Rebuilds the list now (at Start when it has not started yet).
    /// </summary>
    public void InvalidDataNow()
    {
        mInvalidData = true;
        if (mIsStart)
        {
            Validate();
        }
    }

    /// <summary>
    /// Rebuilds the list with an entry animation: from the index-th renderer on (counting from 1),
    /// the renderers grow in one after another, ANIMATE_TIME seconds apart; the ones before it
    /// show at once.
    /// </summary>
    public void InvalidAnimateNow(float index = 1f)
    {
        mAnimateIndex = (int)index;
        InvalidDataNow();
    }

    /// <summary>
    /// Recycling layouts rebind their children as the panel scrolls.
    /// </summary>
    protected virtual void UpdateContent()
    {
    }

    /// <summary>
    /// Binds child i to item i and scrolls back to the start.
    /// </summary>
    protected virtual void ResetPosition()
    {
        mRenderMap.Clear();
        for (int i = 0; i < mChildren.size; i++)
        {
            UpdateItem(mChildren[i], i, false);
        }
        if (mScroll != null)
        {
            mScroll.ResetPosition();
        }
    }

    protected virtual void CalculateBounds()
    {
    }

    /// <summary>
    /// Binds the child to the item at index and records which renderer shows which item, so an
    /// updated item reaches its renderer.
    /// </summary>
    protected virtual void UpdateItem(Transform item, int index, bool checkOriginal)
    {
        if (mDataProvider == null || index >= mDataProvider.Count)
        {
            return;
        }

        UIItemRenderer render = item.GetComponent<UIItemRenderer>();
        if (render == null)
        {
            return;
        }
        object originalData = render.Data;
        object d = mDataProvider[index];

        if (checkOriginal && originalData != null && mRenderMap.ContainsKey(originalData))
        {
            mRenderMap.Remove(originalData);
        }

        render.Data = d;
        if (d != null && !mRenderMap.ContainsKey(d))
        {
            mRenderMap.Add(d, render);
        }
    }

    /// <summary>
    /// Makes the children the data needs and shows only as many as there are items.
    /// </summary>
    protected void CheckCount()
    {
        int dataCount = mDataProvider == null ? 0 : mDataProvider.Count;
        if (mItemRenderer != null)
        {
            int count = Mathf.Max(dataCount, childrenCount);
            while (mChildren.size < count)
            {
                GameObject obj = Instantiate(mItemRenderer) as GameObject;
                obj.name = "item" + mChildren.size;
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                UIItemRenderer render = obj.GetComponent<UIItemRenderer>();
                if (render != null)
                {
                    render.eventHandler = mHandler;
                }
                mChildren.Add(obj.transform);
            }
        }
        for (int i = 0; i < mChildren.size; i++)
        {
            mChildren[i].gameObject.SetActive(i < dataCount);
        }
    }

    protected void ClearChildren()
    {
        for (int i = 0; i < mChildren.size; i++)
        {
            Destroy(mChildren[i].gameObject);
        }
        mChildren.Clear();
        mRenderMap.Clear();
    }

    private void Animate(int start)
    {
        int count = mDataProvider == null ? 0 : Mathf.Min(mDataProvider.Count, mChildren.size);
        for (int i = start; i < count; i++)
        {
            GameObject go = mChildren[i].gameObject;
            go.transform.localScale = Vector3.zero;
            TweenScale tween = TweenScale.Begin(go, ANIMATE_TIME, Vector3.one);
            tween.from = Vector3.zero;
            tween.delay = (i - start) * ANIMATE_TIME;
        }
    }

    /// <summary>
    /// The renderers of type T, in list order.
    /// </summary>
    public System.Collections.Generic.List<T> GetItemRenderer<T>() where T : UIItemRenderer
    {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
        for (int i = 0; i < mChildren.size; i++)
        {
            T render = mChildren[i].GetComponent<T>();
            if (render != null)
            {
                list.Add(render);
            }
        }
        return list;
    }

    /// <summary>
    /// Shrinks the renderer of data over duration seconds, then removes data from the collection;
    /// the list is rebuilt with its entry animation from index on (see InvalidAnimateNow).
    /// </summary>
    public void RemoveAnimate(object data, float duration, int index)
    {
        UIItemRenderer render;
        if (mDataProvider == null || data == null || !mRenderMap.TryGetValue(data, out render))
        {
            return;
        }
        TweenScale tween = TweenScale.Begin(render.gameObject, duration, Vector3.zero);
        UpdateManager.GetInstance().DelayCall((object item) =>
        {
            if (mDataProvider != null && render != null)
            {
                // The shrunk renderer is bound to the next item, so it gets its size back
                tween.enabled = false;
                render.transform.localScale = Vector3.one;
                mAnimateIndex = index;
                mDataProvider.Remove(item);
            }
        }, duration, data);
    }

    private void OnAddItem(object data)
    {
        InvalidDataNow();
    }

    private void OnRemoveItem(object data)
    {
        InvalidDataNow();
    }

    /// <summary>
    /// Redraws only the renderer showing that item.
    /// </summary>
    private void OnUpdateItem(object data)
    {
        UIItemRenderer item;
        if (data != null && mRenderMap.TryGetValue(data, out item))
        {
            item.InvalidNow();
        }
    }

    private void OnClearItem(object data)
    {
        mRenderMap.Clear();
        CheckCount();
    }

    /// <summary>
    /// The items shown; setting it (even to the same collection) rebuilds the list.
    /// </summary>
    public ListCollection DataProvider
    {
        get { return mDataProvider; }
        set
        {
            if (mDataProvider != value)
            {
                if (mDataProvider != null)
                {
                    mDataProvider.OnAddItem -= OnAddItem;
                    mDataProvider.OnRemoveItem -= OnRemoveItem;
                    mDataProvider.OnUpdateItem -= OnUpdateItem;
                    mDataProvider.OnClearItem -= OnClearItem;
                }
                mDataProvider = value;
                if (mDataProvider != null)
                {
                    mDataProvider.OnAddItem += OnAddItem;
                    mDataProvider.OnRemoveItem += OnRemoveItem;
                    mDataProvider.OnUpdateItem += OnUpdateItem;
                    mDataProvider.OnClearItem += OnClearItem;
                }
            }
            InvalidDataNow();
        }
    }

    /// <summary>
    /// The prefab every renderer is copied from; setting another one makes the renderers again.
    /// </summary>
    public GameObject ItemRenderer
    {
        get { return mItemRenderer; }
        set
        {
            if (mItemRenderer != value)
            {
                mItemRenderer = value;
                mInvalidRenderer = true;
                InvalidDataNow();
            }
        }
    }

    /// <summary>
    /// Handler of the renderers' events, e.g. ("Select", data).
    /// </summary>
    public TypeEventHandler EventHandler
    {
        get { return mHandler; }
        set
        {
            mHandler = value;
            for (int i = 0; i < mChildren.size; i++)
            {
                UIItemRenderer render = mChildren[i].GetComponent<UIItemRenderer>();
                if (render != null)
                {
                    render.eventHandler = value;
                }
            }
        }
    }
}
/// <summary>
/// Recycling list that uses only a few child cells. When a cell drifts more than half the
/// children's span from the view centre, it jumps by the full span and is rebound to the data index
/// of its new slot.
/// </summary>
public class UIListLayoutHorizontal : UIListLayout {
	public int cellWidth;
	protected override void UpdateContent() {
		// Half the width covered by all children. For example, 5 cells of 100 give 250, so a cell
		// more than 250 left of centre moves right by 500.
		float delta = cellWidth * mChildren.size * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) {
			Vector3 v = corners [i];
			v = transform.InverseTransformPoint (v);
			corners [i] = v;
		}
		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);

		float relative;
		float absolute;

		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			relative = t.localPosition.x - center.x;
			absolute = 0;
			if (relative < -delta) {
				absolute = t.localPosition.x + delta * 2;
				// The cell moves only if its new slot is still inside the data, at x < Count *
				// cellWidth.
				if (absolute < mDataProvider.Count * cellWidth) {
					t.localPosition += new Vector3 ((delta * 2), 0f, 0f);
					relative = t.localPosition.x - center.x;

					// The slot x maps to a data index. For example, 700 / 100 gives item 7.
					UpdateItem (t, (int)absolute / cellWidth, true);
				}
			} else if (relative > delta) {
				absolute = t.localPosition.x - delta * 2;
				if (absolute >= 0) {
					t.localPosition -= new Vector3 ((delta * 2), 0f, 0f);
					relative = t.localPosition.x - center.x;

					UpdateItem (t, (int)absolute / cellWidth, true);
				}
			}
		}
	}
	protected override void ResetPosition () {
		mRenderMap.Clear ();
		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			// Cells start side by side at x = i * cellWidth, showing data items 0 to n-1.
			t.localPosition = new Vector3 (i * cellWidth, 0f, 0f);
			UpdateItem (t, i, false);
		}

		mScroll.ResetPosition ();
	}

	protected override void CalculateBounds() {
		if (mDataProvider == null || !(mScroll is UIListScrollView))
			return;
		Vector3 size = new Vector3 ();
		Vector3 center = new Vector3 ();
		// The bounds cover every data item, not just the live cells, so the scroll view can travel
		// the whole list. They start at x = 0, which is why the centre is half the size.
		size.x = cellWidth * mDataProvider.Count;
		size.y = mPanel.baseClipRegion.w;
		center.x = size.x / 2f;
		(mScroll as UIListScrollView).CustomBounds = new Bounds (center, size);
	}
}
/// <summary>
/// Vertical form of the same recycling. Items run downward, so slot y values are zero or negative.
/// </summary>
public class UIListLayoutVertical : UIListLayout {
	public int cellHeight;
	protected override void UpdateContent() {
		float delta = cellHeight * mChildren.size * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; i++) {
			Vector3 v = corners [i];
			v = transform.InverseTransformPoint (v);
			corners [i] = v;
		}
		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);

		float relative;
		float absolute;

		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			relative = t.localPosition.y - center.y;
			absolute = 0;
			if (relative < -delta) {
				absolute = t.localPosition.y + delta * 2;
				// The cell cannot wrap above the first item at y = 0.
				if (absolute <= 0) {
					t.localPosition += new Vector3 (0f, (delta * 2), 0f);
					relative = t.localPosition.y - center.y;

					// Negative slot y becomes a positive index. For example, -300 / 100 is -3,
					// which gives item 3.
					UpdateItem (t, Mathf.Abs ((int)absolute / cellHeight), true);
				}
			} else if (relative > delta) {
				absolute = t.localPosition.y - delta * 2;
				// The cell cannot wrap below the last item, at y = -Count * cellHeight.
				if (absolute > -mDataProvider.Count * cellHeight) {
					t.localPosition -= new Vector3 (0f, (delta * 2), 0f);
					relative = t.localPosition.y - center.y;

					UpdateItem (t, Mathf.Abs ((int)absolute / cellHeight), true);
				}
			}
		}
	}
	protected override void ResetPosition () {
		mRenderMap.Clear ();
		for (int i=0; i<mChildren.size; i++) {
			Transform t = mChildren [i];
			t.localPosition = new Vector3 (0f, -i * cellHeight, 0f);
			UpdateItem (t, i, false);
		}

		mScroll.ResetPosition ();
	}

	protected override void CalculateBounds() {
		if (mDataProvider == null || !(mScroll is UIListScrollView))
			return;
		Vector3 size = new Vector3 ();
		Vector3 center = new Vector3 ();
		size.x = mPanel.baseClipRegion.z;
		size.y = cellHeight * mDataProvider.Count;
		// The content grows downward from 0, so the bounds centre lies below the origin.
		center.y = -size.y / 2f;
		(mScroll as UIListScrollView).CustomBounds = new Bounds (center, size);
	}
}
