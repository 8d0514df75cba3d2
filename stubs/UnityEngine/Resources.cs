// Stand-in for the Unity engine's Resources, WWW (file:// images, left blank) and Gizmos. Resources.Load reads
// <program folder>/Resources/<path>.<ext>: a text or binary data file becomes a TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".csv", ".xml", ".json", ".html", ".htm" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in s_textExtensions)
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                byte[] bytes = File.ReadAllBytes(file);
                string text = ext == ".bytes" ? null : Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
                return new TextAsset(text, bytes, Path.GetFileNameWithoutExtension(file));
            }
            return null;
        }
    }

    // Only the local files the game reads (file://); images are not decoded: a texture stays a blank placeholder.
    public sealed class WWW
    {
        public WWW(string url) { }
        // A local file is read at once.
        public bool isDone { get { return true; } }
        public void LoadImageIntoTexture(Texture2D tex) { }
        public void Dispose() { }
    }

    // Editor drawing aids: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
