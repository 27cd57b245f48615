// Stand-in for the NGUI toolkit: UIScrollView, the content of a clipping panel that can be scrolled (placed by drag amount).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;

    /// <summary>The point of the content ResetPosition aligns with the view.</summary>
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    protected Transform mTrans;
    protected Bounds mBounds;
    protected bool mCalculatedBounds;
    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>Bounds of the content in this object's space, computed once until InvalidateBounds.</summary>
    public virtual Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mTrans = transform;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
            }
            return mBounds;
        }
    }

    public void InvalidateBounds()
    {
        mCalculatedBounds = false;
    }

    /// <summary>Places the content at its contentPivot.</summary>
    public void ResetPosition()
    {
        InvalidateBounds();
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
    }

    /// <summary>Scrolls so that x of the horizontal overflow lies left of the view (0 = left edges met) and y of
    /// the vertical overflow lies above it (0 = top edges met). An axis where the content fits is left alone.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        Vector2 view = p.GetViewSize();
        float cx = p.baseClipRegion.x + p.clipOffset.x;
        float cy = p.baseClipRegion.y + p.clipOffset.y;
        Vector2 delta = Vector2.zero;
        if (b.size.x > view.x)
        {
            float left = b.min.x + x * (b.size.x - view.x);
            delta.x = left - (cx - view.x * 0.5f);
        }
        if (b.size.y > view.y)
        {
            float top = b.max.y - y * (b.size.y - view.y);
            delta.y = top - (cy + view.y * 0.5f);
        }
        if (delta != Vector2.zero) p.Scroll(delta);
    }
}
