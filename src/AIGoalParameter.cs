using UnityEngine;

/// <summary>
/// AI目标参数
/// </summary>
public class AIGoalParameter : MonoBehaviour
{
    /// <summary>
    /// Radius used for line-of-sight checks.
    /// </summary>
    public float LOSRadius = 5.0f;
}
