/*
 * Multiplies the local scale once at Start by the ratio between the screen's aspect and the
 * sprite's aspect, never below 1. A 1024x768 sprite on a 16:9 screen scales by 1.333.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UIFullSpriteAdjustor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateBackground();
	}

	private void UpdateBackground()
	{
		UISprite sprite = GetComponent<UISprite>();
		if(sprite != null)
		{
			float screenWith = (float)Screen.width / (float)Screen.height;
			float spriteWith = (float)sprite.width / (float)sprite.height;

			float scale;

			scale = screenWith > spriteWith ? screenWith / spriteWith : spriteWith / screenWith;

			transform.localScale *= scale;

		}
	}
}
