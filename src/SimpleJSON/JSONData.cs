using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// A leaf: a string, or a number, true, false or null as written in the text. Strings are
    /// written back in quotes, the others bare; JSON null has a null Value.
    /// </summary>
    public class JSONData : JSONNode
    {
        private readonly string _data;
        private readonly bool _isBare;

        public JSONData(string aData)
        {
            _data = aData;
        }

        public JSONData(string aData, bool isBare)
        {
            _data = aData;
            _isBare = isBare;
        }

        public override string Value
        {
            get { return _data; }
        }

        public override string ToString()
        {
            if (_isBare)
            {
                return _data ?? "null";
            }
            return "\"" + Escape(_data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(_data ?? string.Empty);
        }
    }
}
