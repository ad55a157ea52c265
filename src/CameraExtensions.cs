using UnityEngine;

/// <summary>
/// Camera extension.
/// </summary>
public static class CameraExtensions
{
	/// <summary>
	/// Is called to extend the screenspace position into normalised position.
	/// </summary>
	/// <returns>The screenspace position of the normalised position.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="screenSpacePos">Screen space position.</param>
	public static Vector3 ScreenSpacePosToNormalised(this Camera camera, Vector3 screenSpacePos)
	{
		// Vector3 is a struct, so this works on a copy and the caller's value is unchanged. z
		// passes through untouched, so depth survives a round trip. Example: x 960 on a
		// 1920-pixel-wide camera gives 0.5.
		Vector3 normalisedScreenSpacePos = screenSpacePos;

		// A camera with zero pixel width or height divides by zero here, giving infinity or NaN.
		normalisedScreenSpacePos.x /= camera.pixelWidth;
		normalisedScreenSpacePos.y /= camera.pixelHeight;

		return normalisedScreenSpacePos;
	}
	
	/// <summary>
	/// Is called to extend to get the screen space position from the normalised position.
	/// </summary>
	/// <returns>The screenspace position from normalised position.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="screenSpacePos">Screen space position.</param>
	public static Vector3 ScreenSpacePosFromNormalised(this Camera camera, Vector3 screenSpacePos)
	{
		Vector3 realScreenSpacePos = screenSpacePos;

		// Inverse of ScreenSpacePosToNormalised: 0.5 times 1920 gives 960.
		realScreenSpacePos.x *= camera.pixelWidth;
		realScreenSpacePos.y *= camera.pixelHeight;

		return realScreenSpacePos;
	}
	
	/// <summary>
	/// Is called to extend to convert world space position into screenspace position normalized.
	/// </summary>
	/// <returns>The screen space position normalised.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="position">Position.</param>
	public static Vector3 WorldToScreenPointNormalised(this Camera camera, Vector3 position)
	{
		return camera.ScreenSpacePosToNormalised(camera.WorldToScreenPoint(position));
	}
	
	/// <summary>
	/// Gets a world point from a normalized screen space position.
	/// </summary>
	/// <returns>The world point from normalised screen space point.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="position">Position.</param>
	public static Vector3 WorldFromScreenPointNormalised(this Camera camera, Vector3 position)
	{
		// ScreenToWorldPoint reads z as the distance from the camera, so z must be set for a
		// meaningful point.
		return camera.ScreenToWorldPoint(camera.ScreenSpacePosFromNormalised(position));
	}
}
