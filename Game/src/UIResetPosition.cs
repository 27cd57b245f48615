/*
 * Places this object just after a base object's widgets, either below it or to its right,
 * separated by gap. Start only disables the component, so the placement runs when UpdatePosition
 * is called or chosen from the context menu.
 */
using UnityEngine;

public class UIResetPosition : MonoBehaviour {
	public enum Style{
		Horizontal,
		vertical,
	}

	public Transform baseTransform;
	public float gap = 0;
	public Style style = Style.vertical;

	void Start () {
		enabled = false;
	}

	[ContextMenu("Execute")]
	public void UpdatePosition(){
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (baseTransform);
		if(style == Style.vertical){
			// Uses the base's position minus its full bounds height; for example, base y -100,
			// height 80 and gap 10 give y -190. Only y changes here, and only x in the other
			// branch.
			float y = baseTransform.localPosition.y - bounds.size.y -gap;
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,y , gameObject.transform.localPosition.z);
		}else{
			float x = baseTransform.localPosition.x + bounds.size.x + gap;
			gameObject.transform.localPosition  =new Vector3(x,gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
		}
	}
}
