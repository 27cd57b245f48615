/*
 * Multiplies the local scale by the ratio between the screen's aspect and the texture's aspect,
 * never below 1. Each Execute from the context menu multiplies again, so repeated runs compound
 * the scale.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UIFullTextureAdjustor : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Resize();
		this.enabled = false;
	}

	[ContextMenu("Execute")]
	public void Resize()
	{
		UITexture image = GetComponent<UITexture>();
		if (image != null)
		{
			float spriteWith = (float)image.width / (float)image.height;
			float screenWith = (float)Screen.width / (float)Screen.height;

			float scale;

			scale = screenWith > spriteWith ? screenWith / spriteWith : spriteWith / screenWith;

            transform.localScale *= scale;
		}
	}
}
