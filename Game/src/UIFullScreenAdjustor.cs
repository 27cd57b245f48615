/*
 * At Start, sets the UIWidget size and the BoxCollider size to Config.RealWidth and
 * Config.RealHeight, then disables itself. The collider gets zero depth.
 */
using UnityEngine;

public class UIFullScreenAdjustor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Resize();
		this.enabled = false;
	}
	
	[ContextMenu("Execute")]
	public void Resize()
	{
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) {
            widget.width = (int)Config.RealWidth;
            widget.height = (int)Config.RealHeight;
        }

        BoxCollider box = GetComponent<BoxCollider>();
		if(box != null)
		{
			box.size = new Vector3(Config.RealWidth,Config.RealHeight, 0);
		}
    }
}
