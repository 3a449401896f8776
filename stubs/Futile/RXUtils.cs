// Replacement for the Futile 2D framework's random and rect helpers.
using System;
using UnityEngine;

public static class RXRandom
{
    private static readonly Random _random = new Random();

    /// <summary>0 up to max, max left out.</summary>
    public static int Int(int max)
    {
        return (int)(_random.NextDouble() * max);
    }

    public static float Range(float low, float high)
    {
        return low + (float)_random.NextDouble() * (high - low);
    }

    /// <summary>low up to high, high left out; with high below low it counts down from low.</summary>
    public static int Range(int low, int high)
    {
        return low + (int)(_random.NextDouble() * (high - low));
    }

    public static bool Bool()
    {
        return _random.NextDouble() < 0.5;
    }
}

public static class RXRectExtensions
{
    /// <summary>True when the two rects overlap; rects that only touch do not.</summary>
    public static bool CheckIntersect(this Rect rect, Rect otherRect)
    {
        return rect.xMax > otherRect.xMin && rect.xMin < otherRect.xMax && rect.yMax > otherRect.yMin && rect.yMin < otherRect.yMax;
    }

    public static Rect CloneAndMultiply(this Rect rect, float multiplier)
    {
        return new Rect(rect.x * multiplier, rect.y * multiplier, rect.width * multiplier, rect.height * multiplier);
    }

    public static Rect CloneAndOffset(this Rect rect, float offsetX, float offsetY)
    {
        return new Rect(rect.x + offsetX, rect.y + offsetY, rect.width, rect.height);
    }

    public static Rect CloneAndScaleThenOffset(this Rect rect, float scaleX, float scaleY, float offsetX, float offsetY)
    {
        return new Rect(rect.x * scaleX + offsetX, rect.y * scaleY + offsetY, rect.width * scaleX, rect.height * scaleY);
    }
}
