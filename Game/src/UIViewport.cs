using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it draw within the specified area,
/// regardless of the size of the actual rendering window.
/// This is an incredibly useful script for cinematics.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class  UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

    private Camera mCam;

    private void Start()
    {
        mCam = this.GetComponent<Camera>();

        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topScreenPoint = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomScreenPoint = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rect is normalised with origin bottom-left, so x comes from topLeft and y
			// from bottomRight. Example: on a 1000x1000 screen, corners at (100,500) and (300,200)
			// give rect (0.1, 0.2, 0.2, 0.3).
			Rect pixelRect = new Rect(
                topScreenPoint.x / Screen.width,
                bottomScreenPoint.y / Screen.height,
                (bottomScreenPoint.x - topScreenPoint.x) / Screen.width,
                (topScreenPoint.y - bottomScreenPoint.y) / Screen.height);

			// Scales the orthographic size with the rect height, so fullSize 1 and height 0.3 give
			// 0.3.
			float fullOthSize = fullSize * pixelRect.height;

			if (pixelRect != mCam.rect)
			{
                mCam.rect = pixelRect;
			}

            if (mCam.orthographicSize != fullOthSize)
            {
                mCam.orthographicSize = fullOthSize;
            }
		}
	}
}
