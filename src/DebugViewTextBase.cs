using UnityEngine;

/// <summary>
/// Base class for debugging views that display text. Encapsulates most of the drawing concerns,
/// subclasses just need to provide the text to display.
/// </summary>
public abstract class DebugViewTextBase : DebugViewBase
{
    /// <summary>
    /// The debug text to show. Should be overridden by subclasses. This prevents subclasses
    /// from overriding the OnViewGUI() method while keeping the somewhat stubborn
    /// DebugView code in its current state, reducing bugs.
    /// </summary>
    protected abstract string debugText { get; }

    /// <summary>
    /// Draws the debug text across the main camera's viewport.
    /// </summary>
    protected sealed override void OnViewGUI()
    {
        Camera mainCamera = Camera.main;
        // Requires a main camera; the label fills its pixel size and reads debugText on every GUI
        // pass.
        GUI.Label(new Rect(0, 0, mainCamera.pixelWidth, mainCamera.pixelHeight), debugText);
    }

}
