using System.Globalization;
using System.Text;
using System.Text.Json;

namespace ElbevioNet
{
    /// <summary>
    /// Serializes a lowered value tree to a JSON string under the codec's wire schema, and parses
    /// one back. A <see cref="RawJson"/> is written verbatim (a handle whose Java shape is a JSON
    /// string). Backed by <see cref="JsonDocument"/>/<see cref="System.Text"/> rather than a
    /// serializer: the lowering already produces plain dictionaries, and the output just has to be
    /// byte-identical to Jackson's under <c>BridgeJson.MAPPER</c>. A handle decoded from a result
    /// is a plain dictionary too, so a structure scanned earlier round-trips back by object
    /// identity.
    /// </summary>
    internal static class Json
    {
        /// <summary>Serializes a lowered tree to a JSON string.</summary>
        internal static string Write(object value, System.Func<object, object?>? encode = null)
        {
            var sb = new StringBuilder();
            Write(sb, value, encode);
            return sb.ToString();
        }

        private static void Write(StringBuilder b, object? v, System.Func<object, object?>? encode)
        {
            // A value that is already a wire primitive or a string-keyed dictionary skips the
            // encode hook. Decoded handles are such dictionaries, so they are written back exactly
            // as they were parsed.
            if (v is not null && encode is not null
                && v is not string and not bool and not RawJson
                && !IsNumber(v) && v is not System.Collections.Generic.IDictionary<string, object?>)
            {
                var e = encode(v);
                // When the encoder hands back the same instance, it declined the value, and the
                // value falls through to the switch below. Recursing on it would never end.
                if (!ReferenceEquals(e, v))
                {
                    Write(b, e, encode);
                    return;
                }
            }

            switch (v)
            {
                case null:    b.Append("null"); break;
                case RawJson r: b.Append(r.Text); break;
                case string s: Quote(b, s); break;
                case bool bo: b.Append(bo ? "true" : "false"); break;
                // The "R" text round-trips the value. Real adds ".0" to whole numbers, so 3f
                // becomes "3.0" and stays a floating value on the Java side rather than an
                // integer.
                case float f: Real(b, f, f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: Real(b, d, d.ToString("R", CultureInfo.InvariantCulture)); break;
                // A decimal keeps its own text, so 2.50m is written as "2.50". The cast to double
                // only feeds the NaN and infinity test.
                case decimal m: Real(b, (double)m, m.ToString(CultureInfo.InvariantCulture)); break;
                case char c: Quote(b, c.ToString()); break;
                case System.Enum en: Quote(b, en.ToString()); break;
                case System.Collections.Generic.IDictionary<string, object?> dict:
                    b.Append('{');
                    var f1 = true;
                    foreach (var kv in dict)
                    {
                        if (!f1) b.Append(',');
                        f1 = false;
                        Quote(b, kv.Key);
                        b.Append(':');
                        Write(b, kv.Value, encode);
                    }
                    b.Append('}');
                    break;
                case System.Collections.IDictionary map:
                    b.Append('{');
                    var first = true;
                    foreach (System.Collections.DictionaryEntry kv in map)
                    {
                        if (!first) b.Append(',');
                        first = false;
                        // Non-string keys are stringified with the invariant culture, so 1.5 is
                        // written as "1.5" in every locale.
                        Quote(b, System.Convert.ToString(kv.Key, CultureInfo.InvariantCulture) ?? "");
                        b.Append(':');
                        Write(b, kv.Value, encode);
                    }
                    b.Append('}');
                    break;
                // This must stay below the string and dictionary cases. Strings and dictionaries
                // are also enumerable and would otherwise be written as arrays.
                case System.Collections.IEnumerable seq:
                    b.Append('[');
                    var f0 = true;
                    foreach (var item in seq)
                    {
                        if (!f0) b.Append(',');
                        f0 = false;
                        Write(b, item, encode);
                    }
                    b.Append(']');
                    break;
                default:
                    // Integral values are written as-is, without ".0". Any other type that reaches
                    // this point is rejected.
                    if (IsNumber(v)) { b.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture)); break; }
                    throw new System.ArgumentException("cannot pass a " + v.GetType().FullName + " to Java");
            }
        }

        private static bool IsNumber(object v) =>
            v is int or long or short or byte or sbyte or uint or ushort or ulong;

        private static void Real(StringBuilder b, double value, string text)
        {
            // JSON has no token for NaN or infinity, so these are written as null.
            if (double.IsNaN(value) || double.IsInfinity(value)) { b.Append("null"); return; }
            b.Append(text);
            if (text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) b.Append(".0");
        }

        private static void Quote(StringBuilder b, string s)
        {
            b.Append('"');
            foreach (var c in s)
            {
                switch (c)
                {
                    case '"': b.Append("\\\""); break;
                    case '\\': b.Append("\\\\"); break;
                    case '\n': b.Append("\\n"); break;
                    case '\r': b.Append("\\r"); break;
                    case '\t': b.Append("\\t"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029')
                            b.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else b.Append(c);
                        break;
                }
            }
            b.Append('"');
        }

        /// <summary>
        /// A native <c>JsonValue</c>, written verbatim. The native-value type tag handles that a
        /// Java <c>getValueJson</c> result decodes to — a JSON string (<c>InputStreamArg</c>), or
        /// a JSON object (<c>PdfCipherSpec</c>/<c>PdfSpec</c>/<c>SignatureHandler</c>).
        /// </summary>
        internal sealed class RawJson
        {
            internal RawJson(string text) { Text = text; }
            internal string Text { get; }
        }

        /// <summary>
        /// Parses JSON into the dotnet boundary's handle forms: objects to
        /// <c>Dictionary&lt;string,object?&gt;</c>, arrays to <c>List&lt;object?&gt;</c>,
        /// booleans/strings to themselves, null to null. Integral numbers stay <c>long</c> —
        /// scheme ids come back to Java as <c>int</c>, where a <c>double</c> would not match.
        /// The walk below copies values out, so the document is disposed before returning.
        /// </summary>
        internal static object? Parse(string text)
        {
            using var doc = JsonDocument.Parse(text);
            return ToValue(doc.RootElement);
        }

        private static object? ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null: case JsonValueKind.Undefined: return null;
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    // 7 stays the long 7, while 7.5 becomes a double. An integer beyond the long
                    // range also becomes a double and can lose precision.
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.Array:
                    var list = new System.Collections.Generic.List<object?>();
                    foreach (var item in e.EnumerateArray()) list.Add(ToValue(item));
                    return list;
                default:
                    var map = new System.Collections.Generic.Dictionary<string, object?>();
                    // If a property name repeats, the indexer keeps the last value instead of
                    // throwing.
                    foreach (var prop in e.EnumerateObject()) map[prop.Name] = ToValue(prop.Value);
                    return map;
            }
        }
    }
}
