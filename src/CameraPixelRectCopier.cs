/*
 * Keeps this camera's viewport equal to the rect published by the CameraAspectRatioControl on
 * sourceCamera, at Start and before each render; with no source set the viewport is left alone.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraPixelRectCopier : MonoBehaviour
{
	public Camera sourceCamera;

	private Camera _camera;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	private void Start()
	{
		CopyPixelRect();
	}

	private void OnPreRender()
	{
		CopyPixelRect();
	}

	private void CopyPixelRect()
	{
		if (sourceCamera != null)
		{
			Rect pixelRect = sourceCamera.GetComponent<CameraAspectRatioControl>().pixelRect;
			if (_camera.pixelRect != pixelRect)
			{
				_camera.pixelRect = pixelRect;
			}
		}
	}
}
