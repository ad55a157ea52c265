/*
 * Runs the project's general components through simulated frames of chosen lengths and checks the
 * results. The tests cover rect tweens, animator finish flags, delayed calls, scene-load survival,
 * sibling order, frame-rate labels and fading audio. They also cover attachment lookup, row
 * layout, scroll distance, sorting layers, following, the build label and window-size limits.
 * Small helpers build the audio player and the window restrictor with fixed settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ComponentTests : SceneTest
{
    [Fact]
    public void AnimatableRectTweensToTheLayoutAndCallsBack()
    {
        var rect = new GameObject("Panel", typeof(RectTransform)).AddComponent<AnimatableRect>();
        int completed = 0;
        // The layout action describes the end state. Right after Animate the rect still reads
        // zero, so the tween starts from the old values.
        rect.Animate(1f, () => { rect.rectTransform.anchoredPosition = new Vector2(100, 0); rect.rectTransform.sizeDelta = new Vector2(50, 50); }, () => completed++);
        Assert.Equal(Vector2.zero, rect.rectTransform.anchoredPosition);
        Frames(1, 0.25f);
        // After 0.25 of 1 s the progress matches 3t² - 2t³ = 0.1875 - 0.03125 = 0.15625, so x =
        // 100 × 0.15625 = 15.625.
        Assert.Equal(15.625f, rect.rectTransform.anchoredPosition.x, 3);
        Frames(3, 0.25f);
        Assert.Equal(new Vector2(100, 0), rect.rectTransform.anchoredPosition);
        Assert.Equal(new Vector2(50, 50), rect.rectTransform.sizeDelta);
        Assert.False(rect.animating);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void AnimatableRectAppliesAZeroDurationAtOnceAndReplacesARunningCallback()
    {
        var rect = new GameObject("Panel", typeof(RectTransform)).AddComponent<AnimatableRect>();
        var calls = new List<string>();
        // A zero duration applies the layout and calls back before Animate returns.
        rect.Animate(0f, () => rect.rectTransform.sizeDelta = new Vector2(10, 10), () => calls.Add("instant"));
        Assert.Equal(new Vector2(10, 10), rect.rectTransform.sizeDelta);
        Assert.Equal(new[] { "instant" }, calls);

        rect.Animate(1f, () => { }, () => calls.Add("first"));
        rect.Animate(0.5f, () => { }, () => calls.Add("second"));
        Frames(10);
        // Starting a second tween while the first is running drops the first callback, so only
        // second is reported.
        Assert.Equal(new[] { "instant", "second" }, calls);
    }

    [Fact]
    public void AnimatorUpdateAnimFinishedSetsTheTriggerWhenTheLayersFinish()
    {
        var animator = Add<Animator>();
        // Layer 0 has finished at 1 but layer 1, at 0.5, has not, so the flag stays false until
        // both layers reach 1.
        animator.layerStates = new[] { new AnimatorStateInfo { normalizedTime = 1f }, new AnimatorStateInfo { normalizedTime = 0.5f } };
        var finished = animator.gameObject.AddComponent<AnimatorUpdateAnimFinished>();
        Frames(1);
        Assert.False(animator.GetBool("AnimFinished"));
        animator.layerStates[1].normalizedTime = 2f;
        Frames(1);
        Assert.True(animator.GetBool("AnimFinished"));

        animator.layerStates[0].normalizedTime = 0.2f;
        Frames(1);
        Assert.False(animator.GetBool("AnimFinished"));
        // With layerIndex set to 1, only that layer is checked, so layer 0 at 0.2 no longer holds
        // the flag back.
        finished.layerIndex = 1;
        Frames(1);
        Assert.True(animator.GetBool("AnimFinished"));
    }

    [Fact]
    public void CoroutineHelperRunsNowAfterADelayOrAtTheEndOfAFrame()
    {
        var calls = new List<string>();
        CoroutineHelper.Delay(() => calls.Add("delay"), 0.5f);
        CoroutineHelper.DelayFrame(() => calls.Add("frame"));
        // A frame count of 0 runs the action at once.
        CoroutineHelper.DelayFrame(() => calls.Add("now"), 0);
        Assert.Equal(new[] { "now" }, calls);
        // Loading a scene here shows that the pending calls survive it.
        SceneManager.LoadScene("Next");
        Frames(1, 0.25f);
        Assert.Equal(new[] { "now", "frame" }, calls);
        Frames(1, 0.25f);
        // The 0.5 s delay needs both 0.25 s frames, while the end-of-frame call ran after the
        // first.
        Assert.Equal(new[] { "now", "frame", "delay" }, calls);
        Assert.Single(Object.FindObjectsOfType<CoroutineHelper>());
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectThroughASceneLoad()
    {
        var kept = Add<DontDestroyOnLoad>("Kept").gameObject;
        var other = new GameObject("Other");
        SceneManager.LoadScene("Next");
        // Unity's overloaded equality reports a destroyed object as null, which these checks rely
        // on.
        Assert.True(kept != null);
        Assert.True(other == null);
    }

    [Fact]
    public void EnforceChildIndexPlacesTheChildAmongItsSiblings()
    {
        var parent = new GameObject("Parent").transform;
        for (int i = 0; i < 3; i++)
        {
            new GameObject("Sibling").transform.SetParent(parent, false);
        }
        var enforced = Add<EnforceChildIndex>("Enforced");
        enforced.transform.SetParent(parent, false);
        enforced.mode = EnforceChildIndex.SetChildIndexMode.Fraction;
        enforced.fraction = 0.5f;
        Frames(1);
        // Among four children, a fraction of 0.5 places the child at index 1.
        Assert.Equal(1, enforced.transform.GetSiblingIndex());
        enforced.mode = EnforceChildIndex.SetChildIndexMode.First;
        Frames(1);
        Assert.Equal(0, enforced.transform.GetSiblingIndex());
    }

    [Fact]
    public void FPSCounterLabelsTheRatesOverItsWindow()
    {
        Add<FPSCounter>();
        Frames(3, 0.5f);
        Frames(4, 0.25f);
        // MAX 4.0 comes from the 0.25 s frames and MIN 2.0 from the 0.5 s frames.
        Assert.Equal("FPS\nAVG: 3.3\nMAX: 4.0\nMIN: 2.0", GUI.drawnLabels.Single().text);
    }

    private static FadingAudioPlayer AudioPlayer(float clipSeconds)
    {
        var source = Add<AudioSource>("Audio");
        // The clip is mono at 1000 samples per second, so clipSeconds × 1000 samples last
        // clipSeconds.
        source.clip = AudioClip.Create("clip", (int)(clipSeconds * 1000), 1, 1000, false);
        var player = source.gameObject.AddComponent<FadingAudioPlayer>();
        player.fadeAtStart = true;
        return player;
    }

    [Fact]
    public void FadingAudioPlayerFadesInAndOutThenSleeps()
    {
        var player = AudioPlayer(10f);
        player.Play();
        Frames(1, 0.25f);
        // Volume rises by 0.25 per 0.25 s frame, a full step per second.
        Assert.Equal(0.25f, player.volume);
        Frames(5, 0.25f);
        Assert.Equal(1f, player.volume);
        player.Stop();
        Frames(2, 0.25f);
        Assert.Equal(0.5f, player.volume);
        Assert.True(player.gameObject.activeSelf);
        Frames(2, 0.25f);
        Assert.Equal(0f, player.volume);
        Assert.False(player.gameObject.activeSelf);
        player.Play();
        Frames(2, 0.25f);
        // A time of 0.25 after two frames is far below the 2.5 s played before, so playback
        // started again from the beginning.
        Assert.Equal(0.25f, player.GetComponent<AudioSource>().time);
    }

    [Fact]
    public void FadingAudioPlayerStopsWhenItsClipEndsAndWakesWhenSleepIsTurnedOff()
    {
        var player = AudioPlayer(0.5f);
        player.fadeSpeed = 0f;
        player.Play();
        Frames(1, 0.25f);
        Assert.True(player.isPlaying);
        Assert.Equal(1f, player.volume);
        Frames(3, 0.25f);
        // The 0.5 s clip has ended by the fourth 0.25 s frame, so the player stops and deactivates
        // its object.
        Assert.False(player.isPlaying);
        Assert.False(player.gameObject.activeSelf);
        player.sleepWhenInactive = false;
        // Turning sleep off reactivates the object at once, without waiting for a frame.
        Assert.True(player.gameObject.activeSelf);
    }

    [Fact]
    public void NamedAttachmentPointsFindsTransformsByName()
    {
        var points = Add<NamedAttachmentPoints>();
        var hand = new GameObject("Hand").transform;
        points._attachmentPoints = new List<NamedAttachmentPoint> { new NamedAttachmentPoint { name = "hand", attachmentPoint = hand } };
        Assert.Same(hand, points.GetAttachmentPoint("hand"));
        // An unknown name gives null rather than throwing.
        Assert.Null(points.GetAttachmentPoint("foot"));
    }

    [Fact]
    public void ScrollElementLayoutAutomatorCentresTheActiveChildrenInARow()
    {
        var layout = new GameObject("Content", typeof(RectTransform)).AddComponent<ScrollElementLayoutAutomator>();
        layout.spacingBetweenChildren = 10;
        var sizes = new[] { 100f, 50f, 70f };
        var children = sizes.Select(s => new GameObject("Item", typeof(RectTransform)).transform as RectTransform).ToArray();
        for (int i = 0; i < sizes.Length; i++)
        {
            children[i].sizeDelta = new Vector2(sizes[i], sizes[i]);
            children[i].SetParent(layout.transform, false);
        }
        children[2].gameObject.SetActive(false);
        Frames(1);
        // The inactive 70 is left out, so the row is 100 + 10 + 50 = 160 wide and starts at -80.
        // The first centre is -80 + 50 = -30 and the second is -80 + 100 + 10 + 25 = 55.
        Assert.Equal(-30f, children[0].anchoredPosition.x);
        Assert.Equal(55f, children[1].anchoredPosition.x);
        Assert.Equal(160f, ((RectTransform)layout.transform).sizeDelta.x);

        layout.direction = ScrollElementLayoutAutomator.Direction.Vertical;
        Frames(1);
        Assert.Equal(30f, children[0].anchoredPosition.y);
        children[2].gameObject.SetActive(true);
        Frames(1);
        // With the third item active, the column is 100 + 10 + 50 + 10 + 70 = 240.
        Assert.Equal(240f, ((RectTransform)layout.transform).sizeDelta.y);
        children[2].gameObject.SetActive(false);
        Frames(1);
        Assert.Equal((30f, -55f), (children[0].anchoredPosition.y, children[1].anchoredPosition.y));
        Assert.Equal(160f, ((RectTransform)layout.transform).sizeDelta.y);
    }

    [Fact]
    public void ScrollRectXMeasuresTheScrollableDistance()
    {
        var view = new GameObject("View", typeof(RectTransform)).AddComponent<UnityEngine.UI.ScrollRect>();
        ((RectTransform)view.transform).sizeDelta = new Vector2(200, 200);
        view.content = new GameObject("Content", typeof(RectTransform)).transform as RectTransform;
        view.content.sizeDelta = new Vector2(300, 100);
        // Content 300 wide in a 200-wide view leaves 100 to scroll. Content 100 tall in a 200-tall
        // view leaves nothing, so the y distance is 0 rather than -100.
        Assert.Equal(new Vector2(100, 0), view.GetScrollableDistance());
    }

    [Fact]
    public void SetSortingLayerSetsTheRendererLayerOnAwake()
    {
        var prefab = Host.CreateAsset("Sprite");
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<SetSortingLayer>().sortingLayerName = "Foreground";
        Assert.Equal("Default", prefab.GetComponent<MeshRenderer>().sortingLayerName);
        // The prefab keeps Default because only the instance runs Awake.
        Assert.Equal("Foreground", Object.Instantiate(prefab).GetComponent<MeshRenderer>().sortingLayerName);
    }

    [Fact]
    public void SmoothFollowTakesItsParentAndPlacesItselfAtTheTargetsPose()
    {
        var parent = new GameObject("Parent").transform;
        var follower = Add<SmoothFollow>("Follower");
        follower.transform.SetParent(parent, false);
        follower.Reset();
        Assert.Same(parent.gameObject, follower.target);

        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 3);
        target.rotation = Quaternion.AngleAxis(90, Vector3.up);
        target.localScale = new Vector3(2, 2, 2);
        follower.target = target.gameObject;
        follower.transform.localPosition = new Vector3(0, 1, 0);
        follower.transform.localScale = new Vector3(1, 3, 1);
        Frames(2);
        // The position is the target's (1, 2, 3) plus the (0, 1, 0) local offset, not scaled by
        // the target. The scale is the target's 2 times the local (1, 3, 1), which gives (2, 6,
        // 2).
        AssertNear(new Vector3(1, 3, 3), follower.transform.position);
        Assert.True(target.rotation == follower.transform.rotation);
        Assert.Equal(new Vector3(2, 6, 2), follower.transform.localScale);
    }

    [Fact]
    public void VersionNumberShowsTheBuildInADebugBuildUntilItExpires()
    {
        Debug.isDebugBuild = true;
        Add<VersionNumber>();
        Frames(1, 4f);
        var label = GUI.drawnLabels.Single();
        Assert.Equal("Build: " + VersionNumber.versionString, label.text);
        Assert.StartsWith("1.0s Unknown ", VersionNumber.versionString);
        // The label sits 30 pixels above the bottom of the 1080-high screen: 1080 - 30 = 1050.
        Assert.Equal(new Rect(10, 1050, 500, 30), label.position);
        Frames(2, 4f);
        // By 12 s the label has expired and is no longer drawn.
        Assert.Empty(GUI.drawnLabels);

        Debug.isDebugBuild = false;
        Add<VersionNumber>();
        Frames(1);
        Assert.Empty(GUI.drawnLabels);
    }

    private static WindowSizeRestrictor Restrictor(int width, int height)
    {
        Screen.SetResolution(width, height, false);
        var restrictor = Add<WindowSizeRestrictor>();
        restrictor.minWidth = 800;
        restrictor.minHeight = 600;
        restrictor.limitAspectRatio = true;
        restrictor.minAspectRatio = 4f / 3f;
        restrictor.maxAspectRatio = 16f / 9f;
        Frames(1);
        return restrictor;
    }

    [Fact]
    public void WindowSizeRestrictorWaitsForTheSizeToSettleThenFitsTheHeightToTheWidth()
    {
        Restrictor(1600, 900);
        int raised = 0;
        System.EventHandler<DynamicEvent.Args> listener = (src, args) => raised++;
        DynamicEvent.AddListener("GraphicsSettingsChanged", listener);
        try
        {
            Screen.SetResolution(2400, 900, false);
            // A second size change within two frames restarts the wait for the size to settle.
            Frames(2);
            Screen.SetResolution(2000, 900, false);
            Frames(3);
            Assert.Equal(2000, Screen.width);
            Frames(1);
            // Only the width changed, so the height is fitted to 16:9: 2000 × 9 / 16 = 1125.
            Assert.Equal((2000, 1125), (Screen.width, Screen.height));
            Assert.Equal(0, raised);
            Frames(1);
            Assert.Equal(1, raised);
            Screen.SetResolution(2000, 900, false);
            Frames(4);
            // This time the height changed more, so the width is cut to 900 × 16 / 9 = 1600.
            Assert.Equal((1600, 900), (Screen.width, Screen.height));
            Frames(1);
            Assert.Equal(2, raised);
        }
        finally
        {
            DynamicEvent.RemoveListener("GraphicsSettingsChanged", listener);
        }
    }

    [Fact]
    public void WindowSizeRestrictorClampsTheWidthWhenTheHeightChangedMore()
    {
        Restrictor(1600, 900);
        Screen.SetResolution(1600, 2000, false);
        Frames(4);
        // The height grew more, and 1600x2000 is narrower than 4:3, so the width becomes 2000 × 4
        // / 3 ≈ 2666.7, rounded to 2667.
        Assert.Equal((2667, 2000), (Screen.width, Screen.height));

        Screen.SetResolution(500, 400, false);
        Frames(4);
        // 500x400 is below the 800x600 minimum, which the restrictor enforces.
        Assert.Equal((800, 600), (Screen.width, Screen.height));
    }
}
