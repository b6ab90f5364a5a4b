using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// What an object gives for a missing key, or an array for a missing index: it reads as
    /// empty (Value "", AsInt 0), and so do its own children. The game never writes through it,
    /// so it keeps no link to the parent.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        public JSONLazyCreator(JSONNode aNode)
        {
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
        }

        public override JSONNode this[int aIndex]
        {
            get { return this; }
        }

        public override JSONNode this[string aKey]
        {
            get { return this; }
        }

        public override void Serialize(BinaryWriter aWriter)
        {
        }
    }
}
