/*
 * These tests drive the debug overlay through a controller component that shows one named debug
 * view at a time. The Views helper builds a main camera and one object holding the requested view
 * components plus the controller. Shown asks that controller, reached through GameViews.Static, to
 * show a view, runs a frame and returns the single label drawn. Tests that need the views alive
 * set Debug.isDebugBuild first. Frames(n, dt) advances the scene, and its frame duration feeds the
 * measured values in the FPS test.
 */
using System.Linq;
using Game.UserInput;
using Opencoding.Console;
using UnityEngine;
using Vectrosity;
using Xunit;

public class DebugTests : SceneTest
{
    /// <summary>
    /// The view types go into the GameObject constructor and the controller is added afterwards on
    /// the same object, so every view is already a sibling component. The globe test later moves
    /// Camera.main, which is why the camera is created here first.
    /// </summary>
    private static DebugViewController Views(params System.Type[] views)
    {
        MainCamera();
        var go = new GameObject("Debug", views);
        return go.AddComponent<DebugViewController>();
    }

    /// <summary>
    /// Runs one frame so the shown view gets to draw. Single throws if the view drew no label or
    /// more than one, so each view must draw exactly one.
    /// </summary>
    private static string Shown(string viewName)
    {
        GameViews.Static.debugViewController.ShowDebugView(viewName);
        Frames(1);
        return GUI.drawnLabels.Single().text;
    }

    [Fact]
    public void ControllerShowsOneViewAtATimeByName()
    {
        Debug.isDebugBuild = true;
        var controller = Views(typeof(DebugViewFPS), typeof(DebugViewList));
        var fps = controller.GetComponent<DebugViewFPS>();
        var list = controller.GetComponent<DebugViewList>();
        Assert.False(controller.isShown);
        // Names match without regard to case, so "fps" and "LIST" both select views.
        controller.ShowDebugView("fps");
        Assert.True(fps.isShown && fps.enabled);
        // Showing another view turns the previous one off completely: both isShown and enabled
        // become false on the FPS view.
        controller.ShowDebugView("LIST");
        Assert.False(fps.isShown || fps.enabled);
        // The reported name is the view's own spelling, not the spelling that was asked for.
        Assert.Equal("List", controller.currentShownViewName);
        // No view is named Globe here, so this request leaves the list view shown.
        controller.ShowDebugView("Globe");
        Assert.True(list.isShown);
        controller.HideDebugView();
        Assert.False(controller.isShown || list.isShown);
    }

    [Fact]
    public void ControllerDestroysTheViewsAndItselfInAReleaseBuild()
    {
        // Debug.isDebugBuild is left unset, so after one frame the controller destroys itself and
        // every debug view, including one on an object it was never given. The == null checks rely
        // on Unity's overloaded equality for destroyed objects.
        var view = new GameObject("Other").AddComponent<DebugViewList>();
        var controller = Views(typeof(DebugViewFPS));
        Frames(1);
        Assert.True(controller == null);
        Assert.True(view == null);
    }

    [Fact]
    public void FPSViewReportsTheMeasuredIntervals()
    {
        Debug.isDebugBuild = true;
        Views(typeof(DebugViewFPS));
        // Before any frame has been measured, every figure reads zero.
        Assert.Equal("FPS: 0.00\nMax: 0.00\nMin: 0.00\nAvg: 0.00", Shown("FPS"));
        // Frame durations of 0.02 s and 0.04 s correspond to 50 and 25 FPS, which appear as the
        // current, maximum and minimum values.
        Frames(1, 0.02f);
        Frames(1, 0.04f);
        Frames(1, 0.02f);
        Assert.Equal("FPS: 50.00\nMax: 50.00\nMin: 25.00\nAvg: 33.33", GUI.drawnLabels.Single().text);
        GameViews.Static.debugViewController.HideDebugView();
        // Three one-second frames while the view is hidden would otherwise give 1 FPS. The
        // unchanged text shows that the view measures only while it is shown.
        Frames(3, 1f);
        Assert.Equal("FPS: 50.00\nMax: 50.00\nMin: 25.00\nAvg: 33.33", Shown("FPS"));
    }

    [Fact]
    public void ListViewNamesTheViews()
    {
        Debug.isDebugBuild = true;
        Views(typeof(DebugViewList), typeof(DebugViewFPS));
        // The list gives every view on the controller's object in component order, List then FPS,
        // after a heading and a blank line.
        Assert.Equal("Available View Names:\n\nList, FPS", Shown("List"));
    }

    [Fact]
    public void GlobeMousePositionViewShowsTheCoordinatesUnderTheMouse()
    {
        Debug.isDebugBuild = true;
        Views(typeof(DebugViewGlobeMousePosition));
        // The object named Globe with a unit sphere collider at the origin is what the mouse ray
        // hits.
        new GameObject("Globe", typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 1f;
        // The camera sits 10 units from the origin, 30 degrees up (5 = 10·sin 30°, 8.660254 =
        // 10·cos 30°), and pitches down 30 degrees. A ray through (960, 540) then heads for the
        // sphere's centre and meets its surface 30 degrees up.
        Camera.main.transform.position = new Vector3(0, 5, -8.660254f);
        Camera.main.transform.rotation = Quaternion.AngleAxis(30, Vector3.right);
        Input.mousePosition = new Vector3(960, 540);
        string[] shown = Shown("GlobeMousePosition").Split(' ');
        // X is compared exactly, while Y is compared to three decimals because the hit point comes
        // from float ray maths.
        Assert.Equal(("X:", 0f, "Y:"), (shown[0], float.Parse(shown[1]), shown[2]));
        Assert.Equal(30f, float.Parse(shown[3]), 3);
        // From (-10, 0, 0), facing +X, the ray meets the sphere at (-1, 0, 0), which the view
        // reports as X -90, Y 0.
        Camera.main.transform.position = new Vector3(-10, 0, 0);
        Camera.main.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Frames(1);
        Assert.Equal("X: -90 Y: 0", GUI.drawnLabels.Single().text);
        // From the screen corner the ray misses the small distant sphere, and the view still draws
        // one label, an empty one.
        Input.mousePosition = Vector3.zero;
        Frames(1);
        Assert.Equal("", GUI.drawnLabels.Single().text);
    }

    [Fact]
    public void MouseInputViewFollowsTheInputEventsAndMarksTheScroll()
    {
        Debug.isDebugBuild = true;
        Views(typeof(DebugViewMouseInput), typeof(DebugViewFPS));
        // The view follows the events raised by this MouseInputEvents component, not Input
        // directly.
        Add<MouseInputEvents>("Input");
        Shown("MouseInput");
        Input.mousePosition = new Vector3(100, 200);
        Frames(1);
        // Scroll deltas of 2 and then 1 add up to an offset of 3. The start position stays where
        // scrolling began.
        Input.mouseScrollDelta = new Vector2(0, 2);
        Frames(1);
        Input.mouseScrollDelta = new Vector2(0, 1);
        Frames(1);
        Assert.Equal("Screen Pos: (100.00, 200.00)\nIs Over UI: False\nScrolling: True\nScroll Offset: 3\nScroll Start Pos: (100.00, 200.00)", GUI.drawnLabels.Single().text);
        // While scrolling, the view keeps four lines alive. The third one ends at (100, 215), 15
        // pixels above the start for the offset of 3.
        Assert.Equal(4, VectorLine.liveLines.Count);
        Assert.Equal(new Vector2(100, 215), VectorLine.liveLines[2].points2[1]);
        // A frame with no scroll delta ends the scroll: the lines go, but the last offset stays on
        // the label.
        Frames(1);
        Assert.Contains("Scrolling: False\nScroll Offset: 3", GUI.drawnLabels.Single().text);
        Assert.Empty(VectorLine.liveLines);
        Input.mouseScrollDelta = new Vector2(0, 1);
        Frames(1);
        Assert.Equal(4, VectorLine.liveLines.Count);
        Shown("FPS"); // The scroll ends in this frame, while the view is hidden.
        Input.mousePosition = new Vector3(300, 400);
        // The lines are gone even though the view was hidden when the scroll ended. Shown again,
        // it still reports the old screen position and an unfinished scroll with offset 1, because
        // it took no events while hidden.
        Frames(2);
        Assert.Empty(VectorLine.liveLines);
        Assert.StartsWith("Screen Pos: (100.00, 200.00)\nIs Over UI: False\nScrolling: True\nScroll Offset: 1", Shown("MouseInput"));
    }

    [Fact]
    public void FPSCommandsTypedIntoTheConsoleShowAndHideTheCounter()
    {
        Camera camera = MainCamera();
        var commands = Add<ShowHideFPSCounter>("Commands");
        var console = Add<DebugConsole>("Console");
        // A successful command returns null. ShowFPS adds an FPSCounter to the main camera, and
        // repeating it still leaves exactly one.
        Assert.Null(console.RunCommand("ShowFPS"));
        Assert.NotNull(camera.GetComponent<FPSCounter>());
        console.RunCommand("ShowFPS");
        Assert.Single(camera.GetComponents<FPSCounter>());
        console.RunCommand("ToggleFPS");
        // The frame lets the toggle's removal of the counter take effect before IsShowingFPS is
        // checked.
        Frames(1);
        Assert.False(commands.IsShowingFPS());
        console.RunCommand("HideFPS");
        // Command names ignore case: after HideFPS, "togglefps" shows the counter again.
        console.RunCommand("togglefps");
        Assert.True(commands.IsShowingFPS());
        Assert.Equal("Unknown command: Fly", console.RunCommand("Fly"));
        // Once the ShowHideFPSCounter object is destroyed, the console no longer knows its
        // commands.
        Object.Destroy(commands.gameObject);
        Frames(1);
        Assert.Equal("Unknown command: ShowFPS", console.RunCommand("ShowFPS"));
    }

    [Fact]
    public void ConsoleCreatorMakesTheConsoleOnceInADebugBuild()
    {
        var consolePrefab = Host.CreateAsset("Console");
        consolePrefab.AddComponent<DebugConsole>();
        var creatorPrefab = Host.CreateAsset("Creator");
        creatorPrefab.AddComponent<DebugConsoleCreator>().debugConsolePrefab = consolePrefab;

        // Outside a debug build the creator destroys itself in its first frame and makes no
        // console.
        var releaseCreator = Object.Instantiate(creatorPrefab);
        Frames(1);
        Assert.True(releaseCreator == null);
        Assert.Null(Object.FindObjectOfType<DebugConsole>());

        Debug.isDebugBuild = true;
        var creator = Object.Instantiate(creatorPrefab);
        // Two creators in a debug build still yield one console. It is parented under the first
        // creator, which then removes its own creator component, and the second creator is
        // destroyed.
        var second = Object.Instantiate(creatorPrefab);
        Frames(1);
        var console = Object.FindObjectsOfType<DebugConsole>().Single();
        Assert.Same(creator.transform, console.transform.parent);
        Assert.Null(creator.GetComponent<DebugConsoleCreator>());
        Assert.True(second == null);
        // The console outlives the scene load, so it keeps existing across scenes.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Next");
        Assert.True(console != null);
    }
}
