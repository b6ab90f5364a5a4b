// Stand-in for the Unity engine: asset holders (TextAsset, Texture2D, RenderTexture, Material, Shader, Font, ScriptableObject) and WWW.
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

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

        public long dataSize { get { return _bytes.Length; } }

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
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(_width == 0 ? 0.0f : 1.0f / _width, _height == 0 ? 0.0f : 1.0f / _height); } }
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

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        public bool isReadable { get { return true; } }

        public static Texture2D whiteTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t._pixels.Length; i++)
                {
                    t._pixels[i] = Color.white;
                }
                return t;
            }
        }

        public static Texture2D blackTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t._pixels.Length; i++)
                {
                    t._pixels[i] = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                }
                return t;
            }
        }

        public Color GetPixel(int x, int y)
        {
            if (_width == 0 || _height == 0)
            {
                return Color.clear;
            }
            x = Mathf.Clamp(x, 0, _width - 1);
            y = Mathf.Clamp(y, 0, _height - 1);
            return _pixels[y * _width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < _width && y < _height)
            {
                _pixels[y * _width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])_pixels.Clone();
        }

        public Color[] GetPixels(int miplevel)
        {
            return GetPixels();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[_pixels.Length];
            for (int i = 0; i < _pixels.Length; i++)
            {
                result[i] = _pixels[i];
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, _width, _height, colors);
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            SetPixels(colors);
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

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            SetPixels(x, y, blockWidth, blockHeight, colors);
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < Math.Min(colors.Length, _pixels.Length); i++)
            {
                _pixels[i] = colors[i];
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        /// <summary>Nothing is rendered, so there is nothing to read: the pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
        }

        public bool Resize(int width, int height)
        {
            _width = Math.Max(0, width);
            _height = Math.Max(0, height);
            _pixels = new Color[_width * _height];
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        /// <summary>Reads the size of a PNG or JPEG; the pixels are not decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ImageSize(data, out w, out h))
            {
                return false;
            }
            Resize(w, h);
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            return LoadImage(data);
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

        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }

        public byte[] EncodeToJPG(int quality)
        {
            return EncodeToPNG();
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

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            _width = width;
            _height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        private bool _created;

        public bool Create()
        {
            _created = true;
            return true;
        }

        public void Release()
        {
            _created = false;
        }

        public bool IsCreated()
        {
            return _created;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>(StringComparer.Ordinal);
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>(StringComparer.Ordinal);

        public bool isSupported { get { return true; } }
        public int renderQueue { get; set; } = 2000;

        /// <summary>The shader of this name (a holder; the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            lock (_shaders)
            {
                Shader s;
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

        public static void SetGlobalFloat(string name, float value)
        {
        }

        public static void SetGlobalColor(string name, Color value)
        {
        }
    }

    /// <summary>A material that keeps the properties set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.Ordinal);
        private readonly HashSet<string> _keywords = new HashSet<string>(StringComparer.Ordinal);

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source._properties)
            {
                _properties[p.Key] = p.Value;
            }
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public string[] shaderKeywords { get { return new List<string>(_keywords).ToArray(); } set { _keywords.Clear(); foreach (string k in value) { _keywords.Add(k); } } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return (Vector2)GetVector("_MainTex_ST_Offset"); } set { SetVector("_MainTex_ST_Offset", value); } }
        public Vector2 mainTextureScale { get { Vector4 v = GetVector("_MainTex_ST_Scale"); return v == Vector4.zero ? Vector2.one : (Vector2)v; } set { SetVector("_MainTex_ST_Scale", value); } }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return _properties.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string name) { return true; }
        public bool HasProperty(int nameID) { return true; }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0.0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.NameOf(nameID)); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.NameOf(nameID), value); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public Color GetColor(int nameID) { return GetColor(Shader.NameOf(nameID)); }
        public void SetVector(string name, Vector4 value) { _properties[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.NameOf(nameID), value); }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public Vector4 GetVector(int nameID) { return GetVector(Shader.NameOf(nameID)); }
        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.NameOf(nameID), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.NameOf(nameID)); }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> p in mat._properties)
            {
                _properties[p.Key] = p.Value;
            }
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material { get; set; }
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; }
        public string[] fontNames { get; set; }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font f = new Font(fontname);
            f.fontSize = size;
            return f;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            return s;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            System.Reflection.MethodInfo awake = Messages.Find(type, "Awake", 0);
            if (awake != null)
            {
                Messages.Invoke(so, awake, null);
            }
            System.Reflection.MethodInfo onEnable = Messages.Find(type, "OnEnable", 0);
            if (onEnable != null)
            {
                Messages.Invoke(so, onEnable, null);
            }
            return so;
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

        public WWW(string url, byte[] postData) : this(url)
        {
        }

        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url)
        {
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1.0f; } }
        public float uploadProgress { get { return 1.0f; } }
        public int bytesDownloaded { get { return _bytes == null ? 0 : _bytes.Length; } }
        public string error { get { return _error; } }
        public byte[] bytes { get { return _bytes ?? new byte[0]; } }
        public string text { get { return _bytes == null ? string.Empty : Encoding.UTF8.GetString(_bytes); } }
        public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
        public object assetBundle { get { return null; } }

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

        public Texture2D textureNonReadable { get { return texture; } }

        public override bool keepWaiting { get { return false; } }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && _bytes != null)
            {
                tex.LoadImage(_bytes);
            }
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? string.Empty);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s ?? string.Empty);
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

    public class WWWForm
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            _fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            _fields[fieldName] = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", _fields)); } }
    }
}
