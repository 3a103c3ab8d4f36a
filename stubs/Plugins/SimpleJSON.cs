// Stand-in for the SimpleJSON plug-in: JSONNode (the members JSONData overrides and YQMessageReceiver calls),
// an object node for Parse, and JSONBinaryTag. JSONData and JSON.Parse stay in src/SimpleJSON/JsonData.cs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7,
    }

    public class JSONNode
    {
        public virtual string Value { get { return ""; } set { } }

        /// A child by key; null on a node that is not an object.
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string ToString(string aPrefix) { return ""; }

        public override string ToString() { return ToString(""); }

        public virtual void Serialize(BinaryWriter aWriter) { }

        public int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b)) return b;
                // Text that is neither a bool nor a nonzero integer gives false here, so "0" or
                // "yes" is false, while the plug-in's AsBool is true for any non-empty value.
                return AsInt != 0;
            }
            set { Value = value ? "true" : "false"; }
        }

        public static implicit operator string(JSONNode d)
        {
            return (object)d == null ? null : d.Value;
        }

        /// JSON string escaping (without the surrounding quotes).
        public static string Escape(string aText)
        {
            if (aText == null) return "";
            var sb = new StringBuilder(aText.Length);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// Objects become JSONClass nodes, strings, numbers and bools JSONData nodes, null a null node;
        /// an array is kept as a JSONData holding its JSON text. Invalid JSON throws.
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return FromElement(doc.RootElement);
            }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var node = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) node[p.Name] = FromElement(p.Value);
                    return node;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText());
                case JsonValueKind.True: return new JSONData(true);
                case JsonValueKind.False: return new JSONData(false);
                case JsonValueKind.Array: return new JSONData(e.GetRawText());
                default: return null;
            }
        }
    }

    /// The object node that Parse returns: its children by key.
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            // A missing key gives null here, while the plug-in's object returns a lazy placeholder
            // node that compares equal to null but answers AsInt and the other conversions with
            // defaults, so calling them on a missing key throws NullReferenceException only in
            // this stub.
            get { JSONNode n; return aKey != null && m_Dict.TryGetValue(aKey, out n) ? n : null; }
            set { m_Dict[aKey] = value; }
        }

        public override string ToString(string aPrefix)
        {
            // Writes compact JSON and never indents with aPrefix, unlike the plug-in's object,
            // which puts each member on its own indented line.
            var sb = new StringBuilder("{");
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                if (sb.Length > 1) sb.Append(',');
                sb.Append('"').Append(Escape(kv.Key)).Append("\":");
                sb.Append(kv.Value == null ? "null" : kv.Value.ToString(aPrefix));
            }
            return sb.Append('}').ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Dict.Count);
            foreach (KeyValuePair<string, JSONNode> kv in m_Dict)
            {
                aWriter.Write(kv.Key);
                if (kv.Value == null) new JSONData("null").Serialize(aWriter);
                else kv.Value.Serialize(aWriter);
            }
        }
    }
}
