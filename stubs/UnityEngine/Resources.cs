// Stand-in for UnityEngine's Resources, TextAsset and WWW (Unity is not available here): files under Application.dataPath.
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes;

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }
    }

    public static class Resources
    {
        // The path leaves the extension off, as in Unity; null when no such file exists.
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(folder))
                return null;
            string file = Files(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            return file == null ? null : Make<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(folder))
                return new T[0];
            return Files(folder).Select(Make<T>).Where(o => o != null).ToArray();
        }

        private static string[] Files(string folder)
        {
            return Directory.GetFiles(folder)
                .Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => Path.GetFileName(f), System.StringComparer.Ordinal)
                .ToArray();
        }

        // Textures are asked for as Texture; anything else is read as a TextAsset.
        private static T Make<T>(string file) where T : Object
        {
            Object asset;
            if (typeof(Texture).IsAssignableFrom(typeof(T)))
                asset = new Texture2D { bytes = File.ReadAllBytes(file) };
            else
                asset = new TextAsset { bytes = File.ReadAllBytes(file) };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset as T;
        }
    }

    // Only file:// urls; the file is read at once, so it is done before the first yield.
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly string path;
        private byte[] bytes;

        public WWW(string url)
        {
            if (!url.StartsWith("file://"))
            {
                error = "Unsupported URL (the stand-in reads only file://): " + url;
                return;
            }
            path = url.Substring("file://".Length);
            if (File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = "Couldn't open file " + path;
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; }

        public Texture2D texture
        {
            get
            {
                if (bytes == null)
                    return null;
                return new Texture2D { bytes = bytes, name = Path.GetFileNameWithoutExtension(path) };
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        // Drops the downloaded bytes; a texture already taken keeps its own.
        public void Dispose()
        {
            bytes = null;
        }
    }
}
