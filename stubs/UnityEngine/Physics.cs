// Stand-in for the Unity engine: colliders, Rigidbody (state only) and Physics.Raycast against the colliders' world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        // The axis-aligned world box around the collider's shape under the object's transform.
        public Bounds bounds
        {
            get { return LocalBounds(out Bounds b) ? Mesh.WorldBounds(b, transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero); }
        }
        internal virtual bool LocalBounds(out Bounds b) { b = new Bounds(); return false; }

        // As Unity, a new collider fits the object's mesh (read the first time its shape is needed).
        internal static Mesh FitMesh(GameObject go)
        {
            Mesh m = go.GetComponent<MeshFilter>()?.sharedMesh ?? go.GetComponent<SkinnedMeshRenderer>()?.sharedMesh;
            return m != null && m.vertexCount > 0 ? m : null;
        }
    }

    public sealed class BoxCollider : Collider
    {
        Vector3 m_center, m_size = Vector3.one;
        bool m_fitted;
        void Fit()
        {
            if (m_fitted) return;
            m_fitted = true;
            Mesh m = FitMesh(gameObject);
            if (m != null) { m_center = m.bounds.center; m_size = m.bounds.size; }
        }
        public Vector3 center { get { Fit(); return m_center; } set { Fit(); m_center = value; } }
        public Vector3 size { get { Fit(); return m_size; } set { Fit(); m_size = value; } }
        internal override bool LocalBounds(out Bounds b) { b = new Bounds(center, size); return true; }
    }

    public sealed class SphereCollider : Collider
    {
        Vector3 m_center;
        float m_radius = 0.5f;
        bool m_fitted;
        void Fit()
        {
            if (m_fitted) return;
            m_fitted = true;
            Mesh m = FitMesh(gameObject);
            if (m != null) { Vector3 e = m.bounds.extents; m_center = m.bounds.center; m_radius = Mathf.Max(e.x, e.y, e.z); }
        }
        public Vector3 center { get { Fit(); return m_center; } set { Fit(); m_center = value; } }
        public float radius { get { Fit(); return m_radius; } set { Fit(); m_radius = value; } }
        internal override bool LocalBounds(out Bounds b) { b = new Bounds(center, Vector3.one * (2f * radius)); return true; }
    }

    // direction: 0 = X, 1 = Y, 2 = Z.
    public sealed class CapsuleCollider : Collider
    {
        Vector3 m_center;
        float m_radius = 0.5f, m_height = 2f;
        int m_direction = 1;
        bool m_fitted;
        void Fit()
        {
            if (m_fitted) return;
            m_fitted = true;
            Mesh m = FitMesh(gameObject);
            if (m == null) return;
            Vector3 s = m.bounds.size;
            m_center = m.bounds.center;
            m_height = s[m_direction];
            m_radius = Mathf.Max(s[(m_direction + 1) % 3], s[(m_direction + 2) % 3]) * 0.5f;
        }
        public Vector3 center { get { Fit(); return m_center; } set { Fit(); m_center = value; } }
        public float radius { get { Fit(); return m_radius; } set { Fit(); m_radius = value; } }
        public float height { get { Fit(); return m_height; } set { Fit(); m_height = value; } }
        public int direction { get { return m_direction; } set { Fit(); m_direction = value; } }
        internal override bool LocalBounds(out Bounds b)
        {
            Vector3 size = Vector3.one * (2f * radius);
            size[direction] = Mathf.Max(height, 2f * radius);
            b = new Bounds(center, size);
            return true;
        }
    }

    public sealed class MeshCollider : Collider
    {
        Mesh m_sharedMesh;
        bool m_fitted;
        public Mesh sharedMesh
        {
            get { if (!m_fitted) { m_fitted = true; m_sharedMesh = FitMesh(gameObject); } return m_sharedMesh; }
            set { m_fitted = true; m_sharedMesh = value; }
        }
        public bool convex { get; set; }
        internal override bool LocalBounds(out Bounds b)
        {
            Mesh m = sharedMesh;
            b = m != null ? m.bounds : new Bounds();
            return m != null && m.vertexCount > 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        // The world rectangle (x, y) of the box: offset and size under the object's position and scale.
        internal Rect WorldRect()
        {
            // Rotation is ignored here: the rectangle stays axis-aligned however the object is
            // turned, while Unity turns the box with its transform. Negative scale gives a
            // positive width and height.
            Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
    }

    // 2D trigger contacts, once a frame before Update: a pair of enabled BoxCollider2Ds on active objects, one of them a
    // trigger, that starts to overlap sends OnTriggerEnter2D(other) to the scripts of both objects; one that stops
    // (moved apart, disabled or gone) sends OnTriggerExit2D to those of them still active.
    internal static class Triggers2D
    {
        static List<Tuple<BoxCollider2D, BoxCollider2D>> s_touching = new List<Tuple<BoxCollider2D, BoxCollider2D>>();

        internal static void Reset() { s_touching.Clear(); }

        /// <summary>
        /// Unlike Unity, neither object needs a Rigidbody2D for a trigger pair to count. Only enter
        /// and exit are sent, never OnTriggerStay2D.
        /// </summary>
        internal static void Step()
        {
            var boxes = Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>()).Where(b => b.enabled).ToList();
            var now = new List<Tuple<BoxCollider2D, BoxCollider2D>>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].WorldRect().Overlaps(boxes[j].WorldRect()))
                        now.Add(Tuple.Create(boxes[i], boxes[j]));
            foreach (var p in now.Where(p => !s_touching.Contains(p)).ToList()) { Send(p.Item1, "OnTriggerEnter2D", p.Item2); Send(p.Item2, "OnTriggerEnter2D", p.Item1); }
            foreach (var p in s_touching.Where(p => !now.Contains(p)).ToList()) { Send(p.Item1, "OnTriggerExit2D", p.Item2); Send(p.Item2, "OnTriggerExit2D", p.Item1); }
            s_touching = now;
        }

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (!Object.Alive(to) || !to.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour b in to.GetComponents<MonoBehaviour>()) Engine.CallMessage(b, message, other);
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point, m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.GetComponentInParent<Rigidbody>() : null; } }
        public Transform transform
        {
            get { Rigidbody r = rigidbody; return r != null ? r.transform : m_Collider != null ? m_Collider.transform : null; }
        }
    }

    // Rays meet the world bounds of every enabled collider on an active object whose layer is in the mask;
    // a ray that starts inside a box does not meet it, as in Unity. Nearest first.
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = Cast(ray, maxDistance, layerMask).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// Every collider, whether box, sphere, capsule or mesh, convex or not, is hit as its world
        /// box. A ray through the empty corners of a sphere's box still hits, and point and normal
        /// lie on the box's face. Unity tests the shape itself.
        /// </summary>
        internal static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || (c.isTrigger && !queriesHitTriggers) || !c.LocalBounds(out _)) continue;
                    // A collider on a rotated object is tested as the axis-aligned box around its
                    // turned shape. That box can be wider than the shape, so rays near a slanted
                    // box or capsule hit where Unity's would pass.
                    Bounds b = c.bounds;
                    if (!b.IntersectRay(ray, out float d) || b.Contains(ray.origin)) continue;
                    if (d > maxDistance) continue;
                    hits.Add(new RaycastHit { m_Point = ray.GetPoint(d), m_Normal = Normal(b, ray, d), m_Distance = d, m_Collider = c });
                }
            }
            return hits.OrderBy(h => h.m_Distance).ToList();
        }
        // The face the ray enters through: the axis whose entering plane is reached last.
        static Vector3 Normal(Bounds b, Ray ray, float d)
        {
            Vector3 o = ray.origin, dir = ray.direction, n = -dir;
            if (d <= 0f) return n;
            float best = float.NegativeInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12f) continue;
                float t = ((dir[i] > 0 ? b.min[i] : b.max[i]) - o[i]) / dir[i];
                if (t > best) { best = t; n = Vector3.zero; n[i] = dir[i] > 0 ? -1f : 1f; }
            }
            return n;
        }
    }
}
