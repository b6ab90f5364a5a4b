// Stand-in for the Unity engine: Resources.Load/LoadAll from RootDir/Resources files and from the prefab views.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Load(path): a file under RootDir/Resources named path plus an extension (text .txt/.csv/.json/... → TextAsset,
    /// sound .wav/.ogg/.mp3 → AudioClip, .mixer → AudioMixer, image .png/.jpg → Texture2D, all named like the file),
    /// else the prefab whose view has that path. The same path gives the same object until Engine.Start.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _files = new Dictionary<string, Object>(StringComparer.Ordinal);
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>(StringComparer.Ordinal);

        private static readonly HashSet<string> TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml", ".yml", ".md", ".fnt", ".tsv" };
        private static readonly HashSet<string> AudioExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };
        private static readonly HashSet<string> ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };

        internal static void Reset()
        {
            _files.Clear();
            _prefabs.Clear();
        }

        private static string ResourcesDir
        {
            get { return Path.Combine(Engine.RootDir, "Resources"); }
        }

        private static bool IsAssetFile(string file)
        {
            string ext = Path.GetExtension(file);
            return TextExtensions.Contains(ext) || AudioExtensions.Contains(ext) || ImageExtensions.Contains(ext)
                || ext.Equals(".mixer", StringComparison.OrdinalIgnoreCase) || ext.Equals(".mat", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".ttf", StringComparison.OrdinalIgnoreCase) || ext.Equals(".otf", StringComparison.OrdinalIgnoreCase)
                || ext.Equals(".anim", StringComparison.OrdinalIgnoreCase) || ext.Equals(".shader", StringComparison.OrdinalIgnoreCase);
        }

        private static Object FromFile(string file)
        {
            string full = Path.GetFullPath(file);
            Object asset;
            if (_files.TryGetValue(full, out asset))
            {
                return asset;
            }
            string ext = Path.GetExtension(full);
            string name = Path.GetFileNameWithoutExtension(full);
            if (TextExtensions.Contains(ext))
            {
                asset = new TextAsset(File.ReadAllBytes(full));
            }
            else if (AudioExtensions.Contains(ext))
            {
                asset = AudioClip.FromFile(full);
            }
            else if (ImageExtensions.Contains(ext))
            {
                asset = Texture2D.FromBytes(name, File.ReadAllBytes(full));
            }
            else if (ext.Equals(".mixer", StringComparison.OrdinalIgnoreCase))
            {
                // The mixer file's contents are not read, so this gives an empty AudioMixer. Unity
                // loads the mixer as it was saved.
                asset = new AudioMixer();
            }
            else if (ext.Equals(".mat", StringComparison.OrdinalIgnoreCase))
            {
                // The .mat file is never read, so every material comes out as a new
                // Standard-shader material. Unity loads the saved material.
                asset = new Material(Shader.Find("Standard"));
            }
            else if (ext.Equals(".ttf", StringComparison.OrdinalIgnoreCase) || ext.Equals(".otf", StringComparison.OrdinalIgnoreCase))
            {
                // Font and animation files are not parsed and give empty objects. A .shader file
                // is resolved only through Shader.Find with the file's name, not through its
                // contents.
                asset = new Font();
            }
            else if (ext.Equals(".anim", StringComparison.OrdinalIgnoreCase))
            {
                asset = new AnimationClip();
            }
            else if (ext.Equals(".shader", StringComparison.OrdinalIgnoreCase))
            {
                asset = Shader.Find(name);
            }
            else
            {
                return null;
            }
            asset.name = name;
            _files[full] = asset;
            return asset;
        }

        /// <summary>The asset files at this path (name without extension), the exact-case match first.</summary>
        private static List<string> FilesAt(string path)
        {
            List<string> result = new List<string>();
            string p = Engine.NormalizePath(path);
            string dir = Path.GetDirectoryName(Path.Combine(ResourcesDir, p));
            string baseName = Path.GetFileName(p);
            if (string.IsNullOrEmpty(baseName) || dir == null || !Directory.Exists(dir))
            {
                return result;
            }
            List<string> candidates = new List<string>(Directory.GetFiles(dir));
            candidates.Sort(StringComparer.Ordinal);
            foreach (string f in candidates)
            {
                if (IsAssetFile(f) && Path.GetFileNameWithoutExtension(f) == baseName)
                {
                    result.Add(f);
                }
            }
            if (result.Count == 0)
            {
                foreach (string f in candidates)
                {
                    if (IsAssetFile(f) && string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Add(f);
                    }
                }
            }
            return result;
        }

        private static GameObject Prefab(string path)
        {
            string p = Engine.NormalizePath(path);
            GameObject go;
            if (_prefabs.TryGetValue(p, out go) && !Object.IsDead(go))
            {
                return go;
            }
            go = Engine.BuildPrefab(p);
            if (!Object.IsDead(go))
            {
                _prefabs[p] = go;
            }
            return go;
        }

        private static Object Fit(Object asset, Type type)
        {
            if (Object.IsDead(asset))
            {
                return null;
            }
            if (type == null || type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (!ReferenceEquals(go, null) && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in FilesAt(path))
            {
                Object asset = Fit(FromFile(file), systemTypeInstance);
                if (!ReferenceEquals(asset, null))
                {
                    return asset;
                }
            }
            return Fit(Prefab(path), systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        /// <summary>Every asset in the folder and its subfolders (files in path order, then prefab views), of the type.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            string p = Engine.NormalizePath(path);
            string dir = p.Length == 0 ? ResourcesDir : Path.Combine(ResourcesDir, p);
            bool folder = Directory.Exists(dir);
            if (folder)
            {
                List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                {
                    if (!IsAssetFile(f))
                    {
                        continue;
                    }
                    Object asset = Fit(FromFile(f), systemTypeInstance);
                    if (!ReferenceEquals(asset, null))
                    {
                        result.Add(asset);
                    }
                }
            }
            List<string> prefabs = new List<string>();
            foreach (string prefabPath in Engine.PrefabPaths)
            {
                if (p.Length == 0 || prefabPath.StartsWith(p + "/", StringComparison.Ordinal))
                {
                    prefabs.Add(prefabPath);
                }
            }
            prefabs.Sort(StringComparer.Ordinal);
            if (!folder && prefabs.Count == 0)
            {
                Object single = Load(p, systemTypeInstance);
                if (!ReferenceEquals(single, null))
                {
                    result.Add(single);
                }
                return result.ToArray();
            }
            foreach (string prefabPath in prefabs)
            {
                Object asset = Fit(Prefab(prefabPath), systemTypeInstance);
                if (!ReferenceEquals(asset, null))
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }
    }
}
