// Stand-in for the easing-function library the game uses (Robert Penner's equations): each function
// returns the value between start and end at progress value (0..1).
using System;

/// <summary>
/// Each easing maps progress from 0 to 1 onto start through end. easeInOutBack goes briefly past
/// both start and end before it settles.
/// </summary>
public delegate float EaseFunction(float start, float end, float value);

public static class Easing
{
    public static float linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }

    public static float easeOutCubic(float start, float end, float value)
    {
        value--;
        end -= start;
        return end * (value * value * value + 1f) + start;
    }

    public static float easeInOutCirc(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1f)
        {
            return -end * 0.5f * ((float)Math.Sqrt(1f - value * value) - 1f) + start;
        }
        value -= 2f;
        return end * 0.5f * ((float)Math.Sqrt(1f - value * value) + 1f) + start;
    }

    public static float easeInOutBack(float start, float end, float value)
    {
        float s = 1.70158f * 1.525f;
        end -= start;
        value /= .5f;
        if (value < 1f)
        {
            return end * 0.5f * (value * value * ((s + 1f) * value - s)) + start;
        }
        value -= 2f;
        return end * 0.5f * (value * value * ((s + 1f) * value + s) + 2f) + start;
    }
}
