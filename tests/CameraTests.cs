/*
 * Drives the camera helper components through simulated frames. The tests cover aspect-ratio
 * boxing and pixel-rect copying, conversions to and from normalised screen space, and camera event
 * forwarding. They also cover deferred render tasks, debug fly controls, click raycasts, and the
 * GL and UI line renderers. Each test builds its objects, runs Frames, then reads what the stubs
 * recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    /// <summary>
    /// 2560x1080 is wider than 16:9, so a 1920x1080 view is centred with (2560 - 1920) / 2 = 320.
    /// 1000x1000 is narrower than 4:3, so it becomes 1000x750 at y = (1000 - 750) / 2 = 125.
    /// 1600x1000, at 1.6, lies in between and keeps the whole screen.
    /// </summary>
    [Theory]
    [InlineData(2560, 1080, 320, 0, 1920, 1080)]
    [InlineData(1000, 1000, 0, 125, 1000, 750)]
    [InlineData(1600, 1000, 0, 0, 1600, 1000)]
    public void AspectRatioControlBoxesTheViewIntoRange(int width, int height, float x, float y, float w, float h)
    {
        Screen.SetResolution(width, height, false);
        var control = MainCamera().gameObject.AddComponent<CameraAspectRatioControl>();
        Frames(1);
        Assert.Equal(new Rect(x, y, w, h), control.pixelRect);
        Assert.Equal(new Rect(x, y, w, h), Camera.main.pixelRect);
    }

    [Fact]
    public void PixelRectCopierFollowsTheSourceCamera()
    {
        Screen.SetResolution(2560, 1080, false);
        Camera source = MainCamera();
        source.gameObject.AddComponent<CameraAspectRatioControl>();
        var copy = new GameObject("Overlay", typeof(Camera)).GetComponent<Camera>();
        copy.depth = 1;
        // The copier reads the source camera's rect, so after one frame the overlay has the same
        // 320-pixel pillarbox.
        copy.gameObject.AddComponent<CameraPixelRectCopier>().sourceCamera = source;
        Frames(1);
        Assert.Equal(new Rect(320, 0, 1920, 1080), copy.pixelRect);
    }

    [Fact]
    public void ExtensionsConvertBetweenWorldAndNormalisedScreen()
    {
        Camera camera = MainCamera();
        // Pixel (960, 540) maps to (0.5, 0.5), which puts the screen at 1920x1080, and z passes
        // through unchanged.
        AssertNear(new Vector3(0.5f, 0.5f, 3f), camera.ScreenSpacePosToNormalised(new Vector3(960, 540, 3)));
        AssertNear(new Vector3(480, 270, 3), camera.ScreenSpacePosFromNormalised(new Vector3(0.25f, 0.25f, 3)));
        AssertNear(new Vector3(0.5f, 0.5f, 10f), camera.WorldToScreenPointNormalised(new Vector3(0, 0, 10)));
        Vector3 world = new Vector3(2, -1, 8);
        AssertNear(world, camera.WorldFromScreenPointNormalised(camera.WorldToScreenPointNormalised(world)));
    }

    [Fact]
    public void ListenerPassesOnTheCameraEvents()
    {
        var go = new GameObject("Camera");
        // The object starts inactive, so the enable event fires only after the handlers are
        // attached.
        go.SetActive(false);
        var listener = go.AddComponent<CameraListener>();
        var seen = new List<string>();
        listener.onEnableEvent += c => seen.Add("enable");
        listener.onUpdateEvent += c => seen.Add("update");
        listener.onPreCullEvent += c => seen.Add("precull");
        listener.onPostCullEvent += c => seen.Add("prerender");
        listener.onPostRenderEvent += c => seen.Add("postrender");
        listener.onDisableEvent += c => seen.Add(c == go.GetComponent<Camera>() ? "disable" : "wrong camera");
        go.SetActive(true);
        Frames(1);
        go.SetActive(false);
        Assert.Equal(new[] { "enable", "update", "precull", "prerender", "postrender", "disable" }, seen);
        Assert.Same(go.GetComponent<Camera>(), ((ICameraListener)listener).camera);
    }

    [Fact]
    public void DeferredRenderTaskRunsItsActionWhenTheCameraRenders()
    {
        MainCamera().gameObject.AddComponent<DeferredRenderTask>();
        bool ran = false;
        // The task waits for the camera's next render, so it has not run when AddTask returns.
        var task = DeferredRenderTask.AddTask(() => ran = true);
        Assert.False(ran);
        Frames(1);
        Assert.True(ran);
        Assert.True(task.IsCompletedSuccessfully);
    }

    [Fact]
    public void DebugCameraControlsFlyAndTurnUnlessTheMouseIsOverUI()
    {
        var controls = MainCamera().gameObject.AddComponent<DebugCameraControls>();
        Input.axes["Forward"] = 1f;
        Input.keysHeld.Add(KeyCode.LeftShift);
        // Holding Forward at 1 with LeftShift over a one-second frame moves the camera exactly one
        // unit along z.
        Frames(1, 1f);
        AssertNear(new Vector3(0, 0, 1f), controls.transform.position);

        Input.keysHeld.Clear();
        Input.axes.Clear();
        Input.axes["Mouse X"] = 90f;
        Input.mouseButtonsHeld.Add(0);
        Frames(1);
        // A Mouse X of 90 with the left button held turns the camera so that its forward axis
        // points right.
        AssertNear(Vector3.right, controls.transform.rotation * Vector3.forward);

        Input.axes["Forward"] = 1f;
        Add<UnityEngine.EventSystems.EventSystem>().pointerOverGameObject = new GameObject("Button");
        Frames(1, 1f);
        // With the pointer over a UI object, Forward is ignored and the position stays where the
        // first step left it.
        AssertNear(new Vector3(0, 0, 1f), controls.transform.position);
    }

    [Fact]
    public void MouseClickListenerRaisesItsEventWithTheHitPoint()
    {
        MainCamera();
        var sphere = new GameObject("Globe", typeof(SphereCollider));
        sphere.transform.position = new Vector3(0, 0, 10);
        sphere.GetComponent<SphereCollider>().radius = 1f;
        sphere.AddComponent<MouseClickListener>().eventName = "Clicked";
        var raised = new List<DynamicEvent.Args>();
        System.EventHandler<DynamicEvent.Args> listener = (src, args) => raised.Add(args);
        DynamicEvent.AddListener("Clicked", listener);
        try
        {
            Input.mousePosition = new Vector3(960, 540);
            Input.mouseButtonsHeld.Add(0);
            Frames(1);
            // The click is raised on release, not on press.
            Assert.Empty(raised);
            Input.mouseButtonsHeld.Clear();
            Frames(1);
            Assert.Single(raised);
            Assert.Same(sphere, raised[0].data["gameObject"]);
            // The ray from the screen centre meets the unit sphere at z = 10 on its near side: 10
            // - 1 = 9.
            AssertNear(new Vector3(0, 0, 9), (Vector3)raised[0].data["clickPos"]);
        }
        finally
        {
            // DynamicEvent.AddListener is static, so the listener would outlive the test unless it
            // is removed here, even when an assert fails.
            DynamicEvent.RemoveListener("Clicked", listener);
        }
    }

    [Fact]
    public void LineRendererGLDrawsFadedByItsCanvasGroups()
    {
        MainCamera();
        var outer = Add<CanvasGroup>("Outer");
        outer.alpha = 0.4f;
        var inner = Add<CanvasGroup>("Inner");
        inner.alpha = 0.5f;
        inner.transform.SetParent(outer.transform, false);
        var line = Add<LineRendererGL>("Line");
        line.transform.SetParent(inner.transform, false);
        line.transform.position = new Vector3(1, 0, 0);
        line.endPos = new Vector3(0, 1, 0);
        Frames(1);
        GL.Primitive drawn = Assert.Single(GL.drawn);
        Assert.Equal(GL.LINES, drawn.mode);
        // The alphas of the nested groups multiply: 0.4 × 0.5 = 0.2.
        Assert.Equal(0.2f, drawn.color.a, 4);
        AssertNear(new Vector3(1, 0, 0), drawn.vertices[0]);
        // In world space, endPos is added to the line's position: (1, 0, 0) + (0, 1, 0) = (1, 1,
        // 0).
        AssertNear(new Vector3(1, 1, 0), drawn.vertices[1]);

        line.renderSpace = LineRendererGL.RenderSpace.ScreenSpace;
        Frames(1);
        // In screen space, the end vertex is endPos itself.
        AssertNear(new Vector3(0, 1, 0), GL.drawn[0].vertices[1]);

        Camera.main.cullingMask = 0;
        Frames(1);
        Assert.Empty(GL.drawn);
    }

    [Fact]
    public void LineRendererUIBuildsAQuadForEachSegmentAndJoint()
    {
        var line = Add<LineRendererUI>("Line");
        line.rectTransform.sizeDelta = new Vector2(100, 50);
        line.points = new[] { new Vector2(0, 0), new Vector2(1, 0) };
        Frames(1);
        var vertex = new UnityEngine.UI.UIVertex();
        var corners = new List<Vector3>();
        for (int i = 0; i < line.vertexHelper.currentVertCount; i++)
        {
            line.vertexHelper.PopulateUIVertex(ref vertex, i);
            corners.Add(vertex.position);
        }
        Assert.Equal(4, corners.Count);
        // The 100x50 rect centred on its pivot spans x from -50 to 50 and puts y = 0 at -25. The
        // corners at -26 and -24 show a line width of 2 around that y.
        AssertNear(new Vector3(-50, -26), corners[0]);
        AssertNear(new Vector3(50, -24), corners[2]);

        line.points = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) };
        Frames(1);
        // Three points give two segment quads and one joint quad: 3 × 4 = 12 vertices.
        Assert.Equal(12, line.vertexHelper.currentVertCount);
    }
}
