// Stand-in for the Unity engine's Camera: keeps its settings and does the real projection geometry
// (perspective and orthographic) from its transform and its pixel rectangle on the Screen. Draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public float depth;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 100f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public DepthTextureMode depthTextureMode;
        Rect m_rect = new Rect(0f, 0f, 1f, 1f);

        // Viewport rectangle in 0..1 of the screen (clamped there, as Unity does).
        public Rect rect
        {
            get { return m_rect; }
            set
            {
                float x0 = Mathf.Clamp01(value.x), y0 = Mathf.Clamp01(value.y);
                float x1 = Mathf.Clamp01(value.x + value.width), y1 = Mathf.Clamp01(value.y + value.height);
                m_rect = new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
            }
        }
        public Rect pixelRect { get { return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height); } }
        public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        // Cameras of active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.m_active) foreach (Component c in go.m_components) if (c is Camera cam && !c.m_destroyed) r.Add(cam);
                r.Sort((a, b) => a.depth.CompareTo(b.depth));
                return r.ToArray();
            }
        }

        // Half extents of the view at distance 1 (perspective) or of the view volume (orthographic).
        Vector2 HalfExtents()
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0);
            return new Vector2(h * aspect, h);
        }
        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }

        // x, y in 0..1 of the camera's rect; z = distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCamera(position);
            Vector2 h = HalfExtents();
            float d = orthographic ? 1f : (p.z == 0f ? 1e-6f : p.z);
            return new Vector3(p.x / (d * h.x) * 0.5f + 0.5f, p.y / (d * h.y) * 0.5f + 0.5f, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect p = pixelRect;
            return new Vector3(p.width > 0f ? (s.x - p.x) / p.width : 0f, p.height > 0f ? (s.y - p.y) / p.height : 0f, s.z);
        }

        // The ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector2 h = HalfExtents();
            float sx = v.x * 2f - 1f, sy = v.y * 2f - 1f;
            if (orthographic)
                return new Ray(ToWorld(new Vector3(sx * h.x, sy * h.y, nearClipPlane)), transform.rotation * Vector3.forward);
            Vector3 dir = new Vector3(sx * h.x, sy * h.y, 1f);
            return new Ray(ToWorld(dir * nearClipPlane), transform.rotation * dir);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}

namespace UnityEngine
{
    // Stand-in for Unity's RenderSettings: keeps the scene's ambient light.
    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}
