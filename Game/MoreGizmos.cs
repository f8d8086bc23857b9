/*
 * Lets gizmo code draw a projectile's path as straight segments.
 */
using UnityEngine;

public class MoreGizmos {

    /// <summary>
    /// interval must be positive or the loop never ends; with time 1 and interval 0.25 points are
    /// sampled at t 0, 0.25, 0.5 and 0.75.
    /// </summary>
    public static void DrawBallisticArc(Vector3 start, Vector3 velocity, Vector3 force, float time, float interval) {

        Vector3 a = start;
        Vector3 b = a;

        for (float t = 0; t < time; t += interval) {
            b = start + velocity * t;
            // Position follows start + velocity·t + ½·force·t².
            b += force * 0.5f * t * t;

            Gizmos.DrawLine(a, b);
            a = b;
        }
    }
}
