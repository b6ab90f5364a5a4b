// Stand-in for the Unity engine: colliders, Rigidbody, Physics.Raycast and trigger contacts (OnTriggerEnter/OnTriggerExit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider _collider;

        public Collider collider { get { return _collider; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public class Collider : Component
    {
        internal bool _engineEnabled = true;
        internal bool _isTrigger;

        /// <summary>A disabled collider is not hit by rays and makes no contacts.</summary>
        public bool enabled
        {
            get { return _engineEnabled; }
            set { _engineEnabled = value; }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>
        /// The base collider never reports a hit, so only a BoxCollider can be struck by a ray
        /// here; in Unity, every collider shape has its own hit test.
        /// </summary>
        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0.0f;
            normal = Vector3.zero;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            Vector3 n;
            if (_engineEnabled && IntersectRay(ray, out d, out n) && d <= maxDistance)
            {
                hitInfo._collider = this;
                hitInfo.distance = d;
                hitInfo.point = ray.GetPoint(d);
                hitInfo.normal = n;
                return true;
            }
            return false;
        }
    }

    /// <summary>A box of size (default 1,1,1) around center, in the object's local space.</summary>
    public class BoxCollider : Collider
    {
        private Vector3 _center = Vector3.zero;
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        private void Frame(out Vector3 worldCenter, out Vector3 ax, out Vector3 ay, out Vector3 az, out Vector3 half)
        {
            Transform t = transform;
            worldCenter = t.TransformPoint(_center);
            Quaternion r = t.rotation;
            ax = r * Vector3.right;
            ay = r * Vector3.up;
            az = r * Vector3.forward;
            Vector3 s = t.lossyScale;
            half = new Vector3(Math.Abs(s.x * _size.x) * 0.5f, Math.Abs(s.y * _size.y) * 0.5f, Math.Abs(s.z * _size.z) * 0.5f);
        }

        internal override Bounds WorldBounds()
        {
            Vector3 c;
            Vector3 ax;
            Vector3 ay;
            Vector3 az;
            Vector3 h;
            Frame(out c, out ax, out ay, out az, out h);
            Vector3 e = new Vector3(
                Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
            return new Bounds(c, e * 2.0f);
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 c;
            Vector3 ax;
            Vector3 ay;
            Vector3 az;
            Vector3 h;
            Frame(out c, out ax, out ay, out az, out h);
            Vector3 d = ray.origin - c;
            Vector3[] axes = { ax, ay, az };
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int hitAxis = 0;
            float hitSign = 1.0f;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(d, axes[i]);
                float dir = Vector3.Dot(ray.direction, axes[i]);
                float half = h[i];
                if (Math.Abs(dir) < 1e-8f)
                {
                    if (o < -half - 1e-5f || o > half + 1e-5f)
                    {
                        distance = 0.0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - o) / dir;
                float t2 = (half - o) / dir;
                float sign = -1.0f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    sign = 1.0f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    hitAxis = i;
                    hitSign = sign;
                }
                if (t2 < tMax)
                {
                    tMax = t2;
                }
            }
            if (tMax < Math.Max(tMin, 0.0f) - 1e-5f)
            {
                distance = 0.0f;
                normal = Vector3.zero;
                return false;
            }
            // A ray that starts inside the box counts as a hit at distance 0 here. Unity's
            // Physics.Raycast does not detect a collider that contains the ray origin.
            distance = Math.Max(tMin, 0.0f);
            normal = axes[hitAxis] * hitSign;
            return true;
        }
    }

    /// <summary>
    /// Only the two flags are kept. Nothing here applies gravity to the body or moves it, unlike
    /// Unity's physics simulation.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    /// <summary>
    /// Raycast hits the nearest enabled collider on an active object whose layer is in the mask (on a tie, the one
    /// later in hierarchy order, i.e. drawn on top). Trigger contacts: after LateUpdate each frame, any two enabled
    /// colliders on active objects, at least one a trigger, whose world boxes overlap on screen (x and y) get
    /// OnTriggerEnter(other) when they start to overlap and OnTriggerExit(other) when they stop.
    /// </summary>
    public static class Physics
    {
        private static Dictionary<(long, long), KeyValuePair<Collider, Collider>> _contacts = new Dictionary<(long, long), KeyValuePair<Collider, Collider>>();

        public static bool queriesHitTriggers { get; set; } = true;

        internal static void Reset()
        {
            _contacts = new Dictionary<(long, long), KeyValuePair<Collider, Collider>>();
        }

        private static bool Usable(Collider c)
        {
            return !c._engineDestroyed && c._engineEnabled && !c._engineGameObject._isAsset && c._engineGameObject.activeInHierarchy;
        }

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            List<int> order = new List<int>();
            Dictionary<GameObject, int> rank = null;
            foreach (Collider c in Engine._colliders.ToArray())
            {
                if (!Usable(c) || (layerMask & (1 << c._engineGameObject._layer)) == 0)
                {
                    continue;
                }
                if (c._isTrigger && (query == QueryTriggerInteraction.Ignore || (query == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)))
                {
                    continue;
                }
                RaycastHit hit;
                if (!c.Raycast(ray, out hit, maxDistance))
                {
                    continue;
                }
                if (rank == null)
                {
                    rank = new Dictionary<GameObject, int>(ReferenceEqualityComparer.Instance);
                    List<GameObject> all = Engine.HierarchyOrder(false);
                    for (int i = 0; i < all.Count; i++)
                    {
                        rank[all[i]] = i;
                    }
                }
                int r;
                rank.TryGetValue(c._engineGameObject, out r);
                hits.Add(hit);
                order.Add(r);
            }
            int[] index = new int[hits.Count];
            for (int i = 0; i < index.Length; i++)
            {
                index[i] = i;
            }
            Array.Sort(index, (a, b) =>
            {
                float da = hits[a].distance;
                float db = hits[b].distance;
                if (Math.Abs(da - db) > 1e-4f)
                {
                    return da.CompareTo(db);
                }
                return order[b].CompareTo(order[a]);
            });
            List<RaycastHit> sorted = new List<RaycastHit>();
            foreach (int i in index)
            {
                sorted.Add(hits[i]);
            }
            return sorted;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>Every hit, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Cast(ray, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        // ---- trigger contacts -------------------------------------------------------------------

        private struct Box
        {
            public Collider Collider;
            public float MinX;
            public float MinY;
            public float MaxX;
            public float MaxY;
        }

        internal static void RunTriggers()
        {
            List<Box> boxes = new List<Box>();
            foreach (Collider c in Engine._colliders.ToArray())
            {
                if (!Usable(c))
                {
                    continue;
                }
                Bounds b = c.WorldBounds();
                Vector3 min = b.min;
                Vector3 max = b.max;
                boxes.Add(new Box { Collider = c, MinX = min.x, MinY = min.y, MaxX = max.x, MaxY = max.y });
            }
            Dictionary<(long, long), KeyValuePair<Collider, Collider>> now = new Dictionary<(long, long), KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Box b = boxes[j];
                    // Pairs are formed without checking for any Rigidbody. Unity sends trigger
                    // messages only when at least one of the two objects has a Rigidbody.
                    if (!a.Collider._isTrigger && !b.Collider._isTrigger)
                    {
                        continue;
                    }
                    if (ReferenceEquals(a.Collider._engineGameObject, b.Collider._engineGameObject))
                    {
                        continue;
                    }
                    if (a.MaxX <= b.MinX || b.MaxX <= a.MinX || a.MaxY <= b.MinY || b.MaxY <= a.MinY)
                    {
                        continue;
                    }
                    Collider first = a.Collider._engineSerial < b.Collider._engineSerial ? a.Collider : b.Collider;
                    Collider second = ReferenceEquals(first, a.Collider) ? b.Collider : a.Collider;
                    (long, long) key = (first._engineSerial, second._engineSerial);
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(first, second);
                    now[key] = pair;
                    if (!_contacts.ContainsKey(key))
                    {
                        entered.Add(pair);
                    }
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<(long, long), KeyValuePair<Collider, Collider>> old in _contacts)
            {
                if (!now.ContainsKey(old.Key))
                {
                    exited.Add(old.Value);
                }
            }
            _contacts = now;
            foreach (KeyValuePair<Collider, Collider> pair in exited)
            {
                if (Usable(pair.Key) && Usable(pair.Value))
                {
                    Tell(pair.Key, pair.Value, "OnTriggerExit");
                    Tell(pair.Value, pair.Key, "OnTriggerExit");
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                if (Usable(pair.Key) && Usable(pair.Value))
                {
                    Tell(pair.Key, pair.Value, "OnTriggerEnter");
                }
                if (Usable(pair.Key) && Usable(pair.Value))
                {
                    Tell(pair.Value, pair.Key, "OnTriggerEnter");
                }
            }
        }

        private static void Tell(Collider receiver, Collider other, string message)
        {
            foreach (Component c in receiver._engineGameObject._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && !mb._engineDestroyed)
                {
                    Messages.CallMagic(mb, message, other);
                }
            }
        }
    }
}
