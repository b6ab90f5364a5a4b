using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// What an object gives for a missing key, or an array for a missing index: it reads as
    /// empty (Value "", AsInt 0), and the first write through it adds the written node to its
    /// parent, under its key for an object and at the end for an array.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode _node;
        private string _key;

        public JSONLazyCreator(JSONNode aNode)
        {
            _node = aNode;
            _key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            _node = aNode;
            _key = aKey;
        }

        // Hands the new node to the parent once; later writes go nowhere.
        private void Set(JSONNode aValue)
        {
            if (_node != null)
            {
                _node.Add(_key, aValue);
                _node = null;
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                JSONArray array = new JSONArray();
                array.Add(null, value);
                Set(array);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                JSONClass obj = new JSONClass();
                obj.Add(aKey, value);
                Set(obj);
            }
        }

        // A child made through an index (no key) makes this an array, through a key an object.
        public override void Add(string aKey, JSONNode aItem)
        {
            JSONNode made = aKey == null ? (JSONNode)new JSONArray() : new JSONClass();
            made.Add(aKey, aItem);
            Set(made);
        }

        public override string Value
        {
            get { return string.Empty; }
            set { Set(new JSONData(value)); }
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override string ToJSON(int prefix)
        {
            return "null";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
        }
    }
}
