/*
 * These tests check small extension and utility helpers against plain collections or scene
 * components built inside each test. They cover Animator parameter and layer queries, component
 * lookup by interface, lazy conversion, dictionary and collection helpers, keyboard digit input
 * and resource loading by asset name. Each test asserts return values and the exceptions thrown on
 * missing or duplicate data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtensionTests : SceneTest
{
    [Fact]
    public void AnimatorExtensionsAnswerParameterQueries()
    {
        var animator = Add<Animator>();
        animator.parameters = new[]
        {
            new AnimatorControllerParameter { name = "Speed", type = AnimatorControllerParameterType.Float },
            new AnimatorControllerParameter { name = "Go", type = AnimatorControllerParameterType.Trigger }
        };
        // Parameter lookups accept either the name or its Animator.StringToHash value. An unknown
        // name throws ArgumentException from GetParameterType, while HasParameter simply returns
        // false.
        Assert.Equal(AnimatorControllerParameterType.Trigger, animator.GetParameterType("Go"));
        Assert.Equal(AnimatorControllerParameterType.Float, animator.GetParameterType(Animator.StringToHash("Speed")));
        Assert.Throws<ArgumentException>(() => animator.GetParameterType("Jump"));
        Assert.True(animator.HasParameter(Animator.StringToHash("Go")));
        Assert.False(animator.HasParameter("Jump"));
        Assert.True(animator.HasParameterOfType("Speed", AnimatorControllerParameterType.Float));
        Assert.False(animator.HasParameterOfType(Animator.StringToHash("Speed"), AnimatorControllerParameterType.Bool));
    }

    [Fact]
    public void AnimatorExtensionsCountALayerFinishedOnceItsStateReachesTheEnd()
    {
        var animator = Add<Animator>();
        // With no layer states at all, an animator counts as finished on every layer.
        Assert.True(animator.AreAllAnimationsFinishedOnAllLayers());
        // A layer counts as finished once its normalized time reaches 1. Layer 0 at 1.5 is
        // finished and layer 1 at 0.99 is not, so the all-layers check fails.
        animator.layerStates = new[] { new AnimatorStateInfo { normalizedTime = 1.5f }, new AnimatorStateInfo { normalizedTime = 0.99f } };
        Assert.True(animator.AreAllAnimationsFinishedOnLayer(0));
        Assert.False(animator.AreAllAnimationsFinishedOnAllLayers());
    }

    [Fact]
    public void ComponentExtensionsFindComponentsByInterface()
    {
        var camera = MainCamera();
        var listener = camera.gameObject.AddComponent<CameraListener>();
        var other = camera.gameObject.AddComponent<DebugCameraControls>();
        // Lookup searches the caller's object for a component implementing the interface,
        // whichever sibling it is called on. When none implements it, the result is null.
        Assert.Same(listener, other.GetComponentWhichImplements<ICameraListener>());
        Assert.Equal(new ICameraListener[] { listener }, other.GetComponentsWhichImplement<ICameraListener>());
        Assert.Null(other.GetComponentWhichImplements<IFadingAudioPlayer>());
    }

    [Fact]
    public void ConvertEnumerableConvertsLazilyOnEachPass()
    {
        var source = new List<int> { 1, 2 };
        int calls = 0;
        // Creating the wrapper calls no converter. The third item, added before enumeration, is
        // still converted, so each pass converts the source as it stands then: 3 calls for 3
        // items.
        var converted = ConvertEnumerable.Create<string, int>(source, i => { calls++; return "#" + i; });
        Assert.Equal(0, calls);
        source.Add(3);
        Assert.Equal(new[] { "#1", "#2", "#3" }, converted.ToArray());
        Assert.Equal(3, calls);
    }

    [Fact]
    public void EasingFunctionsEaseInQuad()
    {
        // Read as time 1, start 0, change 10 and duration 2: 10 · (1/2)² + 0 = 2.5.
        Assert.Equal(2.5f, EasingFunctions.EaseInQuad(1f, 0f, 10f, 2f));
    }

    [Fact]
    public void IDictionaryExtensionsReadMergeAndCompare()
    {
        var self = new Dictionary<string, string> { { "a", "1" }, { "b", "2" }, { "c", "3" } };
        var baseDictionary = new Dictionary<string, string> { { "a", "1" }, { "c", "4" } };
        // Additions are the entries the base lacks ("b") or holds with another value ("c": 3
        // against 4). The matching "a" is left out.
        Assert.Equal(new Dictionary<string, string> { { "b", "2" }, { "c", "3" } }, self.DictionaryOfAdditionsFromBase(baseDictionary));
        // A null key returns the supplied default instead of throwing, and a missing key with no
        // default gives null.
        Assert.Equal("none", self.GetOrDefault(null, "none"));
        Assert.Null(self.GetOrDefault("z"));

        // Merging writes self's entries over the base, so "c" becomes "3".
        baseDictionary.AddEntriesFromDictionary(self);
        Assert.Equal("3", baseDictionary["c"]);
        // The read-only wrapper refuses writes but stays live: an entry added to self later shows
        // through it.
        IDictionary<string, string> readOnly = self.AsReadOnly();
        Assert.Throws<NotSupportedException>(() => readOnly["d"] = "4");
        self["d"] = "4";
        Assert.Equal("4", readOnly["d"]);
    }

    [Fact]
    public void IEnumerableExtensionsTellEmptinessAndCount()
    {
        Assert.True(new int[0].Empty());
        // A range of int.MaxValue items is answered at once, which requires Empty to stop at the
        // first element.
        Assert.False(Enumerable.Range(0, int.MaxValue).Empty());
        Assert.Equal(3, new[] { 1, 2, 3 }.CountByIterating());
        // IsNullOrEmpty works on a null receiver as well as on strings and arrays.
        Assert.True(((string)null).IsNullOrEmpty());
        Assert.True("".IsNullOrEmpty());
        Assert.False(new[] { KeyCode.F5 }.IsNullOrEmpty());
    }

    [Fact]
    public void ISetExtensionsCombineCollections()
    {
        ICollection<int> lhs = new HashSet<int> { 1 };
        // Items already in lhs are skipped, but duplicates within the argument are kept: {1} with
        // {2, 2, 1} gives 1, 2, 2.
        Assert.Equal(new[] { 1, 2, 2 }, lhs.Union(new List<int> { 2, 2, 1 }));
        Assert.Equal(new[] { 1, 1 }, lhs.Concat(lhs));
        Assert.Equal(new[] { 1 }, lhs.ToArray());
        Assert.Equal(1, lhs.GetRandomItem());
        // First on an empty list throws IndexOutOfRangeException, while FirstOrDefault gives the
        // type's default, 0.
        Assert.Throws<IndexOutOfRangeException>(() => new List<int>().First());
        Assert.Equal(0, new List<int>().FirstOrDefault());
    }

    [Fact]
    public void ISetExtensionsReadOnlyViewWrapsOnceAndRefusesChanges()
    {
        var set = new HashSet<string> { "a" };
        ICollection<string> readOnly = set.AsReadOnly();
        // Wrapping a view that is already read-only returns that same object rather than a second
        // wrapper.
        Assert.Same(readOnly, readOnly.AsReadOnly());
        Assert.True(readOnly.IsReadOnly);
        Assert.Throws<NotSupportedException>(() => readOnly.Add("b"));
        Assert.Throws<NotSupportedException>(() => readOnly.Remove("a"));
        // The view does not copy: an item added to the underlying set raises its Count to 2.
        set.Add("b");
        Assert.Equal(2, readOnly.Count);
    }

    [Fact]
    public void IgnoreRaycastsRefusesEveryPoint()
    {
        // Every location is refused, even with a null camera.
        Assert.False(Add<IgnoreRaycasts>().IsRaycastLocationValid(Vector2.zero, null));
    }

    [Fact]
    public void InputXReadsTheFirstDigitTypedThisFrame()
    {
        // The first digit in this frame's typed string is 7 in "ab7c3". After the next frame there
        // is no typed digit, and the result is -1.
        Input.inputString = "ab7c3";
        Assert.Equal(7, InputX.GetNumberKey());
        Frames(1);
        Assert.Equal(-1, InputX.GetNumberKey());
    }

    [Fact]
    public void ListComparerAndToListCopy()
    {
        // The hash delegate lowercases so that strings the case-insensitive equality calls equal
        // also hash alike, letting the set keep one entry.
        var comparer = new EqualityComparer<string>((x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase), s => s.ToLowerInvariant().GetHashCode());
        Assert.Single(new HashSet<string>(new[] { "Globe", "GLOBE" }, comparer));
        var array = new[] { 1, 2 };
        // ToList copies, so adding to the list leaves the array at 2 items.
        List<int> list = array.ToList();
        list.Add(3);
        Assert.Equal(2, array.Length);
    }

    private class Item : ScriptableObject
    {
    }

    [Fact]
    public void ResourceXLoadsAssetsKeyedByName()
    {
        Resources.assets["Items/a"] = new Item { name = "Sword" };
        Resources.assets["Items/b"] = new Item { name = "Shield" };
        Resources.assets["Other/c"] = new Item { name = "Rock" };
        // Results are keyed by asset name, not path, and only assets under "Items" are included.
        Assert.Equal(new[] { "Shield", "Sword" }, ResourceX.LoadAll<Item>("Items").Keys.OrderBy(k => k));
        Resources.assets["Items/c"] = new Item { name = "Sword" };
        // A second asset named Sword under the same folder collides on the key and throws
        // ArgumentException.
        Assert.Throws<ArgumentException>(() => ResourceX.LoadAll<Item>("Items"));
    }
}
