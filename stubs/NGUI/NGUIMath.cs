// Stand-in for the NGUI toolkit: the math helpers (NGUIMath) and the hierarchy helpers (NGUITools) the game and the stand-in call.
using UnityEngine;

/// <summary>
/// Interpolation helpers. SpringLerp eases towards a target at a rate given by a strength: the share of the
/// remaining distance covered in a span of time is 1 - e^(-strength * time), so the result does not depend on
/// how that time is split into frames.
/// </summary>
public static class NGUIMath
{
    /// <summary>Linear interpolation without clamping the factor.</summary>
    public static float Lerp(float from, float to, float factor)
    {
        return from * (1.0f - factor) + to * factor;
    }

    /// <summary>The share (0..1) of the distance a spring of this strength covers in deltaTime.</summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime <= 0.0f || strength <= 0.0f)
        {
            return 0.0f;
        }
        return 1.0f - (float)System.Math.Exp(-strength * deltaTime);
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        float factor = SpringLerp(strength, deltaTime);
        return new Vector3(Lerp(from.x, to.x, factor), Lerp(from.y, to.y, factor), Lerp(from.z, to.z, factor));
    }
}

/// <summary>
/// Hierarchy helpers.
/// </summary>
public static class NGUITools
{
    /// <summary>The first T on the object or on one of its parents, or null.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        return FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        while (trans != null)
        {
            T comp = trans.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
            trans = trans.parent;
        }
        return null;
    }
}
