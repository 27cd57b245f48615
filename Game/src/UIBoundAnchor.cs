/*
 * Moves this transform to a corner, an edge midpoint or the center of the combined widget bounds
 * of its parent, then adds offset. It runs once at Start and disables itself, and the context menu
 * runs it again on demand.
 */
using UnityEngine;

public class UIBoundAnchor : MonoBehaviour {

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
		OnlyRight
	}
	public Side side = Side.Top;
	public Vector2 offset;
	
	// Use this for initialization
	void Start () {
        Reposition();
		this.enabled = false;
	}
	
    [ContextMenu("Execute")]
	public void Reposition() {
        if (!Application.isPlaying) {
            // This writes shared state, so running Execute from the editor changes
            // Config.RealHeight for all other code that reads it.
            Config.RealHeight = 1136;
        }

        Bounds parentDrawRegion = NGUIMath.CalculateRelativeWidgetBounds(transform.parent);
		Rect region = new Rect(parentDrawRegion.min.x, parentDrawRegion.min.y, parentDrawRegion.size.x, parentDrawRegion.size.y);

		float cx = (region.xMin + region.xMax) * 0.5f;	// Center
		float cy = (region.yMin + region.yMax) * 0.5f;
		Vector3 pos = transform.localPosition;
		
		// The Only sides set a single axis and keep the other local coordinate as it is. OnlyTop,
		// for example, moves y to the top edge and leaves x unchanged.
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft) {
			pos.x = region.xMin;
		} else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight) {
			pos.x = region.xMax;
		} else if (side == Side.Top || side == Side.Center || side == Side.Bottom) {
			pos.x = cx;
		}
		 
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop) {
			pos.y = region.yMax;
		} else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom) {
			pos.y = region.yMin;
		} else if (side == Side.Left || side == Side.Center || side == Side.Right) {
			pos.y = cy;
		}
		
		// The offset is in the parent's local units and is added after the snap. With bounds
		// spanning x from -200 to 200, side Right and offset.x of -20, x ends up at 180.
		pos.x += offset.x;
		pos.y += offset.y;		
		
		transform.localPosition = pos;
	}
}
