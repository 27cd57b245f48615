/*
 * Multiplies the local scale once by how far the screen's aspect differs from 1024:576, so the
 * factor is never below 1. A 4:3 screen gives 1.333, and a 2:1 screen gives 1.125.
 */
using UnityEngine;

public class UIFullDesignAdjustor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateBackground();
	}

	private void UpdateBackground()
	{
		float screenWith = (float)Screen.width / (float)Screen.height;
		float desWith = 1024f / 576f;

		float scale;
		
		scale = screenWith > desWith ? screenWith / desWith : desWith / screenWith;

		transform.localScale *= scale;
	}
}
