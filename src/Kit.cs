/*
 * Holds float constants and static helpers that ease between two values with t clamped to [0,1],
 * plus a swap and a sigmoid.
 */
using UnityEngine;

//! Compact constants and utility functions to serve as a counterpart for `UnityEngine.Mathf`.
public struct Kit {
    public const float PI = 3.141593f;
    public const float R2D = 57.29578f;
    public const float E = 2.718282f;

    public static void Swap<T>(ref T a, ref T b) {
        T c = a;
        a = b;
        b = c;
    }
    public static float Linear(float from, float to, float t) {
        return t <= 0.0f ? from : t >= 1.0f ? to : (to - from) * t + from;
    }
    public static float Quadratic(float from, float to, float t) {
        // Eases out: t=0.5 gives from plus 0.75 of the span.
        return t <= 0.0f ? from : t >= 1.0f ? to : (to - from) * t * (2.0f - t) + from;
    }
    public static float Cubic(float from, float to, float t) {
        // Smoothstep 3t²−2t³, flat at both ends; t=0.5 gives the midpoint.
        return t <= 0.0f ? from : t >= 1.0f ? to : (to - from) * (3.0f - t - t) * t * t + from;
    }
    public static float Sigmoid(float x) {
        float t = Mathf.Pow(E, x);
        // Equals tanh(x/2), so results lie in (−1,1) with 0 at x=0.
        return (t - 1.0f) / (t + 1.0f);
    }
}
