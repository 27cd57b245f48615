/*
 * Multiplies the local scale by the screen aspect over 1024:576, plus 0.005. A 4:3 screen gives
 * 0.755.
 */
using UnityEngine;

public class UIFullWidthAdjustor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float screenWith = (float)Screen.width / (float)Screen.height;
		float desWith = 1024f / 576f;
		
		float scale = screenWith / desWith + 0.005f;
		
		transform.localScale *= scale;
	}
}
