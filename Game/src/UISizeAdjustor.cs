/*
 * Sizes the attached UIWidget to Config.RealWidth and Config.RealHeight plus sizeOffset, and moves
 * it to positionOffset. It does this once at Start, before the base Start runs, or on demand from
 * the context menu.
 */
using UnityEngine;

public class UISizeAdjustor : DisableBehaviour {
	public Vector3 positionOffset;
	public Vector3 sizeOffset;

	protected override void Start () {
		Resize ();
		base.Start ();
	}

	[ContextMenu("Execute")]
	public void Resize () {
		UIWidget widget = GetComponent<UIWidget> ();
		if (widget != null) {
			// The int cast drops any fractional part of the size.
			widget.width = (int)(Config.RealWidth + sizeOffset.x);
			widget.height = (int)(Config.RealHeight + sizeOffset.y);
			transform.localPosition = positionOffset;
		}
	}
}
