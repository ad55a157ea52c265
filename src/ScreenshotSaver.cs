using System;
using UnityEngine;

/// <summary>
/// Renders cameras into a texture of a given size and hands it to whoever listens.
/// </summary>
public static class ScreenshotSaver
{
    public static event Action<Texture2D> OnCompleteScreenshotCapture;

    /// <summary>
    /// Renders each camera in turn into one width x height target, then raises
    /// OnCompleteScreenshotCapture with a new texture holding the result.
    /// </summary>
    public static void CaptureScreenshot(int width, int height, Camera[] cameras)
    {
        var renderTexture = new RenderTexture(width, height, 24);
        foreach (Camera camera in cameras)
        {
            RenderTexture previousTarget = camera.targetTexture;
            camera.targetTexture = renderTexture;
            camera.Render();
            camera.targetTexture = previousTarget;
        }

        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = renderTexture;
        var screenshot = new Texture2D(width, height);
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshot.Apply();
        RenderTexture.active = previousActive;
        UnityEngine.Object.Destroy(renderTexture);

        OnCompleteScreenshotCapture?.Invoke(screenshot);
    }
}
