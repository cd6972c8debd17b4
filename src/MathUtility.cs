/*
 * Static helpers for point lists, list shuffling, field-of-view tests and angles in degrees.
 * Point-list methods treat nums of zero as the whole list and any other value as its first nums
 * points. The direction-code methods bucket the signed angle from GetAngleByFoward, and FixedTurn
 * wraps its inputs and result with ClampAngle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MathUtility
{
    /// <summary>
    /// Integer quotient plus c when the division leaves a remainder; with c = 1 and positive inputs
    /// this rounds up, e.g. DivMod(7, 2, 1) is 3 + 1 = 4 while DivMod(6, 2, 1) is 3.
    /// </summary>
    public static int DivMod(int a, int b, int c)
    {
        return a / b + ((a % b != 0) ? c : 0);
    }

    /// <summary>
    /// An empty list with nums of zero divides by zero and gives NaN components, and nums above
    /// Count throws.
    /// </summary>
    public static Vector3 GetCenter(List<Vector3> points, int nums = 0)
    {
        int num = nums == 0 ? points.Count : nums;
        Vector3 retPoint = Vector3.zero;
        for (int i = 0; i < num; i++)
        {
            retPoint += points[i];
        }

        return retPoint / num;
    }

    /// <summary>
    /// Bounds use x and z, with top as the smallest z and bottom the largest, so a non-empty list
    /// never gives negative width or height.
    /// </summary>
    public static Rect GetBoundingRect(List<Vector3> points, int nums = 0)
    {
        var left = float.MaxValue;
        var right = float.MinValue;
        var top = float.MaxValue;
        var bottom = float.MinValue;

        var num = nums == 0 ? points.Count : nums;
        for (int i = 0; i < num; i++)
        {
            left = Mathf.Min(left, points[i].x);
            top = Mathf.Min(top, points[i].z);
            right = Mathf.Max(right, points[i].x);
            bottom = Mathf.Max(bottom, points[i].z);
        }

        return new Rect(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Fisher-Yates: walking i down from the last index, each slot swaps with a random index from 0
    /// to i inclusive, hence the i + 1 exclusive bound.
    /// </summary>
    public static void RandomShuffle(ref List<int> aList)
    {
        var length = aList.Count;
        for (var i = length - 1; i > 0; i--)
        {
            var j = UnityEngine.Random.Range(0, i + 1);
            int item = aList[i];
            aList[i] = aList[j];
            aList[j] = item;
        }
    }

    public static void RandomShuffle(ref List<Vector3> aList)
    {
        var rnd = new System.Random();
        var length = aList.Count;
        for (var i = length - 1; i > 0; i--)
        {
            var j = rnd.Next(0, i + 1);
            var item = aList[i];
            aList[i] = aList[j];
            aList[j] = item;
        }
    }

    /// <summary>
    /// A true mirror needs a unit normal, e.g. (1, -1) against (0, 1) gives (1, 1).
    /// </summary>
    public static Vector2 Reflect(Vector2 vector, Vector2 normal)
    {
        return vector - 2 * Vector2.Dot(vector, normal) * normal;
    }

    /// <summary>
    /// Unclamped fraction: (10, 20, 15) gives 0.5, values outside the range give results below 0 or
    /// above 1, and equal bounds divide by zero.
    /// </summary>
    public static float GetRangePct(float MinValue, float MaxValue, float Value)
    {
        return (Value - MinValue) / (MaxValue - MinValue);
    }

    /// <summary>
    /// Fewer than two points leave the loop empty and return 0.
    /// </summary>
    public static float GetPathLength(List<Vector3> points, int nums = 0)
    {
        var pathLength = .0f;
        var num = nums == 0 ? points.Count : nums;
        for (int i = 1; i < num; i++)
        {
            pathLength += (points[i - 1] - points[i]).Size2D();
        }
        return pathLength;
    }

    /// <summary>
    /// fov is in radians because Mathf.Cos takes radians, and the dot product is the angle's cosine
    /// only when facingFirst has unit length. Horizontally coincident positions normalize to zero,
    /// so they pass only when fov is at least pi.
    /// </summary>
    public static bool IsSecondInFOVOfFirst (Vector3 posFirst, Vector3 facingFirst, Vector3 posSecond, float fov)
    {
        var dirToEnemy = posSecond - posFirst;
        dirToEnemy.y = .0f;
        if (Vector3.Dot(facingFirst, dirToEnemy.normalized) >= Mathf.Cos(fov / 2))
        {
            return true;
        }
        return false;
    }

    public static float GetAngle(Vector3 firstVector, Vector3 rightVector, Vector3 upVector)
    {
        var angle = Vector3.Angle(firstVector, rightVector);
        angle *= Vector3.Dot(upVector, Vector3.Cross(firstVector, rightVector)) < 0 ? -1 : 1;
        return angle;
    }
    /// <summary>
    /// Sign rule opposite to GetAngle: with up (0, 1, 0) and forward (0, 0, 1), a +x vector gives
    /// Cross (0, -1, 0), so the result is +90, and -x gives -90.
    /// </summary>
    public static float GetAngleByFoward(Vector3 firstVector, Vector3 fowardVector, Vector3 upVector)
    {
        var angle = Vector3.Angle(firstVector, fowardVector);
        angle *= Vector3.Dot(upVector, Vector3.Cross(firstVector, fowardVector)) > 0 ? -1 : 1;
        return angle;
    }

    public static Vector3 Direction2Vector(int inDir)
    {
        switch (inDir)
        {
            case 0:
            case 1:
            case 7:
                return Vector3.forward;
            case 3:
            case 4:
            case 5:
                return Vector3.back;
            case 2:
                return Vector3.left;
            case 6:
                return Vector3.right;
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Splits -180 to 180 into 45-degree sectors that each include their lower bound: 90 gives 6, 0
    /// gives 4, -90 gives 2, and both 180 and -180 give 0.
    /// </summary>
    public static int GetDirection8(Vector3 inDir, Vector3 fowardVector, Vector3 upVector)
    {
        float angle = GetAngleByFoward(inDir, fowardVector, upVector);
        int Dir = 0;

        if (angle >= 22.5f && angle < 67.5f)
        {
            Dir = 5;
        }
        if (angle >= 67.5f && angle < 112.5f)
        {
            Dir = 6;
        }
        else if (angle >= 112.5f && angle < 157.5f)
        {
            Dir = 7;
        }
        else if (angle < -22.5f && angle >= -67.5f)
        {
            Dir = 3;
        }
        else if (angle < -67.5f && angle >= -112.5f)
        {
            Dir = 2;
        }
        else if (angle < -112.5f && angle >= -157.5f)
        {
            Dir = 1;
        }
        else if ((angle >= 157.5f && angle <= 180f) || (angle < -157.5f && angle >= -180f))
        {
            Dir = 0;
        }
        else if ((angle >= 0f && angle < 22.5f) || (angle <= 0 && angle >= -22.5f))
        {
            Dir = 4;
        }

        return Dir;
    }
    /// <summary>
    /// [0, 90) gives 2, [90, 180) gives 3, [-180, -90) gives 0, and everything else, including -90
    /// and exactly 180, gives 1.
    /// </summary>
    public static int GetDirection4(Vector3 inDir, Vector3 fowardVector, Vector3 upVector)
    {
        float angle = GetAngleByFoward(inDir, fowardVector, upVector);
        int Dir = 0;

        if (angle >= 0f && angle < 90)
        {
            Dir = 2;
        }
        else if (angle >= 90 && angle < 180)
        {
            Dir = 3;
        }
        else if (angle >= -180 && angle < -90)
        {
            Dir = 0;
        }
        else
        {
            Dir = 1;
        }

        return Dir;
    }

    /// <summary>
    /// Subtracting 90 makes +z read 0 and +x read -90, so results run from just above -270 up to
    /// 90.
    /// </summary>
    public static float GetAngle(Vector3 moveDirection)
    {
        var dir = Mathf.Atan2(moveDirection.z, moveDirection.x);
        dir *= Mathf.Rad2Deg;
        dir -= 90;
        return dir;
    }
    
    /// <summary>
    /// C#'s % keeps the dividend's sign, so negatives need 360 added: -30 becomes 330, and 725
    /// becomes 5.
    /// </summary>
    public static float ClampAngle(float Angle)
    {
        Angle = Angle % 360f;
        if (Angle < 0)
        {
            Angle += 360f;
        }
        return Angle;
    }

    /// <summary>
    /// Turns toward InDesired along the shorter arc by at most |InDeltaRate| without overshooting.
    /// E.g. current 350, desired 10, rate 5: the gap of 340 is not under 180, so the angle rises by
    /// min(20, 5) to 355.
    /// </summary>
    public static float FixedTurn(float InCurrent, float InDesired, float InDeltaRate)
    {
        if (InDeltaRate == 0)
            return MathUtility.ClampAngle(InCurrent);
        
        float returnAngle = MathUtility.ClampAngle(InCurrent);
        InCurrent = returnAngle;
        InDesired = MathUtility.ClampAngle(InDesired);
        if (InCurrent > InDesired)
        {
            if (InCurrent - InDesired < 180)
            {
                returnAngle -= Mathf.Min(InCurrent - InDesired, Mathf.Abs(InDeltaRate));
            }
            else
            {
                returnAngle += Mathf.Min(InDesired + 360f - InCurrent, Mathf.Abs(InDeltaRate));
            }
        }
        else
        {
            if (InDesired - InCurrent < 180)
            {
                returnAngle += Mathf.Min(InDesired - InCurrent, Mathf.Abs(InDeltaRate));
            }
            else
            {
                returnAngle -= Mathf.Min(InCurrent + 360 - InDesired, Mathf.Abs(InDeltaRate));
            }
        }
        return MathUtility.ClampAngle(returnAngle);
    }
}
