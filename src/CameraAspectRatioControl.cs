/*
 * Letterboxes or pillarboxes a camera before each render, so its viewport stays within the min/max
 * width-to-height range, and stores the resulting rect in pixelRect for other cameras to copy.
 */
using UnityEngine;

public class CameraAspectRatioControl : MonoBehaviour
{
	[Range(0.1f, 10f)]
	[Tooltip("The maximum aspect ratio (width/height) before we start adding black bars on the sides of the screen/window.")]
	public float maxAspectRatio = 1.7777778f;

	[Range(0.1f, 10f)]
	[Tooltip("The minimum aspect ratio (width/height) before we start adding black bars on the top and bottom of the screen/window.")]
	public float minAspectRatio = 1.3333334f;

	public Rect pixelRect;

	private Camera _camera;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		pixelRect = _camera.pixelRect;
	}

	private void OnPreRender()
	{
		float width = Screen.width;
		float height = Screen.height;
		if (_camera.targetTexture != null)
		{
			width = _camera.targetTexture.width;
			height = _camera.targetTexture.height;
		}
		float aspectRatio = width / height;
		Rect rect;
		if (aspectRatio > maxAspectRatio)
		{
			// Too wide: keep the full height and centre a narrower viewport, e.g. 2560x1080 with
			// max 1.7777778 gives width 1920 at x 320.
			float newWidth = Mathf.Floor(height * maxAspectRatio);
			float xOffset = Mathf.Floor((width - newWidth) / 2f);
			rect = new Rect(xOffset, 0f, newWidth, height);
		}
		else if (aspectRatio < minAspectRatio)
		{
			float newHeight = Mathf.Ceil(width / minAspectRatio);
			float yOffset = Mathf.Floor((height - newHeight) / 2f);
			rect = new Rect(0f, yOffset, width, newHeight);
		}
		else
		{
			rect = new Rect(0f, 0f, width, height);
		}
		// Assigned only when it differs, though pixelRect is refreshed either way.
		if (rect != _camera.pixelRect)
		{
			_camera.pixelRect = rect;
		}
		pixelRect = _camera.pixelRect;
	}
}
