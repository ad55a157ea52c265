/*
 * Checks that the project's inspector attributes keep the values and defaults given to their
 * constructors, and that the example classes expose attributes that can be read through
 * reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AttributeTests
{
    /// <summary>
    /// Type.GetField(string) finds only public fields, and enum members are public static fields,
    /// which is why it also reaches EnumLabelExample.Example.HIGH below.
    /// </summary>
    private static T On<T>(Type type, string field) where T : Attribute
    {
        return type.GetField(field).GetCustomAttribute<T>();
    }

    [Fact]
    public void AttributesKeepTheirValues()
    {
        Assert.True(new CompactMatrix4x4Attribute(true).IsAffine);
        Assert.False(new CompactMatrix4x4Attribute().IsAffine);
        Assert.Equal(typeof(Collider), new DropdownSubtypesOfAttribute(typeof(Collider)).BaseType);
        Assert.Equal(20, new FilePathAttribute().m_ButtonWidth);
        Assert.Equal(30, new FolderPathAttribute(30).m_ButtonWidth);
        var minMax = new MinMaxAttribute(5f, 1f);
        // MinMax keeps its bounds as given even when min is above max, and a step that is left out
        // reads as -1.
        Assert.Equal((5f, 1f, -1f), (minMax.min, minMax.max, minMax.step));
        Assert.Empty(new OnChangeAttribute().callbackNames);
        Assert.Equal(new[] { "A", "B" }, new OnChangeAttribute("A", "B").callbackNames);
        Assert.NotNull(new DisableAttribute());
        Assert.NotNull(new Vector2ToggleAttribute());
        Assert.NotNull(new Vector3ToggleAttribute());
    }

    [Fact]
    public void NotLessThanAttributeHoldsOneKindOfBound()
    {
        Assert.Equal(3, new NotLessThanAttribute(3).IntBound);
        Assert.Equal(1.5f, new NotLessThanAttribute(1.5f).FloatBound);
        // Each NotLessThan instance holds one kind of bound, and reading the other kind throws
        // UnityException instead of converting the value.
        Assert.Throws<UnityException>(() => new NotLessThanAttribute(3).FloatBound);
        Assert.Throws<UnityException>(() => new NotLessThanAttribute(1.5f).IntBound);
    }

    [Fact]
    public void ExampleClassesCarryReadableAttributes()
    {
        Assert.Equal("例", On<EnumLabelAttribute>(typeof(EnumLabelExample), "test").label);
        Assert.Equal("High!", On<EnumLabelAttribute>(typeof(EnumLabelExample.Example), "HIGH").label);
        var password = On<PasswordAttribute>(typeof(PasswordExample), "pass");
        // The first field gets the widest range, 0 to int.MaxValue, with masking on, while the
        // later fields narrow the range and turn masking off.
        Assert.Equal((0, int.MaxValue, true), (password.minLength, password.maxLength, password.useMask));
        var pass3 = On<PasswordAttribute>(typeof(PasswordExample), "pass3");
        Assert.Equal((3, int.MaxValue, false), (pass3.minLength, pass3.maxLength, pass3.useMask));
        var pass4 = On<PasswordAttribute>(typeof(PasswordExample), "pass4");
        Assert.Equal((5, 6, false), (pass4.minLength, pass4.maxLength, pass4.useMask));
        // expire is a long, so values past int.MaxValue such as 6000000000 must be kept exactly.
        Assert.Equal(6000000000L, On<PreviewTextureAttribute>(typeof(PreviewTextureExample), "hoge").expire);
        Assert.Equal(800000000L, On<PreviewTextureAttribute>(typeof(PreviewTextureExample), "textureURL").expire);
        Assert.False(On<SceneNameAttribute>(typeof(SceneNameExample), "sceneName2").enabledOnly);
    }
}
