// Stand-in for the Firebase Realtime Database SDK (namespace Firebase.Database): reads the JSON file of setting GAME_DATABASE (default RootDir/stubs/database.json), keeps writes in memory and tells ChildChanged listeners on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIns;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static readonly FirebaseDatabase _defaultInstance = new FirebaseDatabase();

        private readonly object _lock = new object();
        private readonly Dictionary<string, EventHandler<ChildChangedEventArgs>> _childChanged = new Dictionary<string, EventHandler<ChildChangedEventArgs>>();
        private JToken _root;
        private string _loadedPath;
        private DateTime _loadedStamp;

        private FirebaseDatabase()
        {
            ServiceFrames.NewWorld += DropListeners;
        }

        public static FirebaseDatabase DefaultInstance
        {
            get { return _defaultInstance; }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, string.Empty); }
        }

        /// <summary>
        /// The file the database reads: setting GAME_DATABASE (relative to the current folder), else
        /// stubs/database.json under the engine's root folder.
        /// </summary>
        public static string FilePath
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_DATABASE");
                if (!string.IsNullOrEmpty(setting))
                {
                    return Path.GetFullPath(setting);
                }

                return Path.Combine(Engine.RootDir, "stubs", "database.json");
            }
        }

        internal static string Combine(string basePath, string path)
        {
            List<string> parts = new List<string>(Split(basePath));
            parts.AddRange(Split(path));
            return string.Join("/", parts);
        }

        internal static string[] Split(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return new string[0];
            }

            return path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A copy of the node at path, or null when nothing is stored there. Throws when the file
        /// cannot be read and nothing was written yet.
        /// </summary>
        internal JToken Read(string path)
        {
            lock (_lock)
            {
                Load(false);
                JToken node = Find(_root, Split(path));
                return (node == null) ? null : node.DeepClone();
            }
        }

        /// <summary>
        /// Writes every value under basePath (a null value removes the node), prints each write and
        /// sends ChildChanged on the next frame to the listeners above the written nodes.
        /// </summary>
        internal void Write(string basePath, IDictionary<string, object> values)
        {
            List<string> written = new List<string>();

            lock (_lock)
            {
                Load(true);

                foreach (KeyValuePair<string, object> pair in values)
                {
                    string path = Combine(basePath, pair.Key);
                    JToken value = (pair.Value == null) ? null : JToken.FromObject(pair.Value);

                    if (value == null || value.Type == JTokenType.Null)
                    {
                        Remove(path);
                        Engine.Print(string.Format("[database] update {0} = null", path));
                    }
                    else
                    {
                        Put(path, value);
                        Engine.Print(string.Format("[database] update {0} = {1}", path, value.ToString(Formatting.None)));
                    }

                    written.Add(path);
                }
            }

            Notify(written);
        }

        internal void AddChildChanged(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            ServiceFrames.Touch();
            lock (_lock)
            {
                EventHandler<ChildChangedEventArgs> handlers;
                _childChanged.TryGetValue(path, out handlers);
                _childChanged[path] = handlers + handler;
            }
        }

        internal void RemoveChildChanged(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            lock (_lock)
            {
                EventHandler<ChildChangedEventArgs> handlers;
                if (_childChanged.TryGetValue(path, out handlers))
                {
                    handlers -= handler;
                    if (handlers == null)
                    {
                        _childChanged.Remove(path);
                    }
                    else
                    {
                        _childChanged[path] = handlers;
                    }
                }
            }
        }

        /// <summary>
        /// A new run of the app has no listeners; the stored data stays, as on the server.
        /// </summary>
        private void DropListeners()
        {
            lock (_lock)
            {
                _childChanged.Clear();
            }
        }

        private void Notify(List<string> written)
        {
            List<KeyValuePair<string, string>> changes = new List<KeyValuePair<string, string>>();

            lock (_lock)
            {
                foreach (string listenPath in _childChanged.Keys)
                {
                    string[] listenParts = Split(listenPath);

                    foreach (string path in written)
                    {
                        string[] parts = Split(path);
                        // A write at or above the listened path raises nothing here, while the
                        // real SDK reports each child of the listened node that such a write
                        // changes.
                        if (parts.Length <= listenParts.Length || !StartsWith(parts, listenParts))
                        {
                            continue;
                        }

                        // Here any write under a direct child raises ChildChanged, even one that
                        // adds or removes that child; the real SDK raises ChildAdded or
                        // ChildRemoved for those, and ChildChanged only when an existing child's
                        // data changes.
                        KeyValuePair<string, string> change = new KeyValuePair<string, string>(listenPath, parts[listenParts.Length]);
                        if (!changes.Contains(change))
                        {
                            changes.Add(change);
                        }
                    }
                }
            }

            foreach (KeyValuePair<string, string> change in changes)
            {
                KeyValuePair<string, string> current = change;
                ServiceFrames.Later(1, () => RaiseChildChanged(current.Key));
            }
        }

        private void RaiseChildChanged(string listenPath)
        {
            EventHandler<ChildChangedEventArgs> handlers;
            lock (_lock)
            {
                if (!_childChanged.TryGetValue(listenPath, out handlers))
                {
                    return;
                }
            }

            // The arguments carry nothing here; the real ChildChangedEventArgs holds the changed
            // child's Snapshot and any DatabaseError.
            handlers(new DatabaseReference(this, listenPath), new ChildChangedEventArgs());
        }

        private static bool StartsWith(string[] parts, string[] prefix)
        {
            for (int i = 0; i < prefix.Length; ++i)
            {
                if (parts[i] != prefix[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// (Re)reads the file when the setting points elsewhere or the file changed; in-memory
        /// writes last until then. Without a readable file a read fails, a write starts empty.
        /// </summary>
        private void Load(bool forWrite)
        {
            string path = FilePath;

            if (!File.Exists(path))
            {
                if (_root != null && _loadedPath == path)
                {
                    return;
                }

                if (!forWrite)
                {
                    throw new FileNotFoundException("The online database file cannot be read.", path);
                }

                _root = new JObject();
                _loadedPath = path;
                _loadedStamp = DateTime.MinValue;
                return;
            }

            DateTime stamp = File.GetLastWriteTimeUtc(path);
            if (_root != null && _loadedPath == path && _loadedStamp == stamp)
            {
                return;
            }

            using (StreamReader file = File.OpenText(path))
            using (JsonTextReader reader = new JsonTextReader(file))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                _root = JToken.ReadFrom(reader);
            }

            _loadedPath = path;
            _loadedStamp = stamp;
        }

        internal static JToken Find(JToken node, string[] parts)
        {
            foreach (string part in parts)
            {
                if (node == null)
                {
                    return null;
                }

                if (node.Type == JTokenType.Object)
                {
                    node = ((JObject)node)[part];
                }
                else if (node.Type == JTokenType.Array)
                {
                    int index;
                    JArray array = (JArray)node;
                    node = (int.TryParse(part, out index) && index >= 0 && index < array.Count) ? array[index] : null;
                }
                else
                {
                    return null;
                }
            }

            if (node == null || node.Type == JTokenType.Null)
            {
                return null;
            }

            return node;
        }

        private void Put(string path, JToken value)
        {
            string[] parts = Split(path);
            if (parts.Length == 0)
            {
                _root = value;
                return;
            }

            if (_root == null || _root.Type != JTokenType.Object)
            {
                _root = new JObject();
            }

            JObject node = (JObject)_root;
            for (int i = 0; i < parts.Length - 1; ++i)
            {
                JObject next = node[parts[i]] as JObject;
                if (next == null)
                {
                    next = new JObject();
                    node[parts[i]] = next;
                }

                node = next;
            }

            node[parts[parts.Length - 1]] = value;
        }

        /// <summary>
        /// Removes the node and the parents it leaves empty, as the database holds no empty nodes.
        /// </summary>
        private void Remove(string path)
        {
            string[] parts = Split(path);
            if (parts.Length == 0)
            {
                _root = new JObject();
                return;
            }

            for (int length = parts.Length; length > 0; --length)
            {
                string[] parentParts = new string[length - 1];
                Array.Copy(parts, parentParts, length - 1);
                JObject parent = ((parentParts.Length == 0) ? _root : Find(_root, parentParts)) as JObject;
                if (parent == null)
                {
                    return;
                }

                parent.Remove(parts[length - 1]);
                if (parent.Count > 0)
                {
                    return;
                }
            }
        }
    }

    public sealed class DatabaseReference
    {
        private readonly FirebaseDatabase _database;
        private readonly string _path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            _database = database;
            _path = path;
        }

        public event EventHandler<ChildChangedEventArgs> ChildChanged
        {
            add { _database.AddChildChanged(_path, value); }
            remove { _database.RemoveChildChanged(_path, value); }
        }

        public DatabaseReference Child(string pathString)
        {
            // The path is not checked here; the real Child throws on a path holding '.', '#', '$',
            // '[' or ']'.
            return new DatabaseReference(_database, FirebaseDatabase.Combine(_path, pathString));
        }

        /// <summary>
        /// Reads at once, so the game's continuation runs on the next frame in every run; faults when the
        /// database file cannot be read.
        /// </summary>
        public Task<DataSnapshot> GetValueAsync()
        {
            try
            {
                return Task.FromResult(new DataSnapshot(_database.Read(_path)));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            _database.Write(_path, new Dictionary<string, object>(update));
            // The task finishes at once here; the real task completes only when the server has
            // confirmed the update.
            return Task.CompletedTask;
        }
    }

    public sealed class DataSnapshot
    {
        private readonly JToken _node;

        internal DataSnapshot(JToken node)
        {
            _node = node;
        }

        /// <summary>
        /// A number comes as long or double, text as string, a node with children as a
        /// Dictionary&lt;string, object&gt; (List&lt;object&gt; for an array); null when nothing is there.
        /// </summary>
        public object Value
        {
            get { return ToValue(_node); }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = FirebaseDatabase.Split(path);
            return new DataSnapshot(FirebaseDatabase.Find(_node, parts));
        }

        public string GetRawJsonValue()
        {
            return (_node == null) ? null : _node.ToString(Formatting.None);
        }

        private static object ToValue(JToken node)
        {
            if (node == null)
            {
                return null;
            }

            switch (node.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> children = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)node).Properties())
                    {
                        children[property.Name] = ToValue(property.Value);
                    }

                    return children;
                case JTokenType.Array:
                    List<object> items = new List<object>();
                    foreach (JToken item in (JArray)node)
                    {
                        items.Add(ToValue(item));
                    }

                    return items;
                case JTokenType.Integer:
                    return node.Value<long>();
                case JTokenType.Float:
                    return node.Value<double>();
                case JTokenType.Boolean:
                    return node.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return node.ToString();
            }
        }
    }

    public sealed class ChildChangedEventArgs : EventArgs
    {
        internal ChildChangedEventArgs()
        {
        }
    }
}
