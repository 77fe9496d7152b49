// Stand-in for the Futile 2D renderer's helpers (RXRandom, RXUtils, Rect.CloneWithExpansion): plain replacement.
using System;
using UnityEngine;

public static class RXRandom
{
    static readonly System.Random _random = new System.Random();

    public static float Range(float low, float high)
    {
        return low + (float)_random.NextDouble() * (high - low);
    }
}

public static class RXUtils
{
    // The vector's angle in degrees, counterclockwise from the x axis.
    public static float GetAngle(Vector2 vector)
    {
        return (float)(Math.Atan2(vector.y, vector.x) * 180.0 / Math.PI);
    }
}

public static class RXRectExtensions
{
    // The rect grown by expansionAmount on every side (shrunk when negative).
    public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
    {
        return new Rect(rect.xMin - expansionAmount, rect.yMin - expansionAmount,
            rect.xMax - rect.xMin + 2f * expansionAmount, rect.yMax - rect.yMin + 2f * expansionAmount);
    }
}
