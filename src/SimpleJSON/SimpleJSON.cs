/*
 * A JSON object node keeps named child nodes in a dictionary, reached by key or by position, and
 * writes them out as compact text, indented text, or a tagged binary stream, while JSON.Parse
 * hands text to JSONNode.Parse. Reading a missing key stores nothing itself; it returns a
 * JSONLazyCreator bound to this object and that key. Positional access, positional removal and
 * every output form follow the dictionary's enumeration order, so an index only stays meaningful
 * while no keys are added or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Linq;

namespace SimpleJSON
{
    public class JSONClass : JSONNode, IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public JSONClass()
        {
        }

        public override JSONNode this[string aKey]
		{
			get {
				// The setter below overwrites an existing key or adds a new one, so assigning
				// never throws on a duplicate key.
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set {
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}

		public override JSONNode this[int aIndex]
        {
            get
            {
                // Out-of-range reads return null instead of throwing; ElementAt walks the
                // enumeration, so each positional access costs time linear in Count.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                // Out-of-range writes are ignored; in range, the value is replaced under the key
                // found at that position, keeping its place.
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
			get { return m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            // A null or empty key is stored under a fresh GUID string, so Add("", a) followed by
            // Add("", b) keeps both as two separate entries.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
			// A missing key returns null and leaves the dictionary unchanged.
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
			try {
				// Removes the first entry whose value compares equal with ==; if none matches,
				// First throws and the catch turns that into a null result.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			} catch {
				return null;
			}
        }

        public override IEnumerable<JSONNode> Children
        {
            get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
        /// <summary>
        /// Enumerating the object itself yields KeyValuePair entries, while Children yields only
        /// the values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
			
        public override string ToString()
        {
            string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// tmp starts as "{" (length 1) and exceeds length 2 only after the first entry, so
				// ", " goes before every entry except the first: {"a":1, "b":2}.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape (N.Key) + "\":" + N.Value.ToString();
			}
            tmp += "}";
            return tmp;
        }
        public override string ToString(string aPrefix)
        {
            string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// Here tmp starts as "{ " (length 2), so the threshold is 3 for the same
				// first-entry rule.
				if (tmp.Length > 3) tmp += ", ";
                tmp += "\n" + aPrefix + "   ";
				tmp += "\"" + JSONNode.Escape (N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
			}
            tmp += "\n" + aPrefix + "}";
            return tmp;
        }

        public override string ToJSON(int prefix)
        {
            // Indent is (prefix + 1) * 2 spaces, e.g. prefix 0 gives 2 spaces for the entries; the
            // closing brace reuses this same indent.
            var header = new string(' ', (prefix + 1) * 2);
            string tmp = "{ ";
            foreach (KeyValuePair<string, JSONNode> item in m_Dict)
            {
                if (tmp.Length > 3) tmp += ", ";
                tmp += "\n" + header;
                tmp += string.Format("\"{0}\": {1}", JSONNode.Escape(item.Key), (item.Value.ToJSON(prefix + 1)));
            }
            tmp += "\n" + header + "}";

            return tmp;
        }

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Binary layout: one tag byte, the entry count as an int, then each key string
			// followed by that child's own serialized form.
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach(string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
    }

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
