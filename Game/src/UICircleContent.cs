/*
 * Lays out a pool of clones of an item renderer on an arc around this object and binds each
 * visible clone to one item of a ListCollection, tweening it into place. Setting ItemRenderer
 * marks the pool for rebuild with itemSize clones. Setting DataProvider subscribes to the
 * collection's change events and marks the data dirty. Validate runs at Start and, after Start, on
 * every invalidation. It rebuilds the clones if needed, shows one per item, recomputes positions,
 * rebinds data and raises onValidate. mRenderMap maps each data item to its renderer, so an update
 * event refreshes only that renderer. PlayCloseAnim tweens everything back to the center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICircleContent : MonoBehaviour
{
    public enum Type
    {
        ALL,
        BYONE
    }
    public int itemSize = 12;
    public float angle = 20.0f;
    public float radius = 50.0f;
    public float duration = 0.25f;
    public float offsetAngle = 0;
    public Type animType = Type.ALL;

    public VoidEventHandler onValidate;

    /// <summary>
    /// Half the angular span of the active items plus offsetAngle. It centers the fan around the
    /// angle set by offsetAngle.
    /// </summary>
    protected float offset;
    protected ListCollection mDataProvider;
    protected GameObject mItemRenderer;
    protected TypeEventHandler mHandler;
    protected bool mIsStart;
    /// <summary>
    /// Requests made before Start only set these flags, and Start's Validate carries them out.
    /// </summary>
    protected bool mInvalidData = false;
    protected bool mInvalidRenderer;
    protected BetterList<Transform> mChildren = new BetterList<Transform>();
    /// <summary>
    /// Rebuilt on every ResetPosition. It lets OnUpdateItem find the renderer that currently shows
    /// a given data object.
    /// </summary>
    protected Dictionary<object, UIItemRenderer> mRenderMap = new Dictionary<object, UIItemRenderer>();
    protected Transform mTrans;

    void Start()
    {
        mTrans = transform;
        mIsStart = true;
        // Disabling stops per-frame callbacks, because all work is driven by setters and
        // collection events.
        enabled = false;
        Validate();
    }

    private void Validate()
    {
        // The renderer rebuild comes first and marks the data dirty, so new clones are activated,
        // placed and bound in the same pass.
        if (mInvalidRenderer)
        {
            mInvalidRenderer = false;
            ClearChildren();
            CreateChildren();
            mInvalidData = true;
        }

        if (mInvalidData)
        {
            mInvalidData = false;
            CheckCount();
            ResetPosition();
            if (onValidate != null)
            {
                onValidate();
            }
        }
    }

    void OnDestroy()
    {
        if (mDataProvider != null)
        {
            // Unsubscribing stops the collection from calling into a destroyed component. A new
            // delegate instance removes the old one because delegate equality compares the target
            // and the method.
            mDataProvider.OnAddItem -= new DataChangeHandler(OnAddItem);
            mDataProvider.OnRemoveItem -= new DataChangeHandler(OnRemoveItem);
            mDataProvider.OnUpdateItem -= new DataChangeHandler(OnUpdateItem);
            mDataProvider.OnClearItem -= new DataChangeHandler(OnClearItem);
            mDataProvider = null;
        }
    }

    /// <summary>
    /// Before Start this only sets the flag, and the refresh happens once Start runs.
    /// </summary>
    public void InvalidDateNow()
    {
        mInvalidData = true;
        if (mIsStart)
        {
            Validate();
        }
    }

    public void InvalidRenderNow()
    {
        mInvalidRenderer = true;
        if (mIsStart)
        {
            Validate();
        }
    }

    public virtual void ResetPosition(bool isClose = false)
    {
        mRenderMap.Clear();

        int count = 0;
        // Counts the active children. CheckCount activates a leading run of them, so the first
        // count children are the visible ones.
        for (int i = 0; i < mChildren.size; i++)
        {
            if (mChildren[i].gameObject.activeSelf)
            {
                count++;
            }
        }

        if (count > 0)
        {
            // With 3 items, angle 20, offsetAngle 0 and radius 50, offset is 20. Item 0 is at -20
            // degrees, which is (47.0, 17.1), and item 2 is at (47.0, -17.1). The fan opens around
            // the +x axis from top to bottom, and a larger offsetAngle turns it upward.
            offset = (count - 1) * 0.5f * angle + offsetAngle;
            for (int i = 0; i < count; i++)
            {
                Vector3 pos = Vector3.zero;

                // When closing, every target is the origin, so all items slide back to the center.
                if (!isClose)
                {
                    float vX = radius * Mathf.Cos((angle * i - offset) * Mathf.PI / 180f);
                    float vY = -radius * Mathf.Sin((angle * i - offset) * Mathf.PI / 180f);
                    pos.Set(vX, vY, 0);
                }

                Transform childItem = mChildren[i];
                TweenPosition tween = TweenPosition.Begin(childItem.gameObject, duration, pos);
                tween.method = UITweener.Method.EaseOut;

                if (animType == Type.BYONE)
                {
                    // BYONE staggers the items by 0.05s per index.
                    tween.delay = i * 0.05f;
                }

                // checkOriginal is false because the map was cleared at the top of this method.
                UpdateItem(childItem, i, false);
            }
        }
    }

    public void PlayCloseAnim(EventDelegate.Callback onFinish = null)
    {
        ResetPosition(true);

        if (onFinish != null)
        {
            if (animType == Type.ALL)
            {
                // ALL waits one tween duration. BYONE also waits 0.05s per active child, so 4
                // children at a duration of 0.25 wait 0.45s.
                UIDelayCall.Begin(gameObject, duration, onFinish);
            }
            else
            {
                int count = 0;
                for (int i = 0; i < mChildren.size; i++)
                {
                    if (mChildren[i].gameObject.activeSelf)
                    {
                        count++;
                    }
                }

                UIDelayCall.Begin(gameObject, duration + count * 0.05f, onFinish);
            }
        }
    }

    protected virtual void UpdateItem(Transform item, int index, bool checkOriginal)
    {
        // Items past the end of the data are left with their old binding.
        if (mDataProvider == null || mDataProvider.Count == 0 || index >= mDataProvider.Count)
        {
            return;
        }

        UIItemRenderer render = item.GetComponent<UIItemRenderer>();
        object originalData = render.Data;
        object d = mDataProvider[index];

        if (checkOriginal && (originalData != null) && mRenderMap.ContainsKey(originalData))
        {
            mRenderMap.Remove(originalData);
        }

        if (render != null)
        {
            render.Data = d;
            // When the same data object appears more than once, the map keeps only the first
            // renderer, and update events refresh only that one.
            if (!mRenderMap.ContainsKey(d))
            {
                mRenderMap.Add(d, render);
            }
        }
    }

    protected void CreateChildren()
    {
        // Without a template nothing is created, and the pool stays empty.
        if (mItemRenderer != null)
        {
            for (int i = 0; i < itemSize; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(mItemRenderer);
                obj.transform.parent = mTrans;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                obj.name = "menu" + i;
                // Clones start inactive, and CheckCount shows only as many as there are items.
                obj.SetActive(false);
                mChildren.Add(obj.transform);
            }
            AddEventListener();
        }
    }

    protected void AddEventListener()
    {
        // Does nothing until a handler is set. Clones made later pick the handler up through
        // CreateChildren.
        if (mHandler != null && mChildren.size > 0)
        {
            for (int i = 0; i < mChildren.size; i++)
            {
                UIItemRenderer item = mChildren[i].gameObject.GetComponent<UIItemRenderer>();
                if (item != null)
                {
                    item.eventHandler = mHandler;
                }
            }
        }
    }

    protected void ClearChildren()
    {
        for (int i = 0; i < mChildren.size; i++)
        {
            // Unity performs the Destroy at the end of the frame, but the list and map are emptied
            // at once, so the old objects are no longer tracked.
            GameObject.Destroy(mChildren[i].gameObject);
        }
        mChildren.Clear();
        mRenderMap.Clear();
    }

    protected void CheckCount()
    {
        int dataCount = mDataProvider == null ? 0 : mDataProvider.Count;
        for (int i = 0; i < mChildren.size; i++)
        {
            // Items beyond the pool size have no clone, so 15 items with 12 children show 12.
            mChildren[i].gameObject.SetActive((i < dataCount));
        }
    }

    protected void OnAddItem(object data)
    {
        // An add or a remove relays out and rebinds every child.
        InvalidDateNow();
    }

    protected void OnRemoveItem(object data)
    {
        InvalidDateNow();
    }

    protected void OnUpdateItem(object data)
    {
        // Refreshes only the renderer already bound to that object, and data that is not shown is
        // ignored.
        if (mRenderMap.ContainsKey(data))
        {
            UIItemRenderer item = mRenderMap[data];
            item.InvalidNow();
        }
    }

    protected void OnClearItem(object data)
    {
        // Only hides children, with no repositioning, no rebinding and no onValidate.
        CheckCount();
    }

    public ListCollection DataProvider
    {
        get { return mDataProvider; }
        set
        {
            if (mDataProvider != value)
            {
                if (mDataProvider != null)
                {
                    mDataProvider.OnAddItem -= new DataChangeHandler(OnAddItem);
                    mDataProvider.OnRemoveItem -= new DataChangeHandler(OnRemoveItem);
                    mDataProvider.OnUpdateItem -= new DataChangeHandler(OnUpdateItem);
                    mDataProvider.OnClearItem -= new DataChangeHandler(OnClearItem);
                }
                mDataProvider = value;
                if (mDataProvider != null)
                {
                    mDataProvider.OnAddItem += new DataChangeHandler(OnAddItem);
                    mDataProvider.OnRemoveItem += new DataChangeHandler(OnRemoveItem);
                    mDataProvider.OnUpdateItem += new DataChangeHandler(OnUpdateItem);
                    mDataProvider.OnClearItem += new DataChangeHandler(OnClearItem);
                }
            }
            // Runs even when the same collection is assigned again, so reassigning forces a
            // refresh.
            InvalidDateNow();
        }
    }

    public GameObject ItemRenderer
    {
        set
        {
            // Assigning the same template again is ignored, so it does not rebuild the clones.
            if (mItemRenderer != value)
            {
                mItemRenderer = value;
                InvalidRenderNow();
            }
        }
    }

    public TypeEventHandler eventHandler
    {
        set
        {
            mHandler = value;
            // Passes the handler on to the clones that exist now.
            AddEventListener();
        }
    }
}
