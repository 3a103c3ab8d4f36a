/*
 * Holds one JSON scalar as text and decides how to emit it. ToString quotes the text only when it
 * parses as none of int, float or bool. Serialize picks the first binary tag whose setter
 * reproduces the stored text exactly. The numeric and bool constructors go through the inherited
 * As* setters, so their stored text is whatever those setters produce. JSON.Parse just forwards to
 * JSONNode.Parse.
 */
using System.IO;

namespace SimpleJSON{
    public class JSONData : JSONNode
    {
        public JSONData(string aData)
        {
            m_Data = aData;
        }
        public JSONData(float aData)
        {
            AsFloat = aData;
        }
        public JSONData(double aData)
        {
            AsDouble = aData;
        }
        public JSONData(bool aData)
        {
            AsBool = aData;
        }
        public JSONData(int aData)
        {
            AsInt = aData;
        }

        private string m_Data;

        public override string Value { get { return m_Data; } set { m_Data = value; } }

        public override string ToString()
        {
            // Counts failed parses, and only when all three fail (check == 3) is the value quoted.
            // For example "12" passes int and float so it stays bare, "true" passes bool.Parse,
            // and "abc" fails all three and becomes "\"abc\"".
            int check = 0;
            try
            {
                int.Parse(m_Data);
            }
            catch {
                check++;
            }
            try
            {
                float.Parse(m_Data);
            }
            catch
            {
                check++;
            }
            try
            {
                bool.Parse(m_Data);
            }
            catch
            {
                check++;
            }

            if (check == 3)
            {
                return "\"" + Escape(m_Data) + "\"";
            }
            else
            {
                return Escape(m_Data);
            }

        }
        /// <summary>
        /// Unlike ToString(), the prefixed form quotes every value, numbers and booleans included.
        /// </summary>
        public override string ToString(string aPrefix)
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            // Each step sets a scratch node through one As* setter and compares its text with
            // m_Data. Only an exact match picks that tag, so text that no setter reproduces falls
            // through to the plain string tag at the end.
            JSONData tmp = new JSONData(string.Empty);

            tmp.AsInt = AsInt;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.IntValue);
                aWriter.Write(AsInt);
                return;
            }

            tmp.AsFloat = AsFloat;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.FloatValue);
                aWriter.Write(AsFloat);
                return;
            }

            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
                return;
            }

            tmp.AsBool = AsBool;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.BoolValue);
                aWriter.Write(AsBool);
                return;
            }

            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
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
