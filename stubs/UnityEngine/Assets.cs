// Stand-in for the Unity engine: asset holders (TextAsset, Texture2D, RenderTexture, Material, Shader, Font) and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>A text file's content; ToString gives the text.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public virtual int width { get { return _width; } set { _width = value; } }
        public virtual int height { get { return _height; } set { _height = value; } }
    }

    /// <summary>A texture that keeps its size and pixels (set by SetPixels; ReadPixels reads nothing: nothing is drawn).</summary>
    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = Math.Max(0, width);
            _height = Math.Max(0, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(_width, _height)), 2)) : 1;
            _pixels = new Color[_width * _height];
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are dropped here, whereas Unity clamps or repeats
            // them according to the texture's wrap mode.
            if (x >= 0 && y >= 0 && x < _width && y < _height)
            {
                _pixels[y * _width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null)
            {
                throw new ArgumentNullException("colors");
            }
            if (colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        /// <summary>
        /// Unity's Apply uploads changed pixels to the GPU; here it does nothing, since GetPixels
        /// and EncodeToPNG already read the pixel array directly.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Nothing is rendered, so there is nothing to read: the pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>A real PNG of this size and these pixels (RGBA, 8 bits).</summary>
        public byte[] EncodeToPNG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                WriteBigEndian(ihdr, 0, _width);
                WriteBigEndian(ihdr, 4, _height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                WriteChunk(png, "IHDR", ihdr);
                using (MemoryStream raw = new MemoryStream())
                {
                    for (int y = _height - 1; y >= 0; y--)
                    {
                        raw.WriteByte(0);
                        for (int x = 0; x < _width; x++)
                        {
                            Color32 c = _pixels[y * _width + x];
                            raw.WriteByte(c.r);
                            raw.WriteByte(c.g);
                            raw.WriteByte(c.b);
                            raw.WriteByte(c.a);
                        }
                    }
                    using (MemoryStream z = new MemoryStream())
                    {
                        using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true))
                        {
                            raw.Position = 0;
                            raw.CopyTo(zs);
                        }
                        WriteChunk(png, "IDAT", z.ToArray());
                    }
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = Crc(typeBytes, 0xFFFFFFFFu);
            crc = Crc(data, crc) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, (int)crc);
            s.Write(crcBytes, 0, 4);
        }

        private static uint[] _crcTable;

        private static uint Crc(byte[] data, uint crc)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            foreach (byte b in data)
            {
                crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        /// <summary>The size in a PNG or JPEG header.</summary>
        internal static bool ImageSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int pos = 2;
                while (pos + 9 < data.Length)
                {
                    if (data[pos] != 0xFF)
                    {
                        pos++;
                        continue;
                    }
                    byte marker = data[pos + 1];
                    int len = (data[pos + 2] << 8) | data[pos + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[pos + 5] << 8) | data[pos + 6];
                        width = (data[pos + 7] << 8) | data[pos + 8];
                        return true;
                    }
                    pos += 2 + len;
                }
            }
            return false;
        }

        /// <summary>A texture from an image file: its header's size, or 8 x 8 for a blank or unknown file.</summary>
        internal static Texture2D FromBytes(string name, byte[] data)
        {
            int w;
            int h;
            if (!ImageSize(data, out w, out h))
            {
                w = 8;
                h = 8;
            }
            // Only the size is taken from the file and no pixels are decoded, so the texture stays
            // blank. Unity fills it with the decoded image.
            Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            t.name = name;
            return t;
        }
    }

    /// <summary>A render target of a size; nothing is drawn into it.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            _width = width;
            _height = height;
            this.depth = depth;
            format = RenderTextureFormat.Default;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>(StringComparer.Ordinal);
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>(StringComparer.Ordinal);

        /// <summary>The shader of this name (a holder; the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            lock (_shaders)
            {
                Shader s;
                // Any name gives a shader here, created on first use. Unity's Shader.Find returns
                // null for a shader it cannot find.
                if (!_shaders.TryGetValue(name, out s))
                {
                    s = new Shader();
                    s.name = name;
                    _shaders[name] = s;
                }
                return s;
            }
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (_ids)
            {
                foreach (KeyValuePair<string, int> pair in _ids)
                {
                    if (pair.Value == id)
                    {
                        return pair.Key;
                    }
                }
            }
            return "#" + id;
        }
    }

    /// <summary>A material that keeps the properties set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.Ordinal);

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
        }

        public Shader shader { get; set; }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.NameOf(nameID), value); }
    }

    public class Font : Object
    {
        public Font()
        {
        }
    }

    /// <summary>
    /// A download. Offline: only "file:" URLs (and files under "jar:file:") load, at once; any other URL fails with an
    /// error as if there were no network.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] _bytes;
        private string _error;
        private Texture2D _texture;

        public WWW(string url)
        {
            this.url = url;
            Load();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, whereas Unity keeps downloads in its
            // cache by version.
            return new WWW(url);
        }

        public string url { get; private set; }
        public string error { get { return _error; } }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = Texture2D.FromBytes(Path.GetFileNameWithoutExtension(url ?? string.Empty), _bytes);
                }
                return _texture;
            }
        }

        /// <summary>
        /// Always false, because the constructor has already finished loading. Unity's WWW keeps
        /// waiting until its download is done.
        /// </summary>
        public override bool keepWaiting { get { return false; } }

        public void Dispose()
        {
        }

        private void Load()
        {
            string u = url ?? string.Empty;
            string path = null;
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(u.Substring(7));
            }
            else if (u.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(u.Substring(5));
            }
            if (path == null)
            {
                _error = u.Contains("://") ? "Cannot resolve destination host" : "<url> malformed";
                return;
            }
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(Engine.RootDir, path);
            }
            if (!File.Exists(path))
            {
                _error = "Couldn't open file " + path;
                return;
            }
            _bytes = File.ReadAllBytes(path);
        }
    }
}
