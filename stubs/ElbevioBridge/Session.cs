// Stands in for one connection of the Java bridge (com.elbevio.bridge.Bridge): the JSON-lines protocol that
// 001_ElbevioNet/src/ElbevioNet/Bridge.cs speaks. Requests {"id","op",...} with op hello (protocol 2), new,
// call, static, get, set, proxy, instanceof, release and close; answers {"id","result"} (plus "out", the bytes
// written to each {"$out":i} argument, base64) or {"id","error":{class,message,hierarchy,causes,trace}}.
// Values: {"$ref":n,"class":..,"enum":..} for objects kept here by handle, {"$bytes":base64} for byte[].
// A proxy's method sends {"callback":id,"args":[..]} (void) or {"callback":id,"call":n,"args":[..]} and then
// waits for {"op":"reply","call":n,"result"|"error"}, answering the requests that arrive meanwhile.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace ElbevioBridge
{
    /// <summary>
    /// Serves one connection: it reads one JSON object per line and answers each request until
    /// "close" or the end of input. Execute passes each op to JavaClasses. Decode turns incoming
    /// $ref, $bytes and $out values into kept objects, byte arrays and per-request output streams.
    /// Encode stores every result that is not a plain value under a new handle in _objects, where
    /// it stays until a "release" removes it. An exception while executing or encoding is sent back
    /// as JavaThrowable.Describe's error map. Callback reads from the same reader and handles other
    /// requests while it waits for its reply.
    /// </summary>
    internal sealed class Session
    {
        private readonly StreamReader _reader;
        private readonly Stream _stream;
        private readonly Dictionary<long, object> _objects = new Dictionary<long, object>();
        private long _nextHandle;
        private long _nextCall;
        private bool _closed;

        internal Session(Stream stream)
        {
            _stream = stream;
            _reader = new StreamReader(stream, new UTF8Encoding(false));
        }

        internal void Run()
        {
            while (!_closed)
            {
                var line = _reader.ReadLine();
                if (line == null) return;
                if (line.Length > 0) Handle(Parse(line));
            }
        }

        /// <summary>Answers one request; "close" ends the session, a stray "reply" is dropped.</summary>
        private void Handle(Dictionary<string, object> message)
        {
            var op = message.GetValueOrDefault("op") as string;
            if (op == "close") { _closed = true; return; }
            if (op == "reply") return;

            var response = new Dictionary<string, object> { ["id"] = message.GetValueOrDefault("id") };
            var outputs = new List<MemoryStream>();
            try
            {
                response["result"] = Encode(Execute(op, message, outputs));
                if (outputs.Count > 0)
                    response["out"] = outputs.Select(o => o == null ? null : Convert.ToBase64String(o.ToArray())).ToList();
            }
            catch (Exception e)
            {
                response.Remove("result");
                response["error"] = JavaThrowable.Describe(e);
            }
            Send(response);
        }

        private object Execute(string op, Dictionary<string, object> m, List<MemoryStream> outputs)
        {
            switch (op)
            {
                case "hello":
                    return new Dictionary<string, object> { ["protocol"] = 2L };
                case "new":
                    return JavaClasses.Construct(Text(m, "class"), Arguments(m, outputs));
                case "call":
                    return JavaClasses.Invoke(Target(m), Text(m, "method"), Arguments(m, outputs));
                case "static":
                    return JavaClasses.InvokeStatic(Text(m, "class"), Text(m, "method"), Arguments(m, outputs));
                case "get":
                    return m.ContainsKey("ref")
                        ? JavaClasses.GetField(Target(m), Text(m, "field"))
                        : JavaClasses.GetStatic(Text(m, "class"), Text(m, "field"));
                case "set":
                    var value = Decode(m.GetValueOrDefault("value"), null);
                    if (m.ContainsKey("ref")) JavaClasses.SetField(Target(m), Text(m, "field"), value);
                    else JavaClasses.SetStatic(Text(m, "class"), Text(m, "field"), value);
                    return null;
                case "proxy":
                    return JavaProxy.Create(this, Text(m, "interface"), (long)m["callback"]);
                case "instanceof":
                    return JavaClasses.IsInstance(Target(m), Text(m, "class"));
                case "release":
                    if (m.GetValueOrDefault("refs") is List<object> refs)
                        foreach (var handle in refs.OfType<long>()) _objects.Remove(handle);
                    return null;
                default:
                    throw new JavaThrowable("java.lang.UnsupportedOperationException", "unknown op: " + op);
            }
        }

        /// <summary>Calls back into .NET: a void callback is sent and not waited for; otherwise the reply's value is returned.</summary>
        internal object Callback(long callback, IList<object> args, bool wait)
        {
            var message = new Dictionary<string, object> { ["callback"] = callback, ["args"] = args.Select(Encode).ToList() };
            if (!wait)
            {
                Send(message);
                return null;
            }
            var call = ++_nextCall;
            message["call"] = call;
            Send(message);
            while (!_closed)
            {
                var line = _reader.ReadLine();
                if (line == null) break;
                if (line.Length == 0) continue;
                var answer = Parse(line);
                if (answer.GetValueOrDefault("op") as string == "reply" && Equals(answer.GetValueOrDefault("call"), call))
                {
                    if (answer.GetValueOrDefault("error") is string error) throw new JavaThrowable("java.lang.RuntimeException", error);
                    return Decode(answer.GetValueOrDefault("result"), null);
                }
                Handle(answer); // .NET may call in again before it replies
            }
            throw new JavaThrowable("java.lang.IllegalStateException", "the connection closed before callback " + callback + " replied");
        }

        // ---------------------------------------------------------------- values

        private object Target(Dictionary<string, object> m)
        {
            var reference = m.GetValueOrDefault("ref");
            if (reference == null) throw new JavaThrowable("java.lang.NullPointerException", "no target object");
            return Lookup((long)reference);
        }

        private object Lookup(long handle)
        {
            return _objects.TryGetValue(handle, out var target)
                ? target
                : throw new JavaThrowable("java.lang.IllegalArgumentException", "no object with handle " + handle + " (released?)");
        }

        private static string Text(Dictionary<string, object> m, string key)
        {
            return m.GetValueOrDefault(key) as string ?? throw new JavaThrowable("java.lang.IllegalArgumentException", "\"" + key + "\" missing");
        }

        private List<object> Arguments(Dictionary<string, object> m, List<MemoryStream> outputs)
        {
            return m.GetValueOrDefault("args") is List<object> args ? args.Select(a => Decode(a, outputs)).ToList() : new List<object>();
        }

        /// <summary>A wire value as the Java side sees it; {"$out":i} becomes the output stream i of this request.</summary>
        private object Decode(object value, List<MemoryStream> outputs)
        {
            switch (value)
            {
                case Dictionary<string, object> map when map.TryGetValue("$ref", out var handle):
                    return Lookup((long)handle);
                case Dictionary<string, object> map when map.TryGetValue("$bytes", out var bytes):
                    return Convert.FromBase64String((string)bytes);
                case Dictionary<string, object> map when map.TryGetValue("$out", out var index) && outputs != null:
                    var i = (int)(long)index;
                    while (outputs.Count <= i) outputs.Add(null);
                    return outputs[i] ??= new MemoryStream();
                case Dictionary<string, object> map:
                    return map.ToDictionary(kv => kv.Key, kv => Decode(kv.Value, outputs));
                case List<object> list:
                    return list.Select(v => Decode(v, outputs)).ToList();
                default:
                    return value;
            }
        }

        /// <summary>Plain values go over as JSON; byte[] as $bytes; every other object is kept under a new handle.</summary>
        private object Encode(object value)
        {
            switch (value)
            {
                case null: case string _: case bool _: case int _: case long _: case short _: case byte _: case float _: case double _:
                    return value;
                case char c:
                    return c.ToString();
                case byte[] bytes:
                    return new Dictionary<string, object> { ["$bytes"] = Convert.ToBase64String(bytes) };
                case Dictionary<string, object> map: // only hello's answer
                    return map;
                case IEnumerable sequence:
                    return sequence.Cast<object>().Select(Encode).ToList();
                default:
                    var handle = ++_nextHandle;
                    _objects[handle] = value;
                    var reference = new Dictionary<string, object> { ["$ref"] = handle, ["class"] = JavaClasses.NameOf(value) };
                    if (value is Enum) reference["enum"] = value.ToString();
                    return reference;
            }
        }

        // ---------------------------------------------------------------- JSON lines

        private void Send(Dictionary<string, object> message)
        {
            using (var buffer = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(buffer)) Write(writer, message);
                buffer.WriteByte((byte)'\n');
                _stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                _stream.Flush();
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string s: writer.WriteStringValue(s); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case float f when float.IsFinite(f): writer.WriteNumberValue(f); break;
                case double d when double.IsFinite(d): writer.WriteNumberValue(d); break;
                case float _: case double _: writer.WriteNullValue(); break;
                case int i: writer.WriteNumberValue(i); break;
                case long l: writer.WriteNumberValue(l); break;
                case short h: writer.WriteNumberValue(h); break;
                case byte y: writer.WriteNumberValue(y); break;
                case Dictionary<string, object> map:
                    writer.WriteStartObject();
                    foreach (var kv in map)
                    {
                        writer.WritePropertyName(kv.Key);
                        Write(writer, kv.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (var item in list) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                default: throw new InvalidOperationException("cannot write a " + value.GetType());
            }
        }

        private static Dictionary<string, object> Parse(string line)
        {
            using (var document = JsonDocument.Parse(line))
                return ToValue(document.RootElement) as Dictionary<string, object>
                    ?? throw new InvalidDataException("not a JSON object: " + line);
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToValue).ToList();
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToValue(p.Value));
                default: return null;
            }
        }
    }
}
