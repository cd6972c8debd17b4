using UnityEngine;

/// <summary>
/// Where a team's controller is placed. TeamID -1 means no team; the primary point is the player's
/// in TD mode.
/// </summary>
public class SpawnPoint : MonoEnhance
{
    [SerializeField] protected int teamID = -1;
    [SerializeField] protected bool isPrimary;
    /// <summary>
    /// Radius around the point that map dressing keeps clear.
    /// </summary>
    [SerializeField] protected float keepClearRadius = 2f;

    public int TeamID { get { return teamID; } set { teamID = value; } }
    public bool IsPrimary { get { return isPrimary; } }

    public Vector3 GetSpawnPos()
    {
        return transform.position;
    }

    public bool InRange(Vector3 pos)
    {
        return (pos - transform.position).Size2D() <= keepClearRadius;
    }
}
