// Stand-in for UnityEngine.Renderer, Material, Shader, Texture, Texture2D and ParticleSystem (Unity rendering): stored values, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;

        // Like Unity, reading materials gives this renderer its own copies of the shared ones.
        public Material[] materials
        {
            get
            {
                if (mats == null) mats = new[] { new Material(Shader.Find("Diffuse")) };
                for (int i = 0; i < mats.Length; i++)
                    if (mats[i] != null && !ReferenceEquals(mats[i].owner, this)) mats[i] = new Material(mats[i]) { owner = this };
                return mats;
            }
            set { mats = value; }
        }
        public Material material { get { return materials[0]; } set { materials[0] = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on first request and reused after; Unity's Shader.Find
            // returns null for a shader it cannot find.
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = "New Material"; }
        public Material(Material source)
        {
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
            name = source.name.EndsWith(" (Instance)") ? source.name : source.name + " (Instance)";
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        T Get<T>(string p, T none) { return props.TryGetValue(p, out object v) ? (T)v : none; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        int w, h;
        Color[] pixels;

        Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[w * h]; }

        public int width { get { return w; } }
        public int height { get { return h; } }
        // Coordinates wrap (Unity's default Repeat); y = 0 is the bottom row.
        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        int Index(int x, int y) { return ((y % h + h) % h) * w + (x % w + w) % w; }

        // An 8-bit RGBA PNG, rows top first.
        public byte[] EncodeToPNG()
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
                for (int y = h - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        Color c = GetPixel(x, y);
                        foreach (float f in new[] { c.r, c.g, c.b, c.a }) z.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255f));
                    }
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(w), BigEndian(h), new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND");
            return png.ToArray();
        }

        // Reads the PNGs EncodeToPNG writes and other 8-bit RGB/RGBA non-interlaced ones; false for anything else.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG files and PNGs of other bit depths and colour
            // types, where this returns false.
            if (data.Length < 33 || data[1] != 'P' || data[24] != 8 || data[25] != 2 && data[25] != 6 || data[28] != 0) return false;
            int nw = ReadInt(data, 16), nh = ReadInt(data, 20), bpp = data[25] == 6 ? 4 : 3, stride = nw * bpp;
            var idat = new MemoryStream();
            for (int p = 8; p + 8 <= data.Length; p += ReadInt(data, p) + 12)
                if (data[p + 4] == 'I' && data[p + 5] == 'D' && data[p + 6] == 'A') idat.Write(data, p + 8, ReadInt(data, p));
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] r = raw.ToArray();
            if (r.Length < nh * (stride + 1)) return false;
            w = nw; h = nh; pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int row = y * (stride + 1) + 1, prev = row - stride - 1;
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? r[row + i - bpp] : 0, b = y > 0 ? r[prev + i] : 0, c = y > 0 && i >= bpp ? r[prev + i - bpp] : 0;
                    int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                    int pred = r[row - 1] switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c, _ => 0 };
                    r[row + i] = (byte)(r[row + i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = row + x * bpp;
                    pixels[(h - 1 - y) * w + x] = new Color(r[o] / 255f, r[o + 1] / 255f, r[o + 2] / 255f, bpp == 4 ? r[o + 3] / 255f : 1f);
                }
            }
            return true;
        }

        static int ReadInt(byte[] d, int p) { return d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3]; }
        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, params byte[][] parts)
        {
            var body = new MemoryStream();
            foreach (char ch in type) body.WriteByte((byte)ch);
            foreach (byte[] p in parts) body.Write(p);
            byte[] b = body.ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte x in b) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
            s.Write(BigEndian(b.Length - 4));
            s.Write(b);
            s.Write(BigEndian((int)~crc));
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float emissionRate = 10f, duration = 5f;
        public bool playOnAwake = true;
        /// <summary>
        /// Nothing reads playOnAwake, so isPlaying stays false until Play is called, whereas Unity
        /// starts such a system when it awakes; Play and Stop only flip this flag and no particles
        /// are emitted.
        /// </summary>
        bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Family(withChildren)) p.playing = false; }
        ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }
}
