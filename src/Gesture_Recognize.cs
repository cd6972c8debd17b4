using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unistroke gesture, recognised by the closest template of Gesture_Library after both are
/// resampled to 64 points, scaled uniformly into a square and centred on their centroid.
/// </summary>
public class Gesture_Recognize
{
    public const int NUM_POINTS = 64;
    public const float SQUARE_SIZE = 250f;
    /// <summary>
    /// Scores below this are no match.
    /// </summary>
    public const float MIN_SCORE = 0.8f;
    private static readonly float HALF_DIAGONAL = 0.5f * Mathf.Sqrt(2f * SQUARE_SIZE * SQUARE_SIZE);
    private static readonly float PHI = 0.5f * (-1f + Mathf.Sqrt(5f));

    public class Result
    {
        public int ID = -1;
        public string Name = string.Empty;
        public float Score;

        public override string ToString()
        {
            return string.Format("Gesture: {0} (ID {1}, score {2:F2})", (0 > ID) ? "no match" : Name, ID, Score);
        }
    }

    public int ID { get; protected set; }
    public string Name { get; protected set; }
    public List<Vector2> Points { get; protected set; }

    public Gesture_Recognize(List<Vector2> points, int id, string name)
    {
        Points = (null != points) ? new List<Vector2>(points) : new List<Vector2>();
        ID = id;
        Name = name;
    }

    /// <summary>
    /// n points spaced evenly along the stroke, in the stroke's own coordinates.
    /// </summary>
    public List<Vector2> Resample(int n)
    {
        List<Vector2> src = new List<Vector2>(Points);
        List<Vector2> dst = new List<Vector2>();
        if (0 == src.Count)
        {
            return dst;
        }
        float interval = pathLength(src) / (n - 1);
        float D = 0f;
        dst.Add(src[0]);
        for (int i = 1; i < src.Count; ++i)
        {
            float d = Vector2.Distance(src[i - 1], src[i]);
            if (0f < interval && D + d >= interval)
            {
                Vector2 q = src[i - 1] + (src[i] - src[i - 1]) * ((interval - D) / d);
                dst.Add(q);
                src.Insert(i, q);
                D = 0f;
            }
            else
            {
                D += d;
            }
        }
        while (dst.Count < n)
        {
            dst.Add(src[src.Count - 1]);
        }
        return dst;
    }

    /// <summary>
    /// Resamples the stroke, scales it uniformly into the square and moves its centroid to the
    /// origin. Its direction is kept, so a V and a wedge stay apart.
    /// </summary>
    public void Normalize()
    {
        List<Vector2> pts = Resample(NUM_POINTS);
        if (0 == pts.Count)
        {
            Points = pts;
            return;
        }
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (Vector2 p in pts)
        {
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
        }
        float size = Mathf.Max(maxX - minX, maxY - minY);
        float scale = (0f < size) ? SQUARE_SIZE / size : 1f;
        Vector2 c = Vector2.zero;
        foreach (Vector2 p in pts)
        {
            c += p;
        }
        c /= pts.Count;
        for (int i = 0; i < pts.Count; ++i)
        {
            pts[i] = (pts[i] - c) * scale;
        }
        Points = pts;
    }

    /// <summary>
    /// The closest template of the library. With rotationInvariant the search turns the stroke by
    /// up to 180 degrees, otherwise by up to 15.
    /// </summary>
    public Result Recognize(Gesture_Library library, bool rotationInvariant)
    {
        Result r = new Result();
        float best = float.MaxValue;
        float range = (rotationInvariant ? 180f : 15f) * Mathf.Deg2Rad;
        foreach (Gesture_Recognize t in library.Library)
        {
            if (t.Points.Count != Points.Count || 0 == Points.Count)
            {
                continue;
            }
            float d = distanceAtBestAngle(t.Points, -range, range, 2f * Mathf.Deg2Rad);
            if (d < best)
            {
                best = d;
                r.ID = t.ID;
                r.Name = t.Name;
            }
        }
        r.Score = (float.MaxValue == best) ? 0f : 1f - best / HALF_DIAGONAL;
        if (r.Score < MIN_SCORE)
        {
            r.ID = -1;
        }
        return r;
    }

    // Golden-section search over the rotation of this stroke.
    float distanceAtBestAngle(List<Vector2> template, float a, float b, float threshold)
    {
        float x1 = PHI * a + (1f - PHI) * b, f1 = distanceAtAngle(template, x1);
        float x2 = (1f - PHI) * a + PHI * b, f2 = distanceAtAngle(template, x2);
        while (Mathf.Abs(b - a) > threshold)
        {
            if (f1 < f2)
            {
                b = x2; x2 = x1; f2 = f1;
                x1 = PHI * a + (1f - PHI) * b; f1 = distanceAtAngle(template, x1);
            }
            else
            {
                a = x1; x1 = x2; f1 = f2;
                x2 = (1f - PHI) * a + PHI * b; f2 = distanceAtAngle(template, x2);
            }
        }
        return Mathf.Min(f1, f2);
    }

    float distanceAtAngle(List<Vector2> template, float radians)
    {
        float cos = Mathf.Cos(radians), sin = Mathf.Sin(radians), d = 0f;
        for (int i = 0; i < Points.Count; ++i)
        {
            Vector2 p = Points[i];
            Vector2 q = new Vector2(p.x * cos - p.y * sin, p.x * sin + p.y * cos);
            d += Vector2.Distance(q, template[i]);
        }
        return d / Points.Count;
    }

    static float pathLength(List<Vector2> pts)
    {
        float d = 0f;
        for (int i = 1; i < pts.Count; ++i)
        {
            d += Vector2.Distance(pts[i - 1], pts[i]);
        }
        return d;
    }
}
