/*
 * Sizes this object's UIWidget to a base object's widget bounds plus gap: height in vertical
 * style, width otherwise. Nothing happens without a UIWidget.
 */
using UnityEngine;

public class UIResetSize : MonoBehaviour {
	public enum Style{
		Horizontal,
		vertical,
	}
	
	public Transform baseTransform;
	public float gap = 0;
	public Style style = Style.vertical;

	void Start () {
	}

	[ContextMenu("Execute")]
	public void UpdateSize(){
		UIWidget widget = GetComponent<UIWidget> ();
		if(widget != null){
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (baseTransform);
			if(style == Style.vertical){
				// The cast truncates; for example, 80.7 + 10 gives 90.
				widget.height = (int)( bounds.size.y + gap);
			}else{
				widget.width = (int)(bounds.size.x + gap);
			}
		}
	}
}
