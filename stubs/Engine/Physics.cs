// Stand-in for UnityEngine's 3D physics as the scripts use it: colliders, rigidbodies, trigger
// enter/exit each fixed step, OverlapSphere, BoxCastAll, Raycast and IgnoreCollision.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public abstract Bounds bounds { get; }
        /// <summary>The point of this collider nearest to p.</summary>
        public abstract Vector3 ClosestPoint(Vector3 p);
        internal bool Live { get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); } }
        public override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(center), e = Vector3.zero;
                for (int i = 0; i < 8; ++i)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    Vector3 w = transform.TransformPoint(center + Vector3.Scale(corner, size)) - c;
                    e = Vector3.Max(e, new Vector3(Mathf.Abs(w.x), Mathf.Abs(w.y), Mathf.Abs(w.z)));
                }
                return new Bounds(c, e * 2f);
            }
        }
        public override Vector3 ClosestPoint(Vector3 p) { return bounds.ClosestPoint(p); }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Unity's Rigidbody starts with a drag of 0, but this stub starts it at 5, so free bodies
        /// here slow down unless drag is set.
        /// </summary>
        public float drag = 5f;
        public Vector3 velocity;

        /// <summary>An impulse away from the explosion that falls off linearly to nothing at radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            if (isKinematic) return;
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = (d + Vector3.up * upwardsModifier).normalized;
            // Velocity changes with no mass term here, as though every body had Unity's default
            // mass of 1.
            velocity += dir * (explosionForce * falloff * Time.fixedDeltaTime);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        public static bool GetIgnoreCollision(Collider a, Collider b) { return ignored.Contains((a, b)); }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Runtime.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
            return list;
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        internal static bool Overlaps(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null) return (sa.WorldCenter - sb.WorldCenter).magnitude <= sa.WorldRadius + sb.WorldRadius;
            if (sa != null) return (b.ClosestPoint(sa.WorldCenter) - sa.WorldCenter).magnitude <= sa.WorldRadius;
            if (sb != null) return (a.ClosestPoint(sb.WorldCenter) - sb.WorldCenter).magnitude <= sb.WorldRadius;
            return a.bounds.Intersects(b.bounds);
        }

        /// <summary>One fixed step: moves free rigidbodies, then raises trigger enter and exit.</summary>
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Runtime.AllObjects())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb == null || rb.isKinematic || rb.velocity.sqrMagnitude < 1e-8f) continue;
                // Vertical velocity is zeroed here, and bodies move with no contact response,
                // while Unity's solver keeps vertical motion and stops bodies at solid colliders.
                rb.velocity.y = 0f;
                go.transform.position += rb.velocity * dt;
                rb.velocity *= Mathf.Max(0f, 1f - rb.drag * dt);
            }

            List<Collider> live = Live();
            // Kept in discovery order, so that the messages go out in the same order every run.
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; ++i)
                for (int j = i + 1; j < live.Count; ++j)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject) || ignored.Contains((a, b))) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null) continue;
                    if (ra != null && ReferenceEquals(ra, rbb)) continue;
                    if (Overlaps(a, b)) now.Add((a, b));
                }
            var before = touching;
            touching = now;
            var nowSet = new HashSet<(Collider, Collider)>(now);
            var beforeSet = new HashSet<(Collider, Collider)>(before);
            foreach (var p in now.Where(p => !beforeSet.Contains(p)).ToList()) Notify("OnTriggerEnter", p.Item1, p.Item2);
            foreach (var p in before.Where(p => !nowSet.Contains(p)).ToList())
                if (p.Item1.Live && p.Item2.Live) Notify("OnTriggerExit", p.Item1, p.Item2);
        }

        static void Notify(string message, Collider a, Collider b)
        {
            Send(message, a, b);
            Send(message, b, a);
        }

        static void Send(string message, Collider self, Collider other)
        {
            if (!self.Live || !other.Live) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, self.gameObject)) targets.Add(rb.gameObject);
            // Only enabled scripts get the message here, while Unity also sends trigger messages
            // to disabled MonoBehaviours.
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed && go.activeInHierarchy)
                        Runtime.Send((MonoBehaviour)c, message, other);
        }

        /// <summary>
        /// The layer mask defaults to the default raycast layers here, while Unity's OverlapSphere
        /// defaults to all layers.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Live().Where(c => InMask(c, layerMask) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        /// <summary>Sweeps the box in steps along the direction and reports each collider it touches once.</summary>
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            Quaternion inv = Quaternion.Inverse(orientation);
            float step = Mathf.Max(0.05f, Mathf.Min(halfExtents.x, Mathf.Min(halfExtents.y, halfExtents.z)));
            var hits = new List<RaycastHit>();
            foreach (Collider c in Live())
            {
                if (!InMask(c, layerMask)) continue;
                for (float t = 0f; t <= maxDistance + 1e-4f; t += step)
                {
                    Vector3 boxCenter = center + direction * t;
                    Vector3 p = c.ClosestPoint(boxCenter);
                    Vector3 l = inv * (p - boxCenter);
                    if (Mathf.Abs(l.x) <= halfExtents.x && Mathf.Abs(l.y) <= halfExtents.y && Mathf.Abs(l.z) <= halfExtents.z)
                    {
                        // The normal is always the reverse of the sweep direction, not the surface
                        // normal that Unity reports.
                        hits.Add(new RaycastHit { collider = c, point = p, distance = t, normal = -direction });
                        break;
                    }
                }
            }
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Live())
            {
                float d;
                if (!InMask(c, layerMask) || !Intersect(ray, c, out d) || d > best) continue;
                best = d;
                found = true;
                // The normal is always the reverse of the ray, not the surface normal that Unity
                // reports.
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d, normal = -ray.direction };
            }
            return found;
        }

        static bool Intersect(Ray ray, Collider c, out float distance)
        {
            distance = 0f;
            SphereCollider s = c as SphereCollider;
            if (s != null)
            {
                Vector3 oc = ray.origin - s.WorldCenter;
                float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - s.WorldRadius * s.WorldRadius, disc = b * b - q;
                if (disc < 0f) return false;
                distance = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
                return -b + Mathf.Sqrt(disc) >= 0f;
            }
            // Boxes are tested against their world axis-aligned bounds, so a rotated box can be
            // hit where Unity would miss it, and a ray starting inside a collider hits it at
            // distance 0, while Unity ignores that collider.
            Bounds bo = c.bounds;
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; ++i)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = bo.min[i], hi = bo.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }
}
