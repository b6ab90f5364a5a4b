/*
 * Reads JSON text into a tree of nodes and escapes strings for writing it back out. Parse checks
 * for blank input, then hands the text to a private Parser that walks it once, left to right, with
 * a single position index. ParseValue looks at the next character and sends objects, arrays,
 * strings and bare words to their own readers, which call ParseValue again for nested values.
 * Every reader leaves the position just past what it consumed. All the readers share one
 * StringBuilder for string contents. The virtual members of JSONNode supply the answers of a node
 * with no children, and the subclasses override the ones they need.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every JSON node: objects (JSONClass), arrays (JSONArray), strings and numbers
    /// (JSONData), and the stand-in for a missing child (JSONLazyCreator). The defaults here are
    /// what a node without children answers.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            // The base indexers give null rather than a node, so indexing a leaf such as JSONData
            // yields null; only JSONLazyCreator answers with itself.
            get { return null; }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return null; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>
        /// The node's text: a string's characters or a number as written; "" for objects and
        /// arrays.
        /// </summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Value as an int: "2" and 2 give 2, anything else 0.
        /// </summary>
        public int AsInt
        {
            // Fails soft: "-3" gives -3, but "2.5", "abc" and the null Value of a JSON null all
            // fail TryParse, which leaves result at 0.
            get
            {
                int result;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign but no
                // decimal point or thousands separator, and the invariant culture keeps the result
                // the same on every device locale.
                int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        /// <summary>
        /// The base holds no children, so nothing is removed and the node is returned as it came
        /// in.
        /// </summary>
        public virtual JSONNode Remove(JSONNode aNode)
        {
            return aNode;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Indented text; aPrefix is the indent of the line the node starts on.
        /// </summary>
        public virtual string ToString(string aPrefix)
        {
            // Nodes that do not indent, such as leaves, fall back to their single-line form.
            return ToString();
        }

        public virtual string ToJSON(int prefix)
        {
            return ToString();
        }

        public abstract void Serialize(BinaryWriter aWriter);

        /// <summary>
        /// aText with quote, backslash and control characters escaped for a JSON string.
        /// </summary>
        public static string Escape(string aText)
        {
            if (aText == null)
            {
                return string.Empty;
            }

            // The extra 8 characters are only an initial capacity; the builder grows if more
            // escapes are needed.
            StringBuilder sb = new StringBuilder(aText.Length + 8);
            for (int i = 0; i < aText.Length; i++)
            {
                char c = aText[i];
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the tree of a JSON text. Null, empty or blank text gives an empty object, so a
        /// missing database child reads as one with no keys; malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            // The check covers whitespace-only text too, such as "  \n", and none of it reaches
            // the Parser.
            if (string.IsNullOrWhiteSpace(aJSON))
            {
                return new JSONClass();
            }

            Parser parser = new Parser(aJSON);
            JSONNode root = parser.ParseValue();
            // Trailing whitespace is allowed, but any other character after the root throws; for
            // "{} x", x is found at offset 3.
            parser.SkipSpace();
            if (!parser.AtEnd)
            {
                throw parser.Error("text after the end of the value");
            }
            return root;
        }

        /// <summary>
        /// A recursive-descent reader over the text.
        /// </summary>
        private class Parser
        {
            private readonly string _text;
            private int _pos;
            private readonly StringBuilder _sb = new StringBuilder();

            public Parser(string text)
            {
                _text = text;
            }

            public bool AtEnd
            {
                get { return _pos >= _text.Length; }
            }

            public FormatException Error(string what)
            {
                // The offset is _pos when Error is called. Callers that have already stepped past
                // a bad character step back first, so the offset points at it.
                return new FormatException("JSON parse error at " + _pos + ": " + what);
            }

            public void SkipSpace()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                {
                    _pos++;
                }
            }

            public JSONNode ParseValue()
            {
                SkipSpace();
                if (AtEnd)
                {
                    throw Error("a value was expected");
                }

                char c = _text[_pos];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return new JSONData(ParseString());
                    default:
                        return ParseLiteral();
                }
            }

            private JSONNode ParseObject()
            {
                JSONClass node = new JSONClass();
                // Steps over '{'; the check after it lets {} return at once, because the loop
                // below requires a key.
                _pos++;
                SkipSpace();
                if (!AtEnd && _text[_pos] == '}')
                {
                    _pos++;
                    return node;
                }

                while (true)
                {
                    SkipSpace();
                    // A trailing comma, as in {"a":1,}, fails here because '}' is found where a
                    // key's opening quote must be.
                    if (AtEnd || _text[_pos] != '"')
                    {
                        throw Error("a quoted key was expected");
                    }
                    string key = ParseString();
                    SkipSpace();
                    Expect(':');
                    // The value is stored through JSONClass's string indexer.
                    node[key] = ParseValue();
                    SkipSpace();
                    if (AtEnd)
                    {
                        throw Error("the object is not closed");
                    }
                    // The separator is consumed before it is checked; a wrong one is stepped back
                    // over so the error offset lands on it.
                    char c = _text[_pos++];
                    if (c == '}')
                    {
                        return node;
                    }
                    if (c != ',')
                    {
                        _pos--;
                        throw Error("',' or '}' was expected");
                    }
                }
            }

            private JSONNode ParseArray()
            {
                JSONArray node = new JSONArray();
                _pos++;
                SkipSpace();
                if (!AtEnd && _text[_pos] == ']')
                {
                    _pos++;
                    return node;
                }

                while (true)
                {
                    // Elements go in through Add with a null key. A trailing comma, as in [1,],
                    // makes ParseValue meet ']', and ParseLiteral then throws "a value was
                    // expected".
                    node.Add(null, ParseValue());
                    SkipSpace();
                    if (AtEnd)
                    {
                        throw Error("the array is not closed");
                    }
                    char c = _text[_pos++];
                    if (c == ']')
                    {
                        return node;
                    }
                    if (c != ',')
                    {
                        _pos--;
                        throw Error("',' or ']' was expected");
                    }
                }
            }

            /// <summary>
            /// Used only for the ':' between a key and its value; it consumes the character only
            /// when it matches.
            /// </summary>
            private void Expect(char c)
            {
                if (AtEnd || _text[_pos] != c)
                {
                    throw Error("'" + c + "' was expected");
                }
                _pos++;
            }

            // Reads from the opening quote to past the closing one.
            private string ParseString()
            {
                _pos++;
                // The builder is shared, so it is cleared on each call. ToString copies the text
                // out before a later ParseString can reuse it.
                _sb.Length = 0;
                while (true)
                {
                    if (AtEnd)
                    {
                        throw Error("the string is not closed");
                    }
                    char c = _text[_pos++];
                    if (c == '"')
                    {
                        return _sb.ToString();
                    }
                    if (c != '\\')
                    {
                        _sb.Append(c);
                        continue;
                    }

                    if (AtEnd)
                    {
                        throw Error("the escape is not finished");
                    }
                    char e = _text[_pos++];
                    switch (e)
                    {
                        case '"': _sb.Append('"'); break;
                        case '\\': _sb.Append('\\'); break;
                        case '/': _sb.Append('/'); break;
                        case 'b': _sb.Append('\b'); break;
                        case 'f': _sb.Append('\f'); break;
                        case 'n': _sb.Append('\n'); break;
                        case 'r': _sb.Append('\r'); break;
                        case 't': _sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (_pos + 4 > _text.Length
                                || !int.TryParse(_text.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw Error("\\u needs four hex digits");
                            }
                            _sb.Append((char)code);
                            _pos += 4;
                            break;
                        default:
                            // The position is stepped back onto the unknown escape letter so the
                            // error offset points at it.
                            _pos--;
                            throw Error("unknown escape \\" + e);
                    }
                }
            }

            // A number, true, false or null: kept as written and written back without quotes.
            private JSONNode ParseLiteral()
            {
                int start = _pos;
                while (_pos < _text.Length)
                {
                    char c = _text[_pos];
                    // '{', '[' and '"' do not end a word, so text such as 1"x" is read as one word
                    // and then rejected as a number.
                    if (char.IsWhiteSpace(c) || c == ',' || c == '}' || c == ']' || c == ':')
                    {
                        break;
                    }
                    _pos++;
                }

                string word = _text.Substring(start, _pos - start);
                if (word == "true" || word == "false")
                {
                    return new JSONData(word, true);
                }
                if (word == "null")
                {
                    // A JSON null becomes a bare node whose Value is null; JSONData's ToString
                    // writes it back as null.
                    return new JSONData(null, true);
                }
                double number;
                // The number is only checked here, not converted. "-1.5e3" passes and is kept as
                // that exact text, so AsInt on it later gives 0.
                if (word.Length > 0 && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return new JSONData(word, true);
                }
                // An empty or unknown word resets the position to where the word began, so the
                // error offset points at its start.
                _pos = start;
                throw Error("a value was expected");
            }
        }
    }
}
