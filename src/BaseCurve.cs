/*
 * Generic curve contract of keyed values over time, with evaluation, post-wrap behaviour, reset
 * and length.
 */
using UnityEngine;
using System;


[Serializable]
public abstract class BaseCurve<T>
{
    public abstract void AddKey(float time, T t);
    public abstract T Evaluate(float time);
    public abstract void SetPostWrapMode(WrapMode _postWrapMode);
    public abstract void Reset();
    public abstract float GetLength();
}
