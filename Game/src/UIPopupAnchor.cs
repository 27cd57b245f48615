/*
 * Snaps the object's local position to a side, corner or center of a screen area centered on the
 * origin, spanning ±RealWidth/2 and ±RealHeight/2, then adds offset. It runs once in Start and
 * then disables itself, and can be rerun from the editor context menu.
 */
using UnityEngine;

public class UIPopupAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
        OnlyTop,
        OnlyBottom,
        OnlyLeft,
        OnlyRight,
    }

    public Vector2 offset;

    public Side side = Side.Top;

    void Start()
    {
        Reposition();
        enabled = false;
    }

    [ContextMenu("Execute")]
    public void Reposition()
    {
        if (!Application.isPlaying)
        {
            // Outside play mode, a fixed 1136 height is written into the shared Config so editor
            // placement has a value; anything else reading Config sees it too.
            Config.RealHeight = 1136f;
        }

        Vector3 newPos = transform.localPosition;
        // Each axis is chosen separately. The Only* sides set just one axis and keep the current
        // value on the other; for example, OnlyLeft sets x to -RealWidth/2 and leaves y.
        if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft)
        {
            newPos.x = -Config.RealWidth / 2;
        }
        else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight)
        {
            newPos.x = Config.RealWidth / 2;
        }
        else if (side == Side.Top || side == Side.Center || side == Side.Bottom)
        {
            newPos.x = 0;
        }
        if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop)
        {
            // With height 1136, the top sides give y = 568, the bottom sides -568, and Left,
            // Center and Right 0.
            newPos.y = Config.RealHeight / 2;
        }
        else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom)
        {
            newPos.y = -Config.RealHeight / 2;
        }
        else if (side == Side.Left || side == Side.Center || side == Side.Right)
        {
            newPos.y = 0;
        }
        // Offset is added after anchoring on both axes, including an axis an Only* side left
        // untouched.
        newPos.x += offset.x;
        newPos.y += offset.y;
        transform.localPosition = newPos;
    }
}
