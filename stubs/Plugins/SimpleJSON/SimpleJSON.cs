// Stands in for SimpleJSON (the older API with JSONClass/JSONData): a small JSON tree, parser and
// writer with only the members the game calls. The save file (SaveData, MinigameStats,
// MissionManager statuses) is written and read through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Entry point: Parse returns null when the text is not one complete JSON value.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            if (json == null) {
                return null;
            }
            JSONReader reader = new JSONReader(json);
            JSONNode node;
            if (!reader.TryReadDocument(out node)) {
                return null;
            }
            return node;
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

        public virtual JSONNode this[int index] {
            get { return JSONNull.Missing; }
        }

        public virtual int Count {
            get { return 0; }
        }

        /// <summary>
        /// The text of a string or number value; null for anything else.
        /// </summary>
        internal virtual string Value {
            get { return null; }
        }

        /// <summary>
        /// Whole numbers and numeric strings ("5", "5.7" gives 5); 0 when the value is not a number.
        /// </summary>
        public int AsInt {
            get {
                string text = Value;
                if (text == null) {
                    return 0;
                }
                int result;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
                    return result;
                }
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                    && number >= int.MinValue && number <= int.MaxValue) {
                    return (int) number;
                }
                return 0;
            }
        }

        /// <summary>
        /// true/false (any case), or a number other than 0; false otherwise.
        /// </summary>
        public bool AsBool {
            get {
                string text = Value;
                bool result;
                if (text != null && bool.TryParse(text, out result)) {
                    return result;
                }
                return AsInt != 0;
            }
        }

        public virtual JSONArray AsArray {
            get { return null; }
        }

        public virtual JSONClass AsObject {
            get { return null; }
        }

        internal virtual bool IsNull {
            get { return false; }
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
            bool nodeIsNull = ReferenceEquals(node, null) || node.IsNull;
            if (other == null) {
                return nodeIsNull;
            }
            JSONNode otherNode = other as JSONNode;
            if (!ReferenceEquals(otherNode, null) && otherNode.IsNull) {
                return nodeIsNull;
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
                switch (c) {
                    case '"': builder.Append("\\\""); break;
                    case '\\': builder.Append("\\\\"); break;
                    case '\n': builder.Append("\\n"); break;
                    case '\r': builder.Append("\\r"); break;
                    case '\t': builder.Append("\\t"); break;
                    case '\b': builder.Append("\\b"); break;
                    case '\f': builder.Append("\\f"); break;
                    default:
                        if (c < 0x20) {
                            builder.Append("\\u").Append(((int) c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else {
                            builder.Append(c);
                        }
                        break;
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
        private readonly List<KeyValuePair<string, JSONNode>> m_items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key] {
            get {
                int index = IndexOf(key);
                return index < 0 ? JSONNull.Missing : m_items[index].Value;
            }
        }

        public override int Count {
            get { return m_items.Count; }
        }

        public override JSONClass AsObject {
            get { return this; }
        }

        public void Add(string key, JSONNode item)
        {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (ReferenceEquals(item, null)) {
                item = JSONNull.Missing;
            }
            int index = IndexOf(key);
            if (index < 0) {
                m_items.Add(new KeyValuePair<string, JSONNode>(key, item));
            }
            else {
                m_items[index] = new KeyValuePair<string, JSONNode>(key, item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        private int IndexOf(string key)
        {
            for (int i = 0; i < m_items.Count; i++) {
                if (m_items[i].Key == key) {
                    return i;
                }
            }
            return -1;
        }

        internal override void Write(StringBuilder builder)
        {
            builder.Append('{');
            for (int i = 0; i < m_items.Count; i++) {
                if (i > 0) {
                    builder.Append(',');
                }
                WriteString(builder, m_items[i].Key);
                builder.Append(':');
                m_items[i].Value.Write(builder);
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

        public override JSONNode this[int index] {
            get { return index < 0 || index >= m_items.Count ? JSONNull.Missing : m_items[index]; }
        }

        public override int Count {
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

        internal override bool IsNull {
            get { return true; }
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

    /// <summary>
    /// Recursive-descent reader for one JSON document (RFC 8259 grammar).
    /// </summary>
    internal sealed class JSONReader
    {
        private const int MaxDepth = 512;
        private readonly string m_text;
        private int m_position;
        private int m_depth;

        internal JSONReader(string text)
        {
            m_text = text;
        }

        internal bool TryReadDocument(out JSONNode node)
        {
            node = null;
            SkipWhitespace();
            if (!TryReadValue(out node)) {
                node = null;
                return false;
            }
            SkipWhitespace();
            if (m_position != m_text.Length) {
                node = null;
                return false;
            }
            return true;
        }

        private bool TryReadValue(out JSONNode node)
        {
            node = null;
            if (m_position >= m_text.Length) {
                return false;
            }
            char c = m_text[m_position];
            switch (c) {
                case '{': return TryReadObject(out node);
                case '[': return TryReadArray(out node);
                case '"': {
                    string text;
                    if (!TryReadString(out text)) {
                        return false;
                    }
                    node = new JSONData(text);
                    return true;
                }
                case 't': return TryReadLiteral("true", new JSONData("true", true), out node);
                case 'f': return TryReadLiteral("false", new JSONData("false", true), out node);
                case 'n': return TryReadLiteral("null", JSONNull.Missing, out node);
                default:
                    if (c == '-' || (c >= '0' && c <= '9')) {
                        return TryReadNumber(out node);
                    }
                    return false;
            }
        }

        private bool TryReadObject(out JSONNode node)
        {
            node = null;
            if (++m_depth > MaxDepth) {
                return false;
            }
            m_position++;
            JSONClass result = new JSONClass();
            SkipWhitespace();
            if (Peek() == '}') {
                m_position++;
            }
            else {
                while (true) {
                    SkipWhitespace();
                    string key;
                    if (Peek() != '"' || !TryReadString(out key)) {
                        return false;
                    }
                    SkipWhitespace();
                    if (Peek() != ':') {
                        return false;
                    }
                    m_position++;
                    SkipWhitespace();
                    JSONNode value;
                    if (!TryReadValue(out value)) {
                        return false;
                    }
                    result.Add(key, value);
                    SkipWhitespace();
                    char next = Peek();
                    m_position++;
                    if (next == '}') {
                        break;
                    }
                    if (next != ',') {
                        return false;
                    }
                }
            }
            m_depth--;
            node = result;
            return true;
        }

        private bool TryReadArray(out JSONNode node)
        {
            node = null;
            if (++m_depth > MaxDepth) {
                return false;
            }
            m_position++;
            JSONArray result = new JSONArray();
            SkipWhitespace();
            if (Peek() == ']') {
                m_position++;
            }
            else {
                while (true) {
                    SkipWhitespace();
                    JSONNode value;
                    if (!TryReadValue(out value)) {
                        return false;
                    }
                    result.Add(value);
                    SkipWhitespace();
                    char next = Peek();
                    m_position++;
                    if (next == ']') {
                        break;
                    }
                    if (next != ',') {
                        return false;
                    }
                }
            }
            m_depth--;
            node = result;
            return true;
        }

        private bool TryReadString(out string text)
        {
            text = null;
            m_position++; // opening quote
            StringBuilder builder = new StringBuilder();
            while (m_position < m_text.Length) {
                char c = m_text[m_position++];
                if (c == '"') {
                    text = builder.ToString();
                    return true;
                }
                if (c < 0x20) {
                    return false;
                }
                if (c != '\\') {
                    builder.Append(c);
                    continue;
                }
                if (m_position >= m_text.Length) {
                    return false;
                }
                char escape = m_text[m_position++];
                switch (escape) {
                    case '"': builder.Append('"'); break;
                    case '\\': builder.Append('\\'); break;
                    case '/': builder.Append('/'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'u': {
                        int code;
                        if (m_position + 4 > m_text.Length
                            || !int.TryParse(m_text.Substring(m_position, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) {
                            return false;
                        }
                        m_position += 4;
                        builder.Append((char) code);
                        break;
                    }
                    default:
                        return false;
                }
            }
            return false;
        }

        private bool TryReadNumber(out JSONNode node)
        {
            node = null;
            int start = m_position;
            if (Peek() == '-') {
                m_position++;
            }
            if (Peek() == '0') {
                m_position++;
            }
            else if (!SkipDigits()) {
                return false;
            }
            if (Peek() == '.') {
                m_position++;
                if (!SkipDigits()) {
                    return false;
                }
            }
            if (Peek() == 'e' || Peek() == 'E') {
                m_position++;
                if (Peek() == '+' || Peek() == '-') {
                    m_position++;
                }
                if (!SkipDigits()) {
                    return false;
                }
            }
            node = new JSONData(m_text.Substring(start, m_position - start), true);
            return true;
        }

        private bool TryReadLiteral(string literal, JSONNode value, out JSONNode node)
        {
            node = null;
            if (string.CompareOrdinal(m_text, m_position, literal, 0, literal.Length) != 0) {
                return false;
            }
            m_position += literal.Length;
            node = value;
            return true;
        }

        private bool SkipDigits()
        {
            int start = m_position;
            while (m_position < m_text.Length && m_text[m_position] >= '0' && m_text[m_position] <= '9') {
                m_position++;
            }
            return m_position > start;
        }

        private void SkipWhitespace()
        {
            while (m_position < m_text.Length) {
                char c = m_text[m_position];
                if (c != ' ' && c != '\t' && c != '\n' && c != '\r') {
                    return;
                }
                m_position++;
            }
        }

        private char Peek()
        {
            return m_position < m_text.Length ? m_text[m_position] : '\0';
        }
    }
}
