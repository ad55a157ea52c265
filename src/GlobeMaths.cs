using UnityEngine;

/// <summary>
/// Maths of the globe, which is centred at the world origin.
/// </summary>
public static class GlobeMaths
{
    /// <summary>
    /// Longitude (x) and latitude (y) in degrees of a point on the globe: longitude 0 faces -z and
    /// grows toward +x, latitude grows toward +y.
    /// </summary>
    public static Vector2 WorldToCoordinates(Vector3 position)
    {
        float longitude = Mathf.Atan2(position.x, -position.z) * Mathf.Rad2Deg;
        float latitude = (float)System.Math.Asin(position.y / position.magnitude) * Mathf.Rad2Deg;
        return new Vector2(longitude, latitude);
    }
}
