// Stand-in for UnityEngine.Physics2D: plain 2D geometry queries, body movement and trigger messages, no solver.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        // Trigger pairs overlapping after the last step (key: lower instance id first).
        private static Dictionary<(int, int), (Collider2D, Collider2D)> s_Contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        // The collision matrix is the core's layer table (Resources/Layers.json).
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return !LayerMask.CollidesWith(layer1, layer2);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            LayerMask.SetIgnore(layer1, layer2, ignore);
        }

        /// <summary>One fixed step: moves simulated bodies by their velocity, then sends trigger enter/stay/exit.</summary>
        public static void Simulate(float step)
        {
            // Unlike Unity's Physics2D.Simulate, this returns nothing and resolves no collisions:
            // solid colliders pass through each other and no OnCollisionEnter2D, Stay or Exit
            // message is sent, only the trigger messages of UpdateTriggers.
            Rigidbody2D.s_All.RemoveAll(b => b == null);
            foreach (Rigidbody2D body in Rigidbody2D.s_All.ToArray())
            {
                if (body != null)
                {
                    body.Step(step);
                }
            }
            UpdateTriggers();
        }

        private static void UpdateTriggers()
        {
            Collider2D.s_All.RemoveAll(c => c == null);
            List<Collider2D> live = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in Collider2D.s_All)
            {
                Rigidbody2D body = c.attachedRigidbody;
                if (c.isActiveAndEnabled && (body == null || body.simulated))
                {
                    live.Add(c);
                    bodies.Add(body);
                }
            }

            var current = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
                    {
                        continue;
                    }
                    if (Geometry2D.Overlap(a.GetShape(), b.GetShape()))
                    {
                        current[Key(a, b)] = Order(a, b);
                    }
                }
            }

            var previous = s_Contacts;
            s_Contacts = current;
            foreach (var pair in current)
            {
                Send(pair.Value.Item1, pair.Value.Item2, previous.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in previous)
            {
                if (!current.ContainsKey(pair.Key))
                {
                    Send(pair.Value.Item1, pair.Value.Item2, "OnTriggerExit2D");
                }
            }
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        private static (Collider2D, Collider2D) Order(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
        }

        // Unity sends the message to each collider's object and to its rigidbody's object when that differs.
        private static void Send(Collider2D a, Collider2D b, string message)
        {
            SendOne(a, b, message);
            SendOne(b, a, message);
        }

        // `other` may already be destroyed: Unity still reports the exit of a collider that is being destroyed.
        private static void SendOne(Collider2D self, Collider2D other, string message)
        {
            if (self == null || ReferenceEquals(other, null))
            {
                return;
            }
            GameObject target = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            GameObject bodyObject = body != null ? body.gameObject : null;
            if (target.activeInHierarchy)
            {
                target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
            if (bodyObject != null && bodyObject != target && bodyObject.activeInHierarchy && self != null)
            {
                bodyObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- queries ----

        private static IEnumerable<Collider2D> Candidates(int layerMask)
        {
            foreach (Collider2D c in Collider2D.s_All.ToArray())
            {
                if (c == null || !c.isActiveAndEnabled || ((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                if (c.isTrigger && !queriesHitTriggers)
                {
                    continue;
                }
                Rigidbody2D body = c.attachedRigidbody;
                if (body != null && !body.simulated)
                {
                    continue;
                }
                yield return c;
            }
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            // The first match in Collider2D.s_All order is returned, whereas Unity picks the
            // overlapping collider with the lowest Z coordinate when several contain the point.
            foreach (Collider2D c in Candidates(layerMask))
            {
                if (Geometry2D.Contains(c.GetShape(), point))
                {
                    return c;
                }
            }
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapAll(Shape2D.Circle(point, radius), layerMask);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            // As with OverlapPoint, the single result is simply the first collider in registration
            // order, not Unity's choice of the lowest Z coordinate among the overlaps.
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>angle in degrees, as in Unity.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return OverlapAll(Shape2D.Box(point, size * 0.5f, angle * Mathf.Deg2Rad), layerMask);
        }

        private static Collider2D[] OverlapAll(Shape2D query, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                if (Geometry2D.Overlap(query, c.GetShape()))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, 0f, direction, distance, layerMask));
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, 0f, direction, distance, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(start, 0f, end - start, (end - start).magnitude, layerMask));
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, radius, direction, distance, layerMask));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, radius, direction, distance, layerMask);
        }

        private static RaycastHit2D First(RaycastHit2D[] hits)
        {
            return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
        }

        // Sweeps a circle (radius 0 = ray) and returns every hit sorted by distance.
        private static RaycastHit2D[] CastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            float maxDistance = Mathf.Max(0f, distance);
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                Shape2D shape = c.GetShape();
                RaycastHit2D hit = new RaycastHit2D();
                if (Geometry2D.Overlap(Shape2D.Circle(origin, radius), shape))
                {
                    if (!queriesStartInColliders)
                    {
                        continue;
                    }
                    Vector2 closest = Geometry2D.ClosestPoint(shape, origin);
                    Vector2 away = origin - closest;
                    hit.point = radius > 0f ? closest : origin;
                    hit.normal = dir != Vector2.zero ? -dir : (away.sqrMagnitude > 0f ? away.normalized : Vector2.zero);
                    hit.distance = 0f;
                }
                else
                {
                    if (dir == Vector2.zero || !Geometry2D.Sweep(shape, origin, dir, radius, out float t, out Vector2 normal) || t > maxDistance)
                    {
                        continue;
                    }
                    hit.point = origin + dir * t - normal * radius;
                    hit.normal = normal;
                    hit.distance = t;
                }
                hit.collider = c;
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    /// <summary>A world-space circle or oriented box.</summary>
    internal struct Shape2D
    {
        /// <summary>
        /// Every collider reaches the queries and trigger tests as one of these two shapes, a
        /// circle or an oriented box, so polygon, edge and capsule outlines that Unity tests
        /// exactly are not represented.
        /// </summary>
        public bool IsBox;
        public Vector2 Center;
        public float Radius;
        public Vector2 Half;
        public Vector2 U;
        public Vector2 V;

        public static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { Center = center, Radius = Mathf.Abs(radius) };
        }

        public static Shape2D Box(Vector2 center, Vector2 half, float angleRad)
        {
            float cos = Mathf.Cos(angleRad);
            float sin = Mathf.Sin(angleRad);
            return new Shape2D
            {
                IsBox = true, Center = center, Half = new Vector2(Mathf.Abs(half.x), Mathf.Abs(half.y)),
                U = new Vector2(cos, sin), V = new Vector2(-sin, cos)
            };
        }

        public Vector2 ToLocal(Vector2 p)
        {
            Vector2 d = p - Center;
            return new Vector2(Vector2.Dot(d, U), Vector2.Dot(d, V));
        }

        public Vector2 ToWorld(Vector2 local)
        {
            return Center + U * local.x + V * local.y;
        }

        public Vector2 DirToWorld(Vector2 local)
        {
            return U * local.x + V * local.y;
        }
    }

    internal static class Geometry2D
    {
        private const float Epsilon = 1e-5f;

        public static bool Contains(Shape2D s, Vector2 p)
        {
            if (!s.IsBox)
            {
                return (p - s.Center).sqrMagnitude <= s.Radius * s.Radius;
            }
            Vector2 l = s.ToLocal(p);
            return Mathf.Abs(l.x) <= s.Half.x + Epsilon && Mathf.Abs(l.y) <= s.Half.y + Epsilon;
        }

        public static Vector2 ClosestPoint(Shape2D s, Vector2 p)
        {
            if (Contains(s, p))
            {
                return p;
            }
            if (!s.IsBox)
            {
                return s.Center + (p - s.Center).normalized * s.Radius;
            }
            Vector2 l = s.ToLocal(p);
            return s.ToWorld(new Vector2(Mathf.Clamp(l.x, -s.Half.x, s.Half.x), Mathf.Clamp(l.y, -s.Half.y, s.Half.y)));
        }

        public static bool Overlap(Shape2D a, Shape2D b)
        {
            if (!a.IsBox && !b.IsBox)
            {
                float r = a.Radius + b.Radius;
                return (a.Center - b.Center).sqrMagnitude <= r * r + Epsilon;
            }
            if (a.IsBox && b.IsBox)
            {
                return !Separated(a, b, a.U) && !Separated(a, b, a.V) && !Separated(a, b, b.U) && !Separated(a, b, b.V);
            }
            Shape2D box = a.IsBox ? a : b;
            Shape2D circle = a.IsBox ? b : a;
            return (ClosestPoint(box, circle.Center) - circle.Center).sqrMagnitude <= circle.Radius * circle.Radius + Epsilon;
        }

        private static bool Separated(Shape2D a, Shape2D b, Vector2 axis)
        {
            float ra = a.Half.x * Mathf.Abs(Vector2.Dot(a.U, axis)) + a.Half.y * Mathf.Abs(Vector2.Dot(a.V, axis));
            float rb = b.Half.x * Mathf.Abs(Vector2.Dot(b.U, axis)) + b.Half.y * Mathf.Abs(Vector2.Dot(b.V, axis));
            return Mathf.Abs(Vector2.Dot(b.Center - a.Center, axis)) > ra + rb + Epsilon;
        }

        /// <summary>First time t >= 0 at which a circle of radius r moving from origin along unit dir touches the shape.</summary>
        public static bool Sweep(Shape2D s, Vector2 origin, Vector2 dir, float r, out float t, out Vector2 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector2.zero;
            if (!s.IsBox)
            {
                if (!RayCircle(origin, dir, s.Center, s.Radius + r, out t))
                {
                    return false;
                }
                normal = (origin + dir * t - s.Center).normalized;
                return true;
            }
            // Box grown by r (Minkowski sum) in the box's frame: two slabs plus four corner circles.
            Vector2 o = s.ToLocal(origin);
            Vector2 d = new Vector2(Vector2.Dot(dir, s.U), Vector2.Dot(dir, s.V));
            Vector2 localNormal = Vector2.zero;
            bool found = false;
            if (RayBox(o, d, new Vector2(s.Half.x + r, s.Half.y), out float t1, out Vector2 n1) && t1 < t)
            {
                t = t1; localNormal = n1; found = true;
            }
            if (r > 0f)
            {
                if (RayBox(o, d, new Vector2(s.Half.x, s.Half.y + r), out float t2, out Vector2 n2) && t2 < t)
                {
                    t = t2; localNormal = n2; found = true;
                }
                for (int i = 0; i < 4; i++)
                {
                    Vector2 corner = new Vector2(i % 2 == 0 ? s.Half.x : -s.Half.x, i < 2 ? s.Half.y : -s.Half.y);
                    if (RayCircle(o, d, corner, r, out float t3) && t3 < t)
                    {
                        t = t3; localNormal = (o + d * t3 - corner).normalized; found = true;
                    }
                }
            }
            if (found)
            {
                normal = s.DirToWorld(localNormal);
            }
            return found;
        }

        private static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
        {
            t = 0f;
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d);
            float cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f)
            {
                return false;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return false;
            }
            t = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
            return true;
        }

        // Slab test against an axis-aligned box centred at the origin with half extents h.
        private static bool RayBox(Vector2 o, Vector2 d, Vector2 h, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y;
                float da = axis == 0 ? d.x : d.y;
                float ha = axis == 0 ? h.x : h.y;
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < -ha || oa > ha)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-ha - oa) / da;
                float t2 = (ha - oa) / da;
                float sign = -1f;
                if (t1 > t2)
                {
                    float tmp = t1; t1 = t2; t2 = tmp;
                    sign = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (tMax < 0f)
            {
                return false;
            }
            t = Mathf.Max(0f, tMin);
            return true;
        }
    }
}
