/*
 * Anchors the object to an edge, corner or centre of a screen of Config.RealWidth by
 * Config.RealHeight, then adds a fixed offset. Start does this once for a width of 1280, and
 * context-menu entries repeat it with other widths.
 */
using UnityEngine;

public class UIAnchorCenter : MonoBehaviour {
	/// <summary>
	/// Positions the object once, then turns the component off.
	/// </summary>
	private void Start () {
		Reposition(1280f);
		enabled = false;
	}

	[ContextMenu("iPad")]
	public void RepositionIPad () {
		Reposition(960f);
	}

	[ContextMenu("iPhone4")]
	public void RepositionIPone4 () {
		Reposition(1080f);
	}

	[ContextMenu("iPhone5")]
	public void RepositionIPone5 () {
		Reposition(1280f);
	}

	private void Reposition (float width) {
		// Only outside play mode does the width argument overwrite Config.RealWidth; while
		// playing, the existing RealWidth is used.
		if (!Application.isPlaying)
			Config.RealWidth = width;

		Vector3 pos = transform.localPosition;

		// For example, with a width of 1280, Side.Right and an offset of (-20, 0), x becomes 640 -
		// 20 = 620. OnlyTop and OnlyBottom match none of these branches and keep the current x.
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft || side == Side.OnlyLeft) {
			pos.x = -Config.RealWidth * 0.5f;
		} else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight || side == Side.OnlyRight) {
			pos.x = Config.RealWidth * 0.5f;
		} else if (side == Side.Top || side == Side.Center || side == Side.Bottom) {
			pos.x = 0f;
		}

		// OnlyLeft and OnlyRight match none of these branches and keep the current y.
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight || side == Side.OnlyTop) {
			pos.y = Config.RealHeight * 0.5f;
		} else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight || side == Side.OnlyBottom) {
			pos.y = -Config.RealHeight * 0.5f;
		} else if (side == Side.Left || side == Side.Center || side == Side.Right) {
			pos.y = 0f;
		}
			
		// Apply the offset
		pos.x += offset.x;
		pos.y += offset.y;

		transform.localPosition = pos;
	}

	public enum Side {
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

	public Vector2 offset;
	public Side side = Side.Top;
}
