/*
 * Converts between save data and JSON text and gives typed access to parsed values. Writing goes
 * through Write, which picks a JSON form from the runtime type and recurses into dictionaries,
 * serializable objects and sequences. Reading goes through the private Reader, a recursive-descent
 * parser that keeps one position into the text and throws FormatException naming that position.
 * Parsed numbers come back only as long or double, so Get and Cast convert them to whatever type
 * the caller asks for, returning a default instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Mimenia.SDK
{
    /// <summary>
    /// Reading and writing of save data: typed access to JsonObject values, (de)serialisation of
    /// ISerializable lists, and the JSON text reader/writer (ToJson, Parse).
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// The value under key converted to T, or def when the object is null, the key is missing,
        /// the value is null or it does not convert (numbers convert between numeric types and enums).
        /// </summary>
        public static T Get<T>(this JsonObject data, string key, T def = default(T))
        {
            object value;
            // A null data object is allowed, so chained lookups such as own.Get("lvl", 1) still
            // work when the outer key was missing.
            if (data == null || key == null || !data.TryGetValue(key, out value))
                return def;

            return value.Cast(def);
        }

        /// <summary>
        /// The objects stored as a JsonArray under key (see Serialize); empty when the key is missing.
        /// T is built with its (JsonObject) constructor when it has one, else new T() + Deserialize.
        /// </summary>
        public static IEnumerable<T> Deserialize<T>(this JsonObject data, string key) where T : ISerializable<JsonObject>
        {
            var result = new List<T>();
            // A value under key that is not a JsonArray is treated like a missing key.
            var array = data.Get(key, (JsonArray)null);
            if (array == null)
                return result;

            // The constructor is looked up once, before the loop; only a public one taking exactly
            // a JsonObject is used.
            var ctor = typeof(T).GetConstructor(new[] { typeof(JsonObject) });
            foreach (var element in array)
            {
                var json = element as JsonObject;
                if (json == null)
                {
                    // Non-object elements, including the nulls that Serialize writes, become
                    // default(T), so positions match the saved array.
                    result.Add(default(T));
                }
                else if (ctor != null)
                {
                    result.Add((T)ctor.Invoke(new object[] { json }));
                }
                else
                {
                    // This path needs a parameterless constructor on T; Activator throws without
                    // one.
                    var item = Activator.CreateInstance<T>();
                    item.Deserialize(json);
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Each element's Serialize() in a JsonArray; null elements stay null so indices are kept.
        /// </summary>
        public static JsonArray Serialize<T>(this IEnumerable<T> list) where T : ISerializable<JsonObject>
        {
            var array = new JsonArray();
            if (list == null)
                return array;

            foreach (var item in list)
                array.Add(item == null ? null : item.Serialize());
            return array;
        }

        /// <summary>
        /// A JSON value converted to T, or def when it is null or does not convert.
        /// </summary>
        public static T Cast<T>(this object value, T def)
        {
            // Checked before the type test, so null never reaches the conversions.
            if (value == null)
                return def;
            // Exact type matches, e.g. a parsed long asked for as long, return without conversion.
            if (value is T)
                return (T)value;

            // Nullable targets are converted as their underlying type, e.g. int? as int.
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type.IsEnum)
                {
                    // Enum names match regardless of case; numbers go through Int64, so a parsed
                    // 2L or 2.0 gives the member with value 2, and Enum.ToObject also accepts
                    // values no member has.
                    if (value is string)
                        return (T)Enum.Parse(type, (string)value, true);
                    return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                // Any value becomes its invariant-culture text, e.g. the number 1.5 read as a
                // string gives "1.5".
                if (type == typeof(string))
                    return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
                // bool.Parse accepts "true" and "false" in any case; a number asked for as bool
                // goes to the primitive branch, where nonzero is true.
                if (type == typeof(bool) && value is string)
                    return (T)(object)bool.Parse((string)value);
                // Convert.ChangeType does the numeric work: double 3.7 to int rounds to 4, and a
                // long above int.MaxValue throws OverflowException, which ends in def.
                if (type.IsPrimitive || type == typeof(decimal))
                {
                    if (value is IConvertible)
                        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
            }
            // Reached after a caught conversion failure, or when T is a non-enum, non-primitive
            // type the value is not an instance of.
            return def;
        }

        /// <summary>
        /// The X and Z of a world position, as {"x":…, "z":…}.
        /// </summary>
        public static JsonObject SerializeXZ(this Vector3 position)
        {
            return new JsonObject { { "x", position.x }, { "z", position.z } };
        }

        /// <summary>
        /// Reads SerializeXZ's object back (y = 0); zero for null.
        /// </summary>
        public static Vector3 DeserializeAsVector3(this JsonObject data)
        {
            // Missing keys read as 0 and y is always 0, so a round trip through SerializeXZ loses
            // the height.
            return new Vector3(data.Get("x", 0f), 0f, data.Get("z", 0f));
        }

        /// <summary>
        /// JSON text of a value: JsonObject/IDictionary, JsonArray/IEnumerable, string, bool, numbers
        /// (enums as numbers), ISerializable&lt;JsonObject&gt;, null.
        /// </summary>
        public static string ToJson(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        /// <summary>
        /// Parses JSON text whose top value is an object. Throws FormatException on bad text.
        /// </summary>
        public static JsonObject Parse(string json)
        {
            // ParseValue already rejects text after the value; this adds the rule that the top
            // value be an object, so "[1]" or "42" throw.
            var value = ParseValue(json);
            var result = value as JsonObject;
            if (result == null)
                throw new FormatException("JSON: the text is not an object");
            return result;
        }

        /// <summary>
        /// Parses any JSON value: JsonObject, JsonArray, string, long or double, bool or null.
        /// </summary>
        public static object ParseValue(string json)
        {
            if (json == null)
                throw new ArgumentNullException("json");
            var reader = new Reader(json);
            var value = reader.ReadValue();
            reader.SkipSpace();
            // Whitespace may surround the single value; anything else after it throws.
            if (!reader.AtEnd)
                throw reader.Error("unexpected text after the value");
            return value;
        }

        static void Write(StringBuilder sb, object value)
        {
            // The order of tests matters: string comes before IEnumerable because a string is
            // enumerable, Enum before the numeric IConvertible test, and dictionaries and
            // ISerializable before the generic IEnumerable branch.
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is Enum)
            {
                // Enums are written as their numeric value; Cast turns that number back into the
                // enum through Enum.ToObject.
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is float || value is double)
            {
                var d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                // JSON has no NaN or infinity, so they are written as null and later read as
                // Cast's default.
                if (double.IsNaN(d) || double.IsInfinity(d))
                    sb.Append("null");
                else
                    sb.Append(value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
            {
                // Integer types and decimal are written as invariant-culture digits; float and
                // double were taken by the branch above.
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is char)
            {
                // char has TypeCode Char, just below SByte, so it misses the number branch and is
                // written as a one-character string.
                WriteString(sb, value.ToString());
            }
            else if (value is IDictionary<string, object>)
            {
                sb.Append('{');
                var first = true;
                foreach (var pair in (IDictionary<string, object>)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, pair.Key);
                    sb.Append(':');
                    Write(sb, pair.Value);
                }
                sb.Append('}');
            }
            else if (value is ISerializable<JsonObject>)
            {
                // Writes the JsonObject returned by Serialize() through the same recursion.
                Write(sb, ((ISerializable<JsonObject>)value).Serialize());
            }
            else if (value is IEnumerable)
            {
                sb.Append('[');
                var first = true;
                foreach (var element in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, element);
                }
                sb.Append(']');
            }
            else
            {
                // Any other object is written as its ToString() text in quotes, so it reads back
                // as a string, not as its original type.
                WriteString(sb, value.ToString());
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
            {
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
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Holds the text and one cursor; each Read method starts with pos on the value's first
        /// character and leaves pos just past what it consumed.
        /// </summary>
        class Reader
        {
            readonly string text;
            int pos;

            public Reader(string _text)
            {
                text = _text;
            }

            public bool AtEnd { get { return pos >= text.Length; } }

            public FormatException Error(string message)
            {
                return new FormatException("JSON: " + message + " at position " + pos);
            }

            public void SkipSpace()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            public object ReadValue()
            {
                SkipSpace();
                if (AtEnd)
                    throw Error("unexpected end of text");

                var c = text[pos];
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return ReadString();
                    // Only the first character picks the literal; Expect then needs the whole
                    // word, so "tru" throws, while "trueX" leaves X for the caller to fail on.
                    case 't': Expect("true"); return true;
                    case 'f': Expect("false"); return false;
                    case 'n': Expect("null"); return null;
                }
                // A leading '+' or '.' does not start a number and falls through to the error.
                if (c == '-' || char.IsDigit(c))
                    return ReadNumber();
                throw Error("unexpected character '" + c + "'");
            }

            void Expect(string word)
            {
                // CompareOrdinal compares no more than the text has left, so a word cut short by
                // the end of the text mismatches and throws.
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                    throw Error("expected " + word);
                pos += word.Length;
            }

            JsonObject ReadObject()
            {
                var result = new JsonObject();
                pos++;
                SkipSpace();
                // Handles {} before the loop, so a trailing comma as in {"a":1,} fails with
                // "expected a key string".
                if (!AtEnd && text[pos] == '}')
                {
                    pos++;
                    return result;
                }
                while (true)
                {
                    SkipSpace();
                    if (AtEnd || text[pos] != '"')
                        throw Error("expected a key string");
                    var key = ReadString();
                    SkipSpace();
                    if (AtEnd || text[pos] != ':')
                        throw Error("expected ':'");
                    pos++;
                    // A repeated key overwrites the earlier value, so the last one wins.
                    result[key] = ReadValue();
                    SkipSpace();
                    if (AtEnd)
                        throw Error("unterminated object");
                    if (text[pos] == ',') { pos++; continue; }
                    if (text[pos] == '}') { pos++; return result; }
                    throw Error("expected ',' or '}'");
                }
            }

            JsonArray ReadArray()
            {
                var result = new JsonArray();
                pos++;
                SkipSpace();
                // Empty-array shortcut; a trailing comma as in [1,] fails in ReadValue on the
                // unexpected ']'.
                if (!AtEnd && text[pos] == ']')
                {
                    pos++;
                    return result;
                }
                while (true)
                {
                    result.Add(ReadValue());
                    SkipSpace();
                    if (AtEnd)
                        throw Error("unterminated array");
                    if (text[pos] == ',') { pos++; continue; }
                    if (text[pos] == ']') { pos++; return result; }
                    throw Error("expected ',' or ']'");
                }
            }

            string ReadString()
            {
                var sb = new StringBuilder();
                // Steps over the opening quote, which the caller has already checked.
                pos++;
                while (true)
                {
                    if (AtEnd)
                        throw Error("unterminated string");
                    var c = text[pos++];
                    if (c == '"')
                        return sb.ToString();
                    // Raw characters, including unescaped control characters and line breaks, are
                    // taken as they are.
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (AtEnd)
                        throw Error("unterminated string");
                    var e = text[pos++];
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
                            int code;
                            // Exactly four hex digits are read; a surrogate pair arrives as two
                            // escapes, each appended as one UTF-16 unit.
                            if (pos + 4 > text.Length || !int.TryParse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                                throw Error("bad \\u escape");
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            throw Error("bad escape '\\" + e + "'");
                    }
                }
            }

            object ReadNumber()
            {
                var start = pos;
                // Takes one leading minus, then digits and any of . e E + - without checking their
                // order; the parses below decide whether the text is a number.
                if (text[pos] == '-') pos++;
                var isInteger = true;
                while (pos < text.Length)
                {
                    var c = text[pos];
                    if (char.IsDigit(c)) { pos++; continue; }
                    if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-') { isInteger = false; pos++; continue; }
                    break;
                }
                var s = text.Substring(start, pos - start);
                long l;
                // Integers that fit a long stay exact, e.g. "42" gives 42L, while "1e3" or
                // "9223372036854775808" go on to the double parse.
                if (isInteger && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                    return l;
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                // pos returns to the number's start, so the error reports where it began.
                pos = start;
                throw Error("bad number '" + s + "'");
            }
        }
    }
}
