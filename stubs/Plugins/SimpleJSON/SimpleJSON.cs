// Stands in for SimpleJSON (the older API with JSONClass/JSONData): a small JSON tree and writer
// with only the members the game calls; text is read with System.Text.Json. The save file
// (SaveData, MinigameStats, MissionManager statuses) is written and read through it.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Entry point: Parse returns null when the text is not one complete JSON value.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            try {
                using (JsonDocument document = JsonDocument.Parse(json)) {
                    return Read(document.RootElement);
                }
            }
            catch (JsonException) {
                return null;
            }
        }

        private static JSONNode Read(JsonElement element)
        {
            switch (element.ValueKind) {
                case JsonValueKind.Object:
                    JSONClass result = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject()) {
                        result.Add(property.Name, Read(property.Value));
                    }
                    return result;
                case JsonValueKind.Array:
                    JSONArray items = new JSONArray();
                    foreach (JsonElement item in element.EnumerateArray()) {
                        items.Add(Read(item));
                    }
                    return items;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Null:
                    return JSONNull.Missing;
                default: // a number, true or false, kept as its text
                    return new JSONData(element.GetRawText(), true);
            }
        }
    }

    /// <summary>
    /// A value in the tree. A lookup that finds nothing gives a node that compares equal to null
    /// and reads as 0, an empty array, an empty object or a null string.
    /// </summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] {
            get { return JSONNull.Missing; }
        }

        /// <summary>
        /// The text of a string or number value; null for anything else.
        /// </summary>
        internal virtual string Value {
            get { return null; }
        }

        /// <summary>
        /// A whole number (or its text); 0 otherwise.
        /// </summary>
        public int AsInt {
            get {
                int result;
                int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                return result;
            }
        }

        /// <summary>
        /// true/false (any case); false otherwise.
        /// </summary>
        public bool AsBool {
            get {
                bool result;
                return bool.TryParse(Value, out result) && result;
            }
        }

        public virtual JSONArray AsArray {
            get { return null; }
        }

        public virtual JSONClass AsObject {
            get { return null; }
        }

        internal abstract void Write(StringBuilder builder);

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            Write(builder);
            return builder.ToString();
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static implicit operator JSONNode(string value)
        {
            return value == null ? (JSONNode) JSONNull.Missing : new JSONData(value);
        }

        public static bool operator ==(JSONNode node, object other)
        {
            if (other == null) {
                return ReferenceEquals(node, null) || node is JSONNull;
            }
            return ReferenceEquals(node, other);
        }

        public static bool operator !=(JSONNode node, object other)
        {
            return !(node == other);
        }

        public override bool Equals(object other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text) {
                if (c == '"' || c == '\\') {
                    builder.Append('\\').Append(c);
                }
                else if (c < 0x20) {
                    builder.Append("\\u").Append(((int) c).ToString("x4", CultureInfo.InvariantCulture));
                }
                else {
                    builder.Append(c);
                }
            }
            builder.Append('"');
        }
    }

    /// <summary>
    /// An object: keys in the order they were added. Adding an existing key replaces its value.
    /// </summary>
    public class JSONClass : JSONNode, IEnumerable
    {
        private readonly Dictionary<string, JSONNode> m_items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key] {
            get {
                JSONNode item;
                return m_items.TryGetValue(key, out item) ? item : JSONNull.Missing;
            }
        }

        public override JSONClass AsObject {
            get { return this; }
        }

        public void Add(string key, JSONNode item)
        {
            m_items[key] = ReferenceEquals(item, null) ? JSONNull.Missing : item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('{');
            string separator = "";
            foreach (KeyValuePair<string, JSONNode> pair in m_items) {
                builder.Append(separator);
                WriteString(builder, pair.Key);
                builder.Append(':');
                pair.Value.Write(builder);
                separator = ",";
            }
            builder.Append('}');
        }
    }

    /// <summary>
    /// An array. Reading past either end gives the missing (null-equal) node.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_items = new List<JSONNode>();

        public JSONNode this[int index] {
            get { return index < 0 || index >= m_items.Count ? JSONNull.Missing : m_items[index]; }
        }

        public int Count {
            get { return m_items.Count; }
        }

        public override JSONArray AsArray {
            get { return this; }
        }

        public void Add(JSONNode item)
        {
            m_items.Add(ReferenceEquals(item, null) ? JSONNull.Missing : item);
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('[');
            for (int i = 0; i < m_items.Count; i++) {
                if (i > 0) {
                    builder.Append(',');
                }
                m_items[i].Write(builder);
            }
            builder.Append(']');
        }
    }

    /// <summary>
    /// A string, number or boolean value. Numbers and booleans are written bare, strings quoted.
    /// </summary>
    public class JSONData : JSONNode
    {
        private readonly string m_value;
        private readonly bool m_bare;

        public JSONData(string value)
        {
            m_value = value ?? "";
        }

        public JSONData(int value)
        {
            m_value = value.ToString(CultureInfo.InvariantCulture);
            m_bare = true;
        }

        public JSONData(bool value)
        {
            m_value = value ? "true" : "false";
            m_bare = true;
        }

        /// <summary>
        /// For the parser: a number or true/false literal, kept as its text.
        /// </summary>
        internal JSONData(string literal, bool bare)
        {
            m_value = literal;
            m_bare = bare;
        }

        internal override string Value {
            get { return m_value; }
        }

        internal override void Write(StringBuilder builder)
        {
            if (m_bare) {
                builder.Append(m_value);
            }
            else {
                WriteString(builder, m_value);
            }
        }
    }

    /// <summary>
    /// A missing key or index, or a JSON null: equal to null, written as null.
    /// </summary>
    internal sealed class JSONNull : JSONNode
    {
        internal static readonly JSONNull Missing = new JSONNull();

        private JSONNull()
        {
        }

        public override JSONArray AsArray {
            get { return new JSONArray(); }
        }

        public override JSONClass AsObject {
            get { return new JSONClass(); }
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append("null");
        }
    }
}
