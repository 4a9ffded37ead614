/*
 * Fits this camera's viewport to the screen area between two world markers as seen by
 * sourceCamera, and scales the orthographic size with that area's height.
 */
using UnityEngine;

/// <summary>
/// Viewport camera controller script.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;

	void Start ()
	{
		mCam = camera;
		
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Normalised rect with screen y pointing up. On a 1000x500 screen, p0 (100,400) and p1
			// (600,100) give (0.1, 0.2, 0.5, 0.6) and an orthographic size of fullSize × 0.6.
			Rect rect = new Rect(p0.x / Screen.width, p1.y / Screen.height,
				(p1.x - p0.x) / Screen.width, (p0.y - p1.y) / Screen.height);

			float ortho = fullSize * rect.height;

			// Assigns only when the value has changed.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != ortho) mCam.orthographicSize = ortho;
		}
	}
}
