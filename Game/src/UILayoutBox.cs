/*
 * Stacks the children of this object, either downward in a column or rightward in a row. Each
 * child goes after the previous child's widget bounds plus gap, and the first starts at padding.
 * Setting layoutNow enables the component, and the next LateUpdate runs Layout once and disables
 * it again. After laying out, Layout can ask the nearest parent UIAutoSize to resize, which may in
 * turn request a layout from a UILayoutBox above, and finally raises onFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILayoutBox : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical
    }
    public Direction style = Direction.Vertical;

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom
    }
    public Sorting sorting = Sorting.None;

	public bool autoSize = false;
    public bool hideInactive = true;
    public int gap = 0;
	public int padding;
    public VoidEventHandler onFinished;

	protected Bounds mBounds;
	protected bool mRelayout = false;
	protected bool mCalculatedBounds = false;
	protected List<Transform> mChildren = new List<Transform>();

    void LateUpdate()
    {
        if (mRelayout)
        {
            Layout();
        }

        // Turns itself off after every pass, so layout costs frames only after a layoutNow
        // request.
        this.enabled = false;
    }

    protected void Sort(List<Transform> list)
    {
        // Custom sorting comes through here and orders by name, as Alphabetic does.
        list.Sort(UIGrid.SortByName);
    }

    public bool layoutNow
    {
        set
        {
            if (value)
            {
                mRelayout = true;
                enabled = true;
            }
        }
    }

    public Bounds bounds
    {
        get
        {
            // Cached until the next Layout clears the flag, so reads between layouts return the
            // earlier measurement.
            if (!mCalculatedBounds)
            {
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
                mCalculatedBounds = true;
            }
            return mBounds;
        }
    }

    public List<Transform> children
    {
        get
        {
            // The list is rebuilt only while it is empty. Layout clears it first so that every
            // layout sees the current children. With no qualifying children, it rescans on every
            // access.
            if (mChildren.Count == 0)
            {
                Transform myTrans = transform;
                mChildren.Clear();
                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform t = myTrans.GetChild(i);
                    if (t && t.gameObject)
                    {
                        // With hideInactive off, inactive children also take up a slot in the
                        // stack.
                        if (!hideInactive || NGUITools.GetActive(t.gameObject))
                        {
                            mChildren.Add(t);
                        }
                    }
                }

                if (sorting != Sorting.None)
                {
                    if (sorting == Sorting.Alphabetic)
                    {
                        mChildren.Sort(UIGrid.SortByName);
                    }
                    else if (sorting == Sorting.Horizontal)
                    {
                        mChildren.Sort(UIGrid.SortHorizontal);
                    }
                    else if (sorting == Sorting.Vertical)
                    {
                        mChildren.Sort(UIGrid.SortVertical);
                    }
                    else
                    {
                        Sort(mChildren);
                    }
                }
            }
            return mChildren;
        }
    }

    [ContextMenu("Execute")]
    public virtual void Layout()
	{
		mChildren.Clear();
		
		List<Transform> childs = children;

		if (style == Direction.Vertical)
		{
			for (int i = 0; i < childs.Count; i++)
			{
				Vector3 pos = childs[i].localPosition;
				if (i > 0)
				{
					Transform childTran = childs[i - 1];
					Bounds b = NGUIMath.CalculateRelativeWidgetBounds(childTran);
					Vector3 childPos = childTran.localPosition;
					// Uses the previous child's position just set in this loop. A previous child
					// at y 0 with bounds height 40, scale 1 and gap 5 puts this one at y -45.
					pos.y = childPos.y - b.size.y * childTran.localScale.y - gap;
					childs[i].localPosition = pos;
				}
				else
				{
					// The first child starts at padding on the stacking axis, and its other
					// coordinate is left untouched.
					pos.y = padding;
					childs[i].localPosition = pos;
				}
			}
		}
		else
		{
			for (int i = 0; i < childs.Count; i++)
			{
				Vector3 pos = childs[i].localPosition;
				if (i > 0)
				{
					Transform childTran = childs[i - 1];
					Bounds b = NGUIMath.CalculateRelativeWidgetBounds(childTran);
					Vector3 childPos = childTran.localPosition;
					// In a row the step grows rightward: previous x plus scaled width plus gap.
					pos.x = childPos.x + b.size.x * childTran.localScale.x + gap;
					childs[i].localPosition = pos;
				}
				else
				{
					pos.x = padding;
					childs[i].localPosition = pos;
				}
			}
		}

		mRelayout = false;
        // Forces bounds to be measured again after children have moved.
        mCalculatedBounds = false;

		if (autoSize) {
			UIAutoSize autoSizeBehaviour = NGUITools.FindInParents<UIAutoSize>(gameObject);
			if(autoSizeBehaviour == null)
			{
				// With no UIAutoSize above, autoSize switches off for good and this pass returns
				// before onFinished.
				autoSize = false;
				return;
			}
			autoSizeBehaviour.resizeNow = true;
		}

        if (onFinished != null)
        {
            onFinished();
        }
    }
}
