// Stand-in for UnityEngine.WWW (Unity engine): completes at once; a file:// URL reads the local file, any other URL fails (no network).
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        public readonly string url, error;
        public readonly byte[] bytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : null;
            if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = path != null ? "Couldn't open file " + path : "No network access";
        }

        public bool isDone { get { return true; } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                return bytes != null && t.LoadImage(bytes) ? t : null;
            }
        }
    }
}
