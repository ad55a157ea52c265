/*
 * EqualityComparer builds an IEqualityComparer from two delegates; for hashed collections they
 * must agree, since items judged equal have to hash alike. FixedArrayExtensions copies an array
 * into a new List.
 */
using System.Collections.Generic;

public class EqualityComparer<T> : IEqualityComparer<T>
{
    private System.Func<T, T, bool> _equalityTest;
    private System.Func<T, int> _hashFunction;
    
    public EqualityComparer(System.Func<T, T, bool> equalityTest, System.Func<T, int> hashFunction)
    {
        _equalityTest = equalityTest;
        _hashFunction = hashFunction;
    }
    
    public bool Equals(T x, T y)
    {
        return _equalityTest(x, y);
    }
    
    public int GetHashCode(T obj)
    {
        return _hashFunction(obj);
    }
}

/// <summary>
/// List extensions.
/// </summary>
public static class FixedArrayExtensions
{
    public static List<T> ToList<T>(this T[] array)
    {
        return new List<T>(array);
    }
}
