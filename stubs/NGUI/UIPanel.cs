// Stand-in for the NGUI toolkit: UIPanel, a depth-sorted group of widgets with an optional clip region that scroll views move.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called when the clip region moves (scrolling, springs).</summary>
    public OnClippingMoved onClipMove;

    public int depth;
    public float alpha = 1f;

    /// <summary>How far the clip region has been moved from baseClipRegion.</summary>
    public Vector2 clipOffset;

    /// <summary>Clip region: centre x, centre y, width, height. A zero size means the whole screen.</summary>
    public Vector4 baseClipRegion;

    public GameObject cachedGameObject { get { return gameObject; } }

    /// <summary>Size of the area the panel shows.</summary>
    public Vector2 GetViewSize()
    {
        if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return new Vector2(Screen.width, Screen.height);
    }

    public float height { get { return GetViewSize().y; } }

    /// <summary>Corners of the shown area in world space: bottom left, top left, top right, bottom right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector2 size = GetViewSize();
            float cx = baseClipRegion.x + clipOffset.x;
            float cy = baseClipRegion.y + clipOffset.y;
            float x0 = cx - size.x * 0.5f;
            float x1 = cx + size.x * 0.5f;
            float y0 = cy - size.y * 0.5f;
            float y1 = cy + size.y * 0.5f;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0)),
                t.TransformPoint(new Vector3(x0, y1)),
                t.TransformPoint(new Vector3(x1, y1)),
                t.TransformPoint(new Vector3(x1, y0)),
            };
        }
    }

    /// <summary>Moves the panel by -delta and its clip region by +delta, so its content scrolls by -delta while the shown area stays.</summary>
    internal void Scroll(Vector2 delta)
    {
        transform.localPosition = transform.localPosition - new Vector3(delta.x, delta.y, 0f);
        clipOffset = clipOffset + delta;
        if (onClipMove != null) onClipMove(this);
    }
}
