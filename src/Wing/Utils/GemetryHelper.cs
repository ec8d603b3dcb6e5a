/*
 * Static vector math helpers for centering point sets on their bounding box, snapping to a step,
 * signed angles, and projecting or mirroring a point across a line.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Wing.Utils
{
    public class GemetryHelper
    {
        /// <summary>
        /// 把点的pivot 设置在 0.5 0.5 0.5
        /// </summary>
        public static List<Vector3> PivotToZero(List<Vector3> raw, out Bounds bounds)
        {
            Vector3 min = Vector3.one * float.MaxValue;
            Vector3 max = Vector3.one * float.MinValue;

            for (int i = 0; i < raw.Count; ++i)
            {
                Vector3 pt = raw[i];
                min = Vector3.Min(pt, min);
                max = Vector3.Max(pt, max);
            }

            // Returns a new list shifted so the box center is the origin; bounds keeps the old
            // center and the full size.
            Vector3 center = (max + min) / 2;
            List<Vector3> results = new List<Vector3>();
            for (int i = 0; i < raw.Count; ++i)
            {
                results.Add(raw[i] - center);
            }
            bounds = new Bounds(center, max - min);

            return results;
        }

        public static float ValueMod(float value, float modValue)
        {
            // Rounds to the nearest multiple of modValue, with halves going away from zero: 7 with
            // 5 gives v 1.4, (int)1.9 = 1, so 5; -7.5 gives -1.5, (int)-2.0, so -10.
            float v = value / modValue;
            int sign = v == 0 ? 1 : (int)(v / Mathf.Abs(v));
            return (int)(v + sign * 0.5f) * modValue;
        }

        public static Vector3 Vector3Mod(Vector3 value, float modValue)
        {
            return new Vector3(ValueMod(value.x, modValue), ValueMod(value.y, modValue), ValueMod(value.z, modValue));
        }

        public static float VectorAngle(Vector2 from, Vector2 to)
        {
            Vector3 cross = Vector3.Cross(from, to);
            float angle = Vector2.Angle(from, to);
            // Positive when to is counterclockwise from from: (1,0) to (0,1) gives +90.
            return cross.z > 0f ? angle : -angle;
        }
        public static float VectorAngle(Vector3 from, Vector3 to)
        {
            Vector3 cross = Vector3.Cross(from, to);
            float angle = Vector3.Angle(from, to);
            // The sign comes from the Y of the cross product: +X to +Z gives cross (0,-1,0), so
            // -90.
            return cross.y > 0f ? angle : -angle;
        }

        public static Vector3 ClosestPointOnLineExt(Vector3 a, Vector3 b, Vector3 point)
        {
            var AP = point - a; //Vector from A to P   
            // The line is unbounded, so the result may lie beyond a or b.
            var AB = (b - a).normalized; //Vector from A to B  

            var Magnitude = Vector3.Dot(AB, AP);
            var product = AB * Magnitude;
            var Closest = a + product; //Point along the line closest to point
            return Closest;
        }

        public static Vector3 Mirror(Vector3 a, Vector3 b, Vector3 point)
        {
            // Reflects across the line: a (0,0,0), b (1,0,0) and point (0,1,0) give (0,-1,0).
            return (ClosestPointOnLineExt(a, b, point) - point) * 2f + point;
        }
    }
}
