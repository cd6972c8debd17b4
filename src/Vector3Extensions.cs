using UnityEngine;

public static class Vector3Extensions
{
    /// <summary>
    /// Creates a new copy of a Vector.
    /// </summary>
    /// <returns>The new vector</returns>
    public static Vector3 Clone(this Vector3 lhs)
    {
        Vector3 NewVector = new Vector3(lhs.x, lhs.y, lhs.z);
        return NewVector;
    }

    /// <summary>
    /// Copy the values from another vector
    /// </summary>
    /// <param name="V">The vector to copy from</param>
    public static void CopyFrom(this ref Vector3 lhs, Vector3 V)
    {
        lhs.x = V.x;
        lhs.y = V.y;
        lhs.z = V.z;
    }

    /// <summary>
    /// Checks if the values of two vectors are approximately equal
    /// </summary>
    /// <param name="V">The other vector to compare to</param>
    /// <param name="Tolerance">The margin of error for equality</param>
    public static bool IsEquals(this Vector3 lhs, Vector3 V, float Tolerance = 0.001f)
    {
        // Each axis is checked separately with a strict less-than, so a Tolerance of 0 never
        // reports equal.
        return Mathf.Abs(lhs.x - V.x) < Tolerance
        && Mathf.Abs(lhs.y - V.y) < Tolerance
        && Mathf.Abs(lhs.z - V.z) < Tolerance;
    }

    /// <summary>
    /// Checks if a vector is nearly zero with the specified tolerance
    /// </summary>
    /// <param name="Tolerance">The margin of error for zero</param>
    public static bool IsNearlyZero(this Vector3 lhs, float Tolerance = 0.0001f)
    {
        return Mathf.Abs(lhs.x) < Tolerance
        && Mathf.Abs(lhs.y) < Tolerance
        && Mathf.Abs(lhs.z) < Tolerance;
    }

    /// <summary>
    /// Checks if all components of a vector are exactly zero
    /// </summary>
    public static bool IsZero(this Vector3 lhs)
    {
        return lhs.x == 0f && lhs.y == 0f && lhs.z == 0f;
    }

    /// <summary>
    /// Returns a new vector of this vector clamped at MaxSize
    /// </summary>
    public static Vector3 ClampMaxSize(this Vector3 lhs, float MaxSize)
    {
        // Any MaxSize below 0.0001, including negatives, gives a zero vector.
        if (MaxSize < 0.0001f)
        {
            return Vector3.zero;
        }

        float VSizeSq = lhs.x * lhs.x + lhs.y * lhs.y + lhs.z * lhs.z;

        // Vector exceeds max size.
        if (VSizeSq > (MaxSize * MaxSize))
        {
            // Rescale vector to be within max size.
            Vector3 result = new Vector3();
            // Squared lengths are compared so that sqrt runs only when scaling is needed, e.g.
            // (3,0,4) with MaxSize 2.5 has length 5, so Scale 0.5 gives (1.5,0,2).
            float Scale = MaxSize * (1f / Mathf.Sqrt(VSizeSq));

            result.x = lhs.x * Scale;
            result.y = lhs.y * Scale;
            result.z = lhs.z * Scale;

            return result;
        }

        return lhs.Clone();
    }
    public static float Size2D(this Vector3 lhs)
    {
        return Mathf.Sqrt(lhs.x * lhs.x + lhs.z * lhs.z);
    }

    public static float SizeSquared2D(this Vector3 lhs)
    {
        return (lhs.x * lhs.x + lhs.z * lhs.z);
    }

    /// <summary>
    /// Returns a new vector cropped in the horizontal plane at MaxSize
    /// </summary>
    public static Vector3 ClampMaxSize2D(this Vector3 lhs, float MaxSize)
    {
        if(MaxSize < 0.0001f)
        {
            return new Vector3(0f, lhs.y, 0f);
        }

        float VSizeSq = lhs.x * lhs.x + lhs.z * lhs.z;
        
        // Vector exceeds max size.
        if(VSizeSq > (MaxSize * MaxSize))
        {
            // Rescale vector to be within max size.
            Vector3 result = new Vector3();
            float Scale = MaxSize * (1f / Mathf.Sqrt(VSizeSq));

            result.x = lhs.x * Scale;
            result.z = lhs.z * Scale;
            // Height passes through untouched; only the x/z length is limited.
            result.y = lhs.y;

            return result;
        }

        return lhs.Clone();
    }

    /// <summary> 
    /// Returns a new vector with size one, which is normal of the original vector.  
    /// If vector is too short, will return a zero vector. 
    /// </summary> 
    public static Vector3 SafeNormal(this Vector3 lhs, float Tolerance = 0.0001f)
    {
        float SquareSum = lhs.x * lhs.x + lhs.y * lhs.y + lhs.z * lhs.z;

        if(SquareSum == 1f)
        {
            return lhs.Clone();
        }
        else if(SquareSum < Tolerance)
        {
            return Vector3.zero;
        }
        // Tolerance is compared against the squared length, so the default 0.0001 zeroes vectors
        // shorter than 0.01.
        float Scale = 1f / Mathf.Sqrt(SquareSum);
        return new Vector3(lhs.x * Scale, lhs.y * Scale, lhs.z * Scale);
    }

    /// <summary> 
    /// Returns a new vector with size one, which is normal of the x and z component of the original vector.  
    /// If vector is too short, will return a zero vector. 
    /// </summary> 
    public static Vector3 SafeNormal2D(this Vector3 lhs, float Tolerance = 0.0001f)
    {
        float SquareSum = lhs.x * lhs.x + lhs.z * lhs.z;

        if(SquareSum == 1f)
        {
            if(lhs.y == 0f)
            {
                return lhs.Clone();
            }
            else
            {
                return new Vector3(lhs.x, 0f, lhs.z);
            }
        }
        else if(SquareSum < Tolerance)
        {
            return Vector3.zero;
        }

        // The output y is always 0, e.g. (3,7,4) becomes (0.6,0,0.8).
        float Scale = 1f / Mathf.Sqrt(SquareSum);
        return new Vector3(lhs.x * Scale, 0f, lhs.z * Scale);
    }

    public static Vector2 ToVector2(this Vector3 lhs)
    {
        // The ground z becomes the 2D y.
        return new Vector2(lhs.x, lhs.z);
    }
    
    public static Vector3 ToRotation(this Vector3 lhs)
    {
        Vector3 outV = Vector3.zero;
        // Yaw is measured from +x toward +z, in -180..180; (0,0,1) gives 90. A zero input gives
        // all-zero angles, and z of the result always stays 0.
        outV.y = Mathf.Atan2(lhs.z, lhs.x) * Mathf.Rad2Deg;
        // Pitch is measured from the ground plane, positive when y points up, in -90..90; for
        // (1,1,0) it is 45.
        outV.x = Mathf.Atan2(lhs.y, Mathf.Sqrt(lhs.x * lhs.x + lhs.z * lhs.z)) * Mathf.Rad2Deg;
        return outV;
    }
}
