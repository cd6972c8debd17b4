using UnityEngine;

/// <summary>
/// Character locomotion on the ground plane: each fixed step it walks toward the requested point
/// (or along the requested direction) at MaxSpeed and stops on it, and it carries pushes that
/// friction slows down.
/// </summary>
public class BaseMoveComponent : MonoEnhance
{
    [SerializeField] protected float MaxSpeed = GlobalConst.REQ_SPEED;

    protected Vector3 moveDestination;
    protected bool hasDestination;
    protected Vector3 moveDirection;
    protected Vector3 pushVelocity;

    public Vector3 Velocity { get; protected set; }

    public void RequestDirectMove(Vector3 destination, bool bForceMaxSpeed)
    {
        moveDestination = destination;
        hasDestination = true;
        moveDirection = Vector3.zero;
    }

    public void MoveTowards(Vector3 dir)
    {
        hasDestination = false;
        dir.y = 0f;
        moveDirection = dir.normalized;
    }

    public void RotateTowards(Vector3 dir)
    {
        dir.y = 0f;
        if (0f < dir.sqrMagnitude)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    public void StopMovement()
    {
        moveDirection = Vector3.zero;
        pushVelocity = Vector3.zero;
        Velocity = Vector3.zero;
    }

    public void StopDirectMove()
    {
        hasDestination = false;
    }

    /// <summary>
    /// A push, such as a weapon's recoil, added to the walk and slowed by GlobalConst.FRICTION each
    /// step.
    /// </summary>
    public void ApplyVelocity(Vector3 velocity)
    {
        velocity.y = 0f;
        pushVelocity += velocity;
    }

    /// <summary>
    /// True when a world-geometry obstacle (any obstacle, with isAllObs) lies within radius of the
    /// segment.
    /// </summary>
    public bool IsPathObstructed(Vector3 from, Vector3 to, float radius, bool isAllObs)
    {
        float dist = (to - from).Size2D();
        int steps = Mathf.Max(1, Mathf.CeilToInt(dist / Mathf.Max(radius, 0.1f)));
        for (int i = 0; i <= steps; ++i)
        {
            Vector3 p = Vector3.Lerp(from, to, (float)i / steps);
            foreach (Collider c in Physics.OverlapSphere(p, radius))
            {
                if (c.isTrigger || c.transform.IsChildOf(transform))
                {
                    continue;
                }
                ATargetable t = c.GetComponentInParent<ATargetable>();
                if (null != t && (t.IsWorldGeometry || (isAllObs && t is AObstacle)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected virtual void FixedUpdate()
    {
        float dt = Time.deltaTime;
        Vector3 pos = transform.position;
        Vector3 walk = Vector3.zero;
        if (hasDestination)
        {
            Vector3 offset = moveDestination - pos;
            offset.y = 0f;
            float dist = offset.Size2D();
            if (dist <= MaxSpeed * dt)
            {
                pos.x = moveDestination.x;
                pos.z = moveDestination.z;
                hasDestination = false;
            }
            else
            {
                walk = offset / dist * MaxSpeed;
            }
        }
        else if (0f < moveDirection.sqrMagnitude)
        {
            walk = moveDirection * MaxSpeed;
        }

        Velocity = walk + pushVelocity;
        transform.position = pos + Velocity * dt;
        pushVelocity *= (1f - GlobalConst.FRICTION);
        if (pushVelocity.sqrMagnitude < 1e-4f)
        {
            pushVelocity = Vector3.zero;
        }
    }
}
