/*
 * A SimpleJSON array node backed by a list of child nodes. It offers index and key access,
 * removal, enumeration, three text forms and a binary form. String keys are ignored throughout, so
 * keyed writes and Add simply append. Any read that misses returns a JSONLazyCreator tied to this
 * array rather than null.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public JSONArray() { }

        //-----------------------------------------------------------
        public override JSONNode this[int aIndex]
        {
            get
            {
                // Reads outside the list do not grow it. They return a lazy placeholder bound to
                // this array.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // An out-of-range write appends instead of filling up to aIndex. On an empty
                // array, arr[5] = x stores x at index 0, and negative indexes append too.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        //-----------------------------------------------------------
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { m_List.Add(value); }
        }

        //-----------------------------------------------------------
        public override int Count
        {
            get { return m_List.Count; }
        }

        //-----------------------------------------------------------
        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        //-----------------------------------------------------------
        public override JSONNode Remove(int aIndex)
        {
            // Out-of-range removal returns null and leaves the list unchanged.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        //-----------------------------------------------------------
        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns aNode whether or not it was in the list.
            m_List.Remove(aNode);
            return aNode;
        }

        //-----------------------------------------------------------
        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        //-----------------------------------------------------------
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }
        
        //-----------------------------------------------------------
        public override string ToString()
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                // "[ " is two characters long, so a separator goes before every item after the
                // first.
                if (result.Length > 2)
                    result += ", ";
                result += N.ToString();
            }
            result += " ]";
            return result;
        }

        //-----------------------------------------------------------
        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The result is longer than three characters only once an item has been written,
                // since each item adds a newline and an indent first.
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + "   ";
                result += N.ToString(aPrefix + "   ");
            }
            result += "\n" + aPrefix + "]";
            return result;
        }

        //-----------------------------------------------------------
        public override string ToJSON(int prefix )
        {
            // Items and the closing bracket are indented by two spaces per level: prefix 0 gives
            // two spaces and prefix 1 gives four. Children are written one level deeper.
            string s = new string(' ', (prefix + 1) * 2);
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + s;
                result += N.ToJSON(prefix + 1);
            }
            result += "\n" + s + "]";
            return result;
        }

        //-----------------------------------------------------------
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Binary layout: a one-byte Array tag, the item count as a 4-byte int, then each child
            // serialized in list order.
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for(int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
}
