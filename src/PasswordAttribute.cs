using UnityEngine;

/// <summary>
/// Marks a string field as a password: a minimum and maximum length, and whether to mask it.
/// </summary>
public class PasswordAttribute : PropertyAttribute
{
    public readonly int minLength;
    public readonly int maxLength;
    public readonly bool useMask;

    public PasswordAttribute() : this(0, int.MaxValue, true)
    {
    }

    public PasswordAttribute(int minLength, int maxLength) : this(minLength, maxLength, true)
    {
    }

    public PasswordAttribute(int minLength, bool useMask) : this(minLength, int.MaxValue, useMask)
    {
    }

    public PasswordAttribute(int minLength, int maxLength, bool useMask)
    {
        this.minLength = minLength;
        this.maxLength = maxLength;
        this.useMask = useMask;
    }
}
