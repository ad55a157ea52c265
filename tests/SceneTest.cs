using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty world and drives it through the stand-in's frame loop, as a host.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(deltaTime);
        }
    }

    /// <summary>At the origin, looking along +z, on the whole screen.</summary>
    protected static Camera MainCamera()
    {
        return new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
    }

    protected static T Add<T>(string name = "Object") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
    }
}
