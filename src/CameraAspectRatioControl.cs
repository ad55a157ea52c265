using UnityEngine;

/// <summary>
/// Letterboxes or pillarboxes the camera so that its aspect stays within the min and max ratios,
/// and publishes the result in pixelRect.
/// </summary>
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
		float num = Screen.width;
		float num2 = Screen.height;
		// A render texture's size takes the place of the screen size.
		if (_camera.targetTexture != null)
		{
			num = _camera.targetTexture.width;
			num2 = _camera.targetTexture.height;
		}
		float num3 = num / num2;
		Rect rect;
		// If the view is too wide, bars go on the sides. Example: 2560x1080 with a max of 16:9
		// gives a width of 1920, offset 320.
		if (num3 > maxAspectRatio)
		{
			float num4 = Mathf.Floor(num2 * maxAspectRatio);
			float num5 = Mathf.Floor((num - num4) / 2f);
			rect = new Rect(num5, 0f, num4, num2);
		}
		else if (num3 < minAspectRatio)
		{
			// If the view is too tall, bars go on the top and bottom. Example: 1000x1000 with a
			// min of 4:3 gives a height of 750, offset 125.
			float num6 = Mathf.Ceil(num / minAspectRatio);
			float num7 = Mathf.Floor((num2 - num6) / 2f);
			rect = new Rect(0f, num7, num, num6);
		}
		else
		{
			rect = new Rect(0f, 0f, num, num2);
		}
		// Assigns only on change to avoid setting the rect on every frame.
		if (rect != _camera.pixelRect)
		{
			_camera.pixelRect = rect;
		}
		pixelRect = _camera.pixelRect;
	}
}
