// Stand-in for the Unity engine's assets and the components that hold them: renderers, materials,
// textures, meshes, text assets, audio (clips, sources, listener), legacy particles and legacy animation.
// Nothing is drawn or heard: they keep their data and their play state, timed by the stand-in's clocks.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public int renderQueue = 2000;
        internal Renderer m_owner;   // the renderer that made this copy through .material(s)

        public Material() { name = "Default-Material"; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            renderQueue = source.renderQueue;
        }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    // A blank placeholder.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        List<int[]> m_subMeshes = new List<int[]> { new int[0] };

        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        // Setting triangles makes a single submesh.
        public int[] triangles { set { m_subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; } }
        public int subMeshCount
        {
            get { return m_subMeshes.Count; }
            set
            {
                while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]);
                if (value >= 0 && m_subMeshes.Count > value) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value);
            }
        }
        public void SetTriangles(int[] triangles, int submesh) { m_subMeshes[submesh] = (int[])triangles.Clone(); }

        public void Clear()
        {
            m_vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0];
            m_subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];

        // Reading material(s) replaces each material by a copy owned by this renderer (once), as Unity
        // does, so changing it leaves other users of the material alone. A renderer without a material
        // gets a blank one (missing art is a placeholder here).
        public Material material
        {
            get
            {
                if (m_materials.Length == 0) m_materials = new Material[] { new Material() };
                Own(0);
                return m_materials[0];
            }
            set
            {
                if (m_materials.Length == 0) m_materials = new Material[1];
                m_materials[0] = value;
            }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_materials.Length; i++) Own(i); return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        void Own(int i)
        {
            if (m_materials[i] == null || m_materials[i].m_owner == this) return;
            Material copy = new Material(m_materials[i]);
            copy.name = m_materials[i].name + " (Instance)";
            copy.m_owner = this;
            m_materials[i] = copy;
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer { }

    // Legacy particle emitter: keeps its emit flag; no particle is ever simulated, so the count stays 0.
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int particleCount { get { return 0; } }
        public void ClearParticles() { }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        // text, or when null the bytes read as UTF-8.
        public TextAsset(string text, byte[] bytes, string name)
        {
            m_text = text ?? (bytes == null ? "" : Encoding.UTF8.GetString(bytes));
            this.name = name;
        }
        public string text { get { return m_text; } }
    }

    // A placeholder clip has no samples: its length is 0 seconds.
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    // The global listener. Audio runs on real time; while paused, no source advances.
    public class AudioListener : Behaviour
    {
        static float s_volume = 1f;
        static bool s_pause;
        static float s_pausedSince, s_pausedTotal;

        public static float volume { get { return s_volume; } set { s_volume = value; } }
        public static bool pause
        {
            get { return s_pause; }
            set
            {
                if (value == s_pause) return;
                if (value) s_pausedSince = Time.realtimeSinceStartup;
                else s_pausedTotal += Time.realtimeSinceStartup - s_pausedSince;
                s_pause = value;
            }
        }

        // Seconds of audio time since startup (real time less the time paused).
        internal static float Clock
        {
            get { return (s_pause ? s_pausedSince : Time.realtimeSinceStartup) - s_pausedTotal; }
        }

        // For Engine.Reset.
        internal static void ResetState() { s_volume = 1f; s_pause = false; s_pausedSince = 0f; s_pausedTotal = 0f; }
    }

    // Keeps clip, settings and play state; a non-looping clip stops playing after length / pitch seconds.
    // As in Unity, the volume and play state of a destroyed source throw MissingReferenceException.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float m_volume = 1f;
        public float volume { get { Alive(); return m_volume; } set { Alive(); m_volume = value; } }
        public float pitch = 1f;
        public bool loop, ignoreListenerVolume;

        enum State { Stopped, Playing, Paused }
        State m_state;
        float m_startClock;   // audio clock when playback began
        float m_pausedAt;     // clip position when paused

        float Position { get { return m_state == State.Paused ? m_pausedAt : Math.Max(0f, AudioListener.Clock - m_startClock) * pitch; } }

        public bool isPlaying
        {
            get { Alive(); return m_state == State.Playing && clip != null && (loop || Position < clip.length); }
        }

        public void Play()
        {
            Alive();
            m_state = State.Playing;
            m_startClock = AudioListener.Clock;
        }
        public void Stop() { Alive(); m_state = State.Stopped; }
        public void Pause()
        {
            Alive();
            if (m_state != State.Playing) return;
            m_pausedAt = Position;
            m_state = State.Paused;
        }

        void Alive()
        {
            if (m_destroyed) throw new MissingReferenceException("The object of type 'AudioSource' has been destroyed but you are still trying to access it.");
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class AnimationState
    {
        public WrapMode wrapMode;
    }

    // Legacy animation, as the game's Door uses it. No scene gives an object an Animation or clips, so
    // it has no states: the indexer gives null, Play finds nothing and nothing is playing.
    public class Animation : Behaviour
    {
        public AnimationState this[string name] { get { return null; } }

        public bool Play(string name)
        {
            Debug.Log("The animation state " + name + " could not be played because it couldn't be found!");
            return false;
        }

        public bool isPlaying { get { return false; } }
    }
}
