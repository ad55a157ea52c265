/*
 * Quadratic ease-in over duration d; at t = d/2 it returns b + c/4.
 */
using UnityEngine;

public class EasingFunctions
{
    public static float EaseInQuad(float t, float b, float c, float d)
    {
        t /= d;
        return c*t*t + b;
    }
}
