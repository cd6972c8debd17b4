using UnityEngine;

/// <summary>
/// Targetable with no behaviour of its own beyond ATargetable.
/// </summary>
public class AObstacle : ATargetable
{
    /// <summary>
    /// Build up
    /// </summary>
    public AObstacle()
        : base()
    {

    }
}
