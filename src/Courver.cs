/*
 * Turns a set of control points into a smooth curve by sampling the Bézier curve they define,
 * using repeated linear interpolation (de Casteljau's method).
 */
using System.Collections.Generic;
using UnityEngine;

public class Courver : MonoBehaviour
{
    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness)
    {
        List<Vector3> points;
        List<Vector3> curvedPoints = null;
        int pointsLength = 0;
        int curvedLength = 0;

        if (smoothness < 1.0f) smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        // The output has pointsLength × round(smoothness) samples. For example, 4 points at
        // smoothness 2 give curvedLength 7 and 8 samples at t = 0, 1/7 … 1. The curve starts on
        // the first point and ends on the last, and only approaches the inner points.
        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

            // The copy is rebuilt on every step because the reduction below overwrites it in
            // place; when the reduction finishes, points[0] holds the curve point at t.
            points = new List<Vector3>(arrayToCurve);

            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }

            curvedPoints.Add(points[0]);
        }

        return (curvedPoints.ToArray());
    }
}
