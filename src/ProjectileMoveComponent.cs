/*
 * Moves a projectile over the ground plane in fixed steps and hands every outcome to its
 * Projectile. InitializeComponent must run first, because it sets flying and the direction, speed
 * and counters that FixedUpdate works on. Each step accelerates, may steer, then checks the path
 * at sample points through findHit. The first hit goes to onHit, which reflects the shot or stops
 * it. Without a hit, the distance flown decides a mid-air split, a rubber reversal or the
 * out-of-range end.
 */
using UnityEngine;

/// <summary>
/// Projectile flight: from InitializeComponent it flies straight (or homing, with tracking),
/// speeding up from InitialMoveSpeed to MaxMoveSpeed, and reports to its Projectile what it
/// touches, where it bounces or splits, and when it has flown MaxBoundDistance.
/// </summary>
public class ProjectileMoveComponent : BaseMoveComponent
{
    public bool bShouldStick;
    public bool bShouldBounce;
    public bool bShouldTracking;
    public bool bShouldRubberized;
    /// <summary>
    /// While true, only world geometry can be bounced off, and any other target ends the flight.
    /// </summary>
    public bool bOnlyBounceWorldGeometry = true;
    public bool bShouldFission;
    public bool bShouldBounceFission;
    /// <summary>
    /// Total distance after which a fission shot splits in mid-air; 0 or less leaves only the split
    /// on hit.
    /// </summary>
    public float FissionDistance;
    /// <summary>
    /// Bounces and rubber reversals use this one count.
    /// </summary>
    public int MaxBounceCount;
    /// <summary>
    /// 0 or less starts the shot at MaxMoveSpeed.
    /// </summary>
    public float InitialMoveSpeed;
    public float MaxMoveSpeed = 30f;
    [SerializeField] protected float Acceleration = 60f;
    [SerializeField] protected float TrackingTurnRate = 180f;

    /// <summary>
    /// Flight is held while paused.
    /// </summary>
    public bool isPauseAI { get; set; }
    /// <summary>
    /// Length of one leg of flight; travelled is reset at each bounce or reversal. Tracking also
    /// uses it as the search radius.
    /// </summary>
    public float MaxBoundDistance { get; protected set; }

    protected Projectile projectile;
    protected Collider selfCollider;
    protected Vector3 flyDir;
    protected float speed;
    protected float travelled;
    /// <summary>
    /// Unlike travelled, this is never reset in flight, so FissionDistance counts the whole path.
    /// </summary>
    protected float travelledTotal;
    protected int bounceCount;
    protected bool flying;
    protected bool hasSplit;

    void Awake()
    {
        projectile = GetComponent<Projectile>();
        selfCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// dir is flattened onto XZ: (3,5,4) becomes (0.6,0,0.8).
    /// </summary>
    public void InitializeComponent(Vector3 dir, float maxBoundDistance)
    {
        dir.y = 0f;
        flyDir = dir.normalized;
        MaxBoundDistance = maxBoundDistance;
        speed = (0f < InitialMoveSpeed) ? InitialMoveSpeed : MaxMoveSpeed;
        travelled = 0f;
        travelledTotal = 0f;
        bounceCount = 0;
        hasSplit = false;
        isPauseAI = false;
        flying = true;
        Velocity = flyDir * speed;
        transform.rotation = Quaternion.LookRotation(flyDir);
    }

    protected override void FixedUpdate()
    {
        if (!flying || isPauseAI)
        {
            return;
        }
        // Inside FixedUpdate, Time.deltaTime is the fixed step.
        float dt = Time.deltaTime;
        // With InitialMoveSpeed 10, Acceleration 60 and dt 0.02, speed rises by 1.2 per step and
        // reaches 30 after about 17 steps.
        speed = Mathf.Min(MaxMoveSpeed, speed + Acceleration * dt);
        if (bShouldTracking)
        {
            steerToTarget(dt);
        }
        Velocity = flyDir * speed;

        Vector3 from = transform.position;
        Vector3 to = from + Velocity * dt;
        float step = (to - from).magnitude;
        float radius = hitRadius();
        // Keeps the samples no further apart than the hit radius, so thin colliders are not
        // stepped over. Step 0.6 with radius 0.25 gives ceil(2.4) = 3 samples.
        int samples = Mathf.Max(1, Mathf.CeilToInt(step / Mathf.Max(radius, 0.05f)));
        for (int i = 1; i <= samples; ++i)
        {
            Vector3 p = Vector3.Lerp(from, to, (float)i / samples);
            transform.position = p;
            Vector3 normal;
            ATargetable hit = findHit(p, radius, out normal);
            if (null != hit)
            {
                onHit(hit, p, normal);
                // The step in which a hit occurs adds nothing to travelled.
                return;
            }
        }
        travelled += step;
        travelledTotal += step;

        if (bShouldFission && !hasSplit && 0f < FissionDistance && travelledTotal >= FissionDistance)
        {
            hasSplit = true;
            flying = false;
            // A mid-air split passes flyDir as both normal and direction, and the shot then ends.
            projectile.ProcessFission(transform.position, flyDir, flyDir);
            projectile.ProcessOutOfRange();
            return;
        }
        if (travelled >= MaxBoundDistance)
        {
            // A rubber shot reverses at the end of a leg and spends one bounce.
            if (bShouldRubberized && bounceCount < MaxBounceCount)
            {
                bounceCount++;
                travelled = 0f;
                flyDir = -flyDir;
                return;
            }
            flying = false;
            projectile.ProcessOutOfRange();
        }
    }

    protected void onHit(ATargetable hit, Vector3 loc, Vector3 normal)
    {
        bool canBounce = bShouldBounce && bounceCount < MaxBounceCount && (!bOnlyBounceWorldGeometry || hit.IsWorldGeometry);
        if (canBounce)
        {
            Vector2 reflected = MathUtility.Reflect(flyDir.ToVector2(), normal.ToVector2());
            Vector3 bounceDir = new Vector3(reflected.x, 0f, reflected.y);
            // Passes the old flyDir, because flyDir is only replaced after this call.
            projectile.ProcessBounce(hit, bounceDir.normalized, loc, normal, flyDir);
            if (bShouldBounceFission)
            {
                projectile.ProcessFission(loc, normal, flyDir);
            }
            bounceCount++;
            travelled = 0f;
            flyDir = bounceDir.normalized;
            // Moves the shot one hit radius along the new direction, so that the next step starts
            // away from the contact point.
            transform.position = loc + flyDir * hitRadius();
            return;
        }
        flying = false;
        if (bShouldStick && !hit.IsWorldGeometry)
        {
            transform.position = hit.Location;
        }
        // hasSplit keeps a shot that already split in mid-air from splitting again here.
        if (bShouldFission && !hasSplit)
        {
            hasSplit = true;
            projectile.ProcessFission(loc, normal, flyDir);
        }
        projectile.ProcessTouch(hit, loc, normal, flyDir);
    }

    /// <summary>
    /// The nearest solid collider on the shot's trace layers that is world geometry or a living
    /// target of another team.
    /// </summary>
    protected ATargetable findHit(Vector3 p, float radius, out Vector3 normal)
    {
        normal = -flyDir;
        ATargetable best = null;
        float bestDist = float.MaxValue;
        foreach (Collider c in Physics.OverlapSphere(p, radius, projectile.TRACE_BULLET))
        {
            // Skips triggers, the shot's own collider and pairs set to ignore each other.
            if (c.isTrigger || c == selfCollider || (null != selfCollider && Physics.GetIgnoreCollision(selfCollider, c)))
            {
                continue;
            }
            ATargetable t = c.GetComponentInParent<ATargetable>();
            if (null == t || !isValid(t))
            {
                continue;
            }
            Vector3 cp = c.ClosestPoint(p);
            // A collider that contains p has distance 0 and wins.
            float d = (cp - p).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = t;
                // The normal points from the collider's bounds centre to p, flattened. For p
                // (2,0,0) and centre (0,1,0) it is (1,0,0).
                Vector3 n = p - c.bounds.center;
                n.y = 0f;
                normal = (0f < n.sqrMagnitude) ? n.normalized : -flyDir;
            }
        }
        return best;
    }

    protected bool isValid(ATargetable t)
    {
        if (t.IsWorldGeometry)
        {
            return true;
        }
        // With an instigator, validity is decided by that instigator alone; team and life are not
        // checked here.
        if (null != projectile.Instigator)
        {
            return projectile.Instigator.ValidTarget(t);
        }
        return t.IsAlive && t.TeamID != projectile.AiTeam;
    }

    protected void steerToTarget(float dt)
    {
        ATargetable target = null;
        float bestDist = float.MaxValue;
        // The search is a sphere around the shot, so targets behind it count too.
        foreach (Collider c in Physics.OverlapSphere(transform.position, MaxBoundDistance, projectile.TRACE_BULLET))
        {
            ATargetable t = c.GetComponentInParent<ATargetable>();
            if (null == t || t.IsWorldGeometry || !isValid(t))
            {
                continue;
            }
            float d = (t.Location - transform.position).SizeSquared2D();
            if (d < bestDist)
            {
                bestDist = d;
                target = t;
            }
        }
        if (null != target)
        {
            Vector3 want = target.Location - transform.position;
            want.y = 0f;
            float angle = Vector3.Angle(flyDir, want);
            // A rate of 180 with dt 0.02 allows 3.6°; for an angle of 36° this gives t = 0.1.
            // Lerping and normalizing turns the shot roughly, not exactly, by that amount.
            float t = (0f < angle) ? Mathf.Min(1f, TrackingTurnRate * dt / angle) : 1f;
            flyDir = Vector3.Lerp(flyDir, want.normalized, t).normalized;
        }
    }

    protected float hitRadius()
    {
        SphereCollider sc = selfCollider as SphereCollider;
        // The radius of a sphere collider is scaled by lossyScale.x, with a floor of 0.05; any
        // other collider gives 0.1.
        return (null != sc) ? Mathf.Max(0.05f, sc.radius * transform.lossyScale.x) : 0.1f;
    }
}
