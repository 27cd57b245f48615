/*
 * Resizes this object's UIWidget to the widget bounds under baseTransform plus gap, in height or
 * in width. Setting resizeNow enables the component so that the next LateUpdate runs Resize once
 * and then disables it again. With autoLayout, the nearest parent UILayoutBox is then asked to
 * relayout. UILayoutBox sets resizeNow in the other direction, so the two can trigger each other
 * up the hierarchy.
 */
using UnityEngine;

public class UIAutoSize : MonoBehaviour {
	public enum Direction
	{
		Horizontal,
		vertical
	}
	public Direction style = Direction.vertical;
	public Transform baseTransform;
	public float gap = 0;
	public bool autoLayout = false;
	
	private bool mResize = false;
	
	void LateUpdate(){
		if(mResize)
		{
			Resize();
		}
		// Turns itself off after every pass, so it costs frames only after a resizeNow request.
		this.enabled = false;
	}
	
    public bool resizeNow {
        set {
            if (value) {
                mResize = true;
                this.enabled = true;
            }
        }
    }

    [ContextMenu("Execute")]
	public void Resize()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if(widget != null)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(baseTransform);
			
			if (style == Direction.vertical)
			{
				// The result is truncated to an int. Bounds of 180.6 with gap 10 give a height of
				// 190.
				widget.height = (int)(bounds.size.y+gap);
			}
			else{
				widget.width = (int)(bounds.size.x + gap);
			}
		}

		if (autoLayout) {
			UILayoutBox layout = NGUITools.FindInParents<UILayoutBox>(gameObject);
			if(layout == null)
			{
				// With no UILayoutBox above it, autoLayout switches off for good and the method
				// returns before mResize is cleared.
				autoLayout = false;
				return;
			}
			
			layout.layoutNow = true;
		}

		mResize = false;
	}
}
