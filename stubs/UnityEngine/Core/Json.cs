// Part of the stand-in for the Unity engine: a small JSON reader for the Resources files (objects, arrays, strings, numbers, true/false/null).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    // Objects become Dictionary<string, object> (in file order), arrays List<object>, numbers
    // double, strings string, true/false bool, null null.
    internal sealed class Json
    {
        readonly string m_text;
        int m_pos;

        Json(string text) { m_text = text; }

        internal static object Parse(string text)
        {
            Json j = new Json(text);
            j.SkipSpace();
            object value = j.ReadValue();
            j.SkipSpace();
            if (j.m_pos < text.Length) throw j.Error("unexpected text after the value");
            return value;
        }

        FormatException Error(string message)
        {
            int line = 1, col = 1;
            for (int i = 0; i < m_pos && i < m_text.Length; i++)
            {
                if (m_text[i] == '\n') { line++; col = 1; }
                else col++;
            }
            return new FormatException("JSON: " + message + " at line " + line + ", column " + col);
        }

        void SkipSpace()
        {
            while (m_pos < m_text.Length)
            {
                char c = m_text[m_pos];
                if (c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\uFEFF') m_pos++;
                else break;
            }
        }

        object ReadValue()
        {
            if (m_pos >= m_text.Length) throw Error("unexpected end");
            char c = m_text[m_pos];
            switch (c)
            {
                case '{': return ReadObject();
                case '[': return ReadArray();
                case '"': return ReadString();
                case 't': Expect("true"); return true;
                case 'f': Expect("false"); return false;
                case 'n': Expect("null"); return null;
                default:
                    if (c == '-' || (c >= '0' && c <= '9')) return ReadNumber();
                    throw Error("unexpected character '" + c + "'");
            }
        }

        void Expect(string word)
        {
            if (string.CompareOrdinal(m_text, m_pos, word, 0, word.Length) != 0) throw Error("expected " + word);
            m_pos += word.Length;
        }

        Dictionary<string, object> ReadObject()
        {
            Dictionary<string, object> obj = new Dictionary<string, object>();
            m_pos++;
            SkipSpace();
            if (m_pos < m_text.Length && m_text[m_pos] == '}') { m_pos++; return obj; }
            while (true)
            {
                SkipSpace();
                if (m_pos >= m_text.Length || m_text[m_pos] != '"') throw Error("expected a key");
                string key = ReadString();
                SkipSpace();
                if (m_pos >= m_text.Length || m_text[m_pos] != ':') throw Error("expected ':'");
                m_pos++;
                SkipSpace();
                obj[key] = ReadValue();
                SkipSpace();
                if (m_pos >= m_text.Length) throw Error("unexpected end");
                char c = m_text[m_pos++];
                if (c == '}') return obj;
                if (c != ',') throw Error("expected ',' or '}'");
            }
        }

        List<object> ReadArray()
        {
            List<object> list = new List<object>();
            m_pos++;
            SkipSpace();
            if (m_pos < m_text.Length && m_text[m_pos] == ']') { m_pos++; return list; }
            while (true)
            {
                SkipSpace();
                list.Add(ReadValue());
                SkipSpace();
                if (m_pos >= m_text.Length) throw Error("unexpected end");
                char c = m_text[m_pos++];
                if (c == ']') return list;
                if (c != ',') throw Error("expected ',' or ']'");
            }
        }

        string ReadString()
        {
            StringBuilder sb = new StringBuilder();
            m_pos++;
            while (true)
            {
                if (m_pos >= m_text.Length) throw Error("unterminated string");
                char c = m_text[m_pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (m_pos >= m_text.Length) throw Error("unterminated string");
                char e = m_text[m_pos++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (m_pos + 4 > m_text.Length) throw Error("bad \\u escape");
                        sb.Append((char)int.Parse(m_text.Substring(m_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        m_pos += 4;
                        break;
                    default: throw Error("bad escape '\\" + e + "'");
                }
            }
        }

        double ReadNumber()
        {
            int start = m_pos;
            while (m_pos < m_text.Length && "+-0123456789.eE".IndexOf(m_text[m_pos]) >= 0) m_pos++;
            double d;
            if (!double.TryParse(m_text.Substring(start, m_pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error("bad number");
            return d;
        }
    }
}
