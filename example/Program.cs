using System;
using UnityEngine;

/// <summary>
/// The host's part: a small scene on a 2560x1080 screen in a debug build, run for a second of
/// frames, then what it drew.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Screen.SetResolution(2560, 1080, false);
        Debug.isDebugBuild = true;

        var cameraObject = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cameraObject.AddComponent<CameraAspectRatioControl>();
        cameraObject.AddComponent<FPSCounter>();
        new GameObject("Version", typeof(VersionNumber));

        for (int frame = 0; frame < 60; frame++)
        {
            Host.RunFrame(1f / 60f);
        }

        foreach (var label in GUI.drawnLabels)
        {
            Console.WriteLine(label.position + " " + label.text.Replace("\n", " | "));
        }
        Console.WriteLine("Camera pixelRect: " + Camera.main.pixelRect);
    }
}
