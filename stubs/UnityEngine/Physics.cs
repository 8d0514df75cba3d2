// Stand-in for the Unity engine's ray casts and colliders: rays are tested against the world-space
// axis-aligned bounds of the enabled colliders of active objects, honouring the layer mask (triggers are
// hit too, as in Unity 3.x). No simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            float d;
            if (!b.IntersectRay(ray, out d) || d > distance) return false;
            Vector3 p = ray.GetPoint(d), n = Vector3.zero;
            // Normal of the face hit: the axis where the point lies on the box surface.
            Vector3 rel = p - b.center, e = b.extents;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float k = e[i] > 0f ? Math.Abs(rel[i]) / e[i] : 1f;
                if (k > best) { best = k; n = Vector3.zero; n[i] = rel[i] >= 0f ? 1f : -1f; }
            }
            hitInfo = new RaycastHit { point = p, normal = n, distance = d, collider = this };
            return true;
        }
    }

    // A box of `size` around `center` in the object's local space; its world bounds enclose the
    // transformed box.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return b;
            }
        }
    }

    public static class Physics
    {
        // All hits, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.m_active || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.m_components)
                {
                    Collider col = c as Collider;
                    RaycastHit h;
                    if (col != null && !col.m_destroyed && col.enabled && col.Raycast(ray, out h, distance)) hits.Add(h);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
