/*
 * On Awake, if the screen is narrower than 1024:576, sets the camera's orthographic size to the
 * ratio of the two aspects. On 4:3 this gives 1.7778/1.3333, about 1.333. Wider screens keep their
 * size.
 */
using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		UpdateCameraSize();
	}

	private void UpdateCameraSize()
	{
		float screenWith = (float)Screen.width / (float)Screen.height;
		float desWith = 1024f / 576f;
		if (screenWith < desWith)
		{
			GetComponent<Camera>().orthographicSize = desWith/screenWith;
		}
	}
    
}
