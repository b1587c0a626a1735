/*
 * Starts a Java bridge process, or connects to one already running, and trades newline-delimited
 * JSON messages with it, so .NET code can create Java objects, call methods, read and write fields
 * and register callbacks. A static default instance is built lazily from shared options under one
 * lock. The constructor resolves a classpath and a java executable, starts the process or opens a
 * TCP connection, and then requires protocol 2 in a "hello" handshake. Every public operation
 * builds a request map and passes it to Request. Request, under the instance lock, first sends any
 * queued handle releases; Exchange then writes the request with a fresh id and reads lines until
 * the matching answer arrives, answering Java callbacks and setting aside replies for other ids on
 * the way. Values cross the wire through Encode and Decode, which turn Java references, byte
 * arrays and output slots into tagged JSON objects.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ElbevioNet
{
    /// <summary>
    /// Settings read when a Bridge is built; a null property falls back to an environment variable
    /// or a default where it is used, as the static helpers below show.
    /// </summary>
    public sealed class BridgeOptions
    {
        /// <summary>Paths of the ELBEVIO jar / libraries; wildcard entries ("dir/*" and "dir\*") expand to the jars in dir.</summary>
        public IList<string> Classpath { get; set; }

        /// <summary>The java executable; defaults to ELBEVIO_JAVA, ${JAVA_HOME}/bin/java and then java on the PATH.</summary>
        public string Java { get; set; }

        /// <summary>JVM options; ELBEVIO_JVM_OPTIONS are appended.</summary>
        public IList<string> JvmOptions { get; set; } = new List<string>();

        /// <summary>Connect to an already running bridge ("tcp://host:port"; ELBEVIO_BRIDGE) instead of starting your own java.</summary>
        public string Server { get; set; }

        /// <summary>Where the bridge's error output is written (ELBEVIO_BRIDGE_LOG).</summary>
        public string LogFile { get; set; }
    }

    /// <summary>
    /// The running JVM. It is lazy: the first ELBEVIO call starts it, Shutdown() (or Dispose()) stops it,
    /// and the next call starts a fresh one.
    /// </summary>
    public sealed class Bridge : IDisposable
    {
        /// <summary>
        /// Changes the shared options in place, so it only has an effect before Default first
        /// creates the bridge; once one exists it throws, and after Shutdown it is allowed again
        /// because _default is back to null.
        /// </summary>
        public static void Configure(Action<BridgeOptions> configure)
        {
            lock (StaticLock)
            {
                if (_default != null) throw new BridgeException("the ELBEVIO bridge runs already: Configure() before the first use");
                configure(_options);
            }
        }

        /// <summary>
        /// Creates the shared bridge on first access while holding StaticLock, so concurrent
        /// callers get one instance; the process start and handshake in the constructor run inside
        /// that lock.
        /// </summary>
        public static Bridge Default
        {
            get
            {
                lock (StaticLock) return _default ?? (_default = new Bridge(_options));
            }
        }

        /// <summary>True while a bridge is running.</summary>
        public static bool IsStarted
        {
            get
            {
                lock (StaticLock) return _default != null;
            }
        }

        /// <summary>
        /// Disposes and forgets the shared bridge, so the next access to Default builds a new one
        /// from the current options; with nothing started it does nothing.
        /// </summary>
        public static void Shutdown()
        {
            lock (StaticLock)
            {
                _default?.Dispose();
                _default = null;
            }
        }

        /// <summary>
        /// Starts a java subprocess that speaks the protocol, or connects to a running bridge.
        /// </summary>
        public Bridge(BridgeOptions options)
        {
            // An explicit Server wins over ELBEVIO_BRIDGE; an empty value in both means a local
            // java process is started instead.
            var server = options.Server ?? Environment.GetEnvironmentVariable("ELBEVIO_BRIDGE");
            Stream receive, send;

            if (!string.IsNullOrEmpty(server))
            {
                // a bridge someone has started already
                var uri = new Uri(server);
                // Only the host and port of the URI are used; a refused connection becomes a
                // BridgeException that carries the socket error.
                try { _tcp = new TcpClient(uri.Host, uri.Port); }
                catch (SocketException e) { throw new BridgeException("cannot connect to the ELBEVIO bridge at " + server + ": " + e.Message, e); }
                var network = _tcp.GetStream();
                // Over TCP one network stream serves both directions; with a child process, stdout
                // is read and stdin is written.
                receive = send = network;
            }
            else
            {
                _process = StartProcess(options);
                receive = _process.StandardOutput.BaseStream;
                send = _process.StandardInput.BaseStream;
            }
            // UTF-8 without a byte order mark on both sides, so no BOM comes before the first JSON
            // line; AutoFlush is off because Exchange and Dispatch flush once after each complete
            // line.
            _reader = new StreamReader(receive, new UTF8Encoding(false));
            _writer = new StreamWriter(send, new UTF8Encoding(false)) { AutoFlush = false, NewLine = "\n" };

            // The handshake is an ordinary request; the decoded reply must be a map whose
            // "protocol" equals the long 2, otherwise construction fails with BridgeException.
            var hello = Request(new Dictionary<string, object> { ["op"] = "hello" }) as IDictionary<string, object>;
            if (hello == null || !Equals(hello["protocol"], (long)2)) throw new BridgeException("incompatible ELBEVIO bridge protocol");
        }

        /// <summary>The classpath entries from options, ELBEVIO_CLASSPATH (path separator), ELBEVIO_CLASSPATH_FILE or the installed jars, wildcards expanded.</summary>
        public static IList<string> ResolveClasspath(BridgeOptions options = null)
        {
            // With no options given, the shared options set through Configure are used.
            options = options ?? _options;
            IEnumerable<string> entries = options.Classpath;
            var environment = Environment.GetEnvironmentVariable("ELBEVIO_CLASSPATH");
            var environmentFile = Environment.GetEnvironmentVariable("ELBEVIO_CLASSPATH_FILE");
            // Sources are tried in order: the explicit Classpath (even an empty list wins, since
            // only null falls through), then ELBEVIO_CLASSPATH split on the platform path
            // separator, then one entry per line of ELBEVIO_CLASSPATH_FILE, then the installer's
            // manifest.
            if (entries == null && !string.IsNullOrEmpty(environment)) entries = environment.Split(Path.PathSeparator);
            if (entries == null && !string.IsNullOrEmpty(environmentFile)) entries = File.ReadAllLines(environmentFile);
            if (entries == null) entries = Installer.InstalledClasspath();

            var result = new List<string>();
            foreach (var raw in entries)
            {
                var entry = raw.Trim();
                if (entry.Length == 0) continue;
                if (entry.EndsWith("/*") || entry.EndsWith("\\*"))
                {
                    var directory = entry.Substring(0, entry.Length - 2);
                    if (Directory.Exists(directory)) result.AddRange(Directory.GetFiles(directory, "*.jar").OrderBy(f => f));
                }
                else result.Add(entry);
            }
            return result;
        }

        public static string JavaExecutable(BridgeOptions options = null)
        {
            options = options ?? _options;
            // options.Java if it is not null, else ELBEVIO_JAVA; a non-empty result is returned
            // without checking that it exists, while JAVA_HOME is used only if its bin/java(.exe)
            // exists, and otherwise the bare name leaves the lookup to the PATH.
            var configured = options.Java ?? Environment.GetEnvironmentVariable("ELBEVIO_JAVA");
            if (!string.IsNullOrEmpty(configured)) return configured;
            var home = Environment.GetEnvironmentVariable("JAVA_HOME");
            if (!string.IsNullOrEmpty(home))
            {
                var candidate = Path.Combine(home, "bin", IsWindows ? "java.exe" : "java");
                if (File.Exists(candidate)) return candidate;
            }
            return "java";
        }

        /// <summary>The bridge jar, copied out of the assembly next to the ELBEVIO installation.</summary>
        public static string BridgeJar()
        {
            // Reads the embedded jar fully into memory; Read may return fewer bytes than asked
            // for, hence the loop.
            using (var stream = typeof(Bridge).Assembly.GetManifestResourceStream("elbevio-bridge.jar")
                ?? throw new BridgeException("elbevio-bridge.jar is missing from the assembly"))
            {
                var bytes = new byte[stream.Length];
                var offset = 0;
                while (offset < bytes.Length) offset += stream.Read(bytes, offset, bytes.Length - offset);

                string hash;
                using (var sha1 = SHA1.Create())
                {
                    // The file name carries the first 12 hex digits of the content's SHA-1, so a
                    // different embedded jar gets a new file, and an existing file with that name
                    // is reused without being read again.
                    hash = BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", "").Substring(0, 12).ToLowerInvariant();
                }
                var directory = Path.Combine(Installer.DefaultHome(), "bridge");
                var jar = Path.Combine(directory, "elbevio-bridge-" + hash + ".jar");
                if (!File.Exists(jar))
                {
                    Directory.CreateDirectory(directory);
                    // each process writes its own temp file first; when another one has already
                    // moved its copy into place, that copy counts as done.
                    var part = jar + "." + Guid.NewGuid().ToString("N") + ".part";
                    File.WriteAllBytes(part, bytes);
                    // File.Move does not overwrite, so losing the race to another process ends in
                    // an IOException that is absorbed while the jar exists; an IOException with no
                    // jar present propagates.
                    try { File.Move(part, jar); }
                    catch (IOException) when (File.Exists(jar)) { File.Delete(part); }
                }
                return jar;
            }
        }

        /// <summary>The java command that would start the bridge - an empty classpath is refused with the hint.</summary>
        public static IList<string> Command(BridgeOptions options = null, int? port = null)
        {
            options = options ?? _options;
            var classpath = ResolveClasspath(options);
            // An empty classpath is refused here, before the bridge jar is extracted or java is
            // started.
            if (classpath.Count == 0)
                throw new BridgeException("ELBEVIO not found: install a build with 'elbevio install' (or Installer.Install()), or point at one with Bridge.Configure(o => o.Classpath = ...), ELBEVIO_CLASSPATH or ELBEVIO_CLASSPATH_FILE");

            // Arguments are ordered as follows: the headless flag, the caller's JVM options, then
            // ELBEVIO_JVM_OPTIONS split on spaces and tabs (quotes are not honoured), then -cp
            // with the bridge jar first, then the main class and an optional --port; e.g.
            // classpath [a.jar] on Linux gives "-cp <bridge jar>:a.jar".
            var command = new List<string> { JavaExecutable(options), "-Djava.awt.headless=true" };
            command.AddRange(options.JvmOptions);
            var environmentOptions = Environment.GetEnvironmentVariable("ELBEVIO_JVM_OPTIONS");
            if (!string.IsNullOrWhiteSpace(environmentOptions)) command.AddRange(environmentOptions.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            command.Add("-cp"); command.Add(string.Join(Path.PathSeparator.ToString(), new[] { BridgeJar() }.Concat(classpath)));
            command.Add("com.elbevio.bridge.Bridge");
            if (port.HasValue) { command.Add("--port"); command.Add(port.Value.ToString(CultureInfo.InvariantCulture)); }
            return command;
        }

        /// <summary>
        /// Starts java with all three standard streams redirected: stdin and stdout carry the
        /// protocol, and stderr goes to the optional log.
        /// </summary>
        private static Process StartProcess(BridgeOptions options)
        {
            var command = Command(options);
            // This ProcessStartInfo constructor takes a single argument string, so the list is
            // joined with QuoteArguments.
            var info = new ProcessStartInfo(command[0], QuoteArguments(command.Skip(1)))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = new UTF8Encoding(false)
            };
            Process process;
            // A java executable that cannot be launched surfaces as Win32Exception and is rethrown
            // with the command name.
            try { process = Process.Start(info) ?? throw new BridgeException("cannot start java"); }
            catch (System.ComponentModel.Win32Exception e) { throw new BridgeException("cannot start java (" + command[0] + "): " + e.Message, e); }

            var logFile = options.LogFile ?? Environment.GetEnvironmentVariable("ELBEVIO_BRIDGE_LOG");
            // The log is opened for appending and made synchronized because ErrorDataReceived is
            // raised on a thread-pool thread; without a log, stderr is still read and dropped, so
            // the child does not stall on a full pipe.
            TextWriter logWriter = string.IsNullOrEmpty(logFile) ? null : TextWriter.Synchronized(new StreamWriter(logFile, true) { AutoFlush = true });
            // A null Data marks the end of stderr, and the log writer is closed then.
            process.ErrorDataReceived += delegate(object _, DataReceivedEventArgs e) { if (e.Data != null) logWriter?.WriteLine(e.Data); else logWriter?.Dispose(); };
            process.BeginErrorReadLine();
            return process;
        }

        // ---------------------------------------------------------------- plumbing

        private static readonly object StaticLock = new object();
        /// <summary>
        /// Shared options changed by Configure and read by the static helpers when no options are
        /// passed.
        /// </summary>
        private static BridgeOptions _options = new BridgeOptions();
        /// <summary>
        /// The lazily created shared instance, guarded by StaticLock.
        /// </summary>
        private static Bridge _default;

        private readonly Process _process;
        private readonly TcpClient _tcp;
        private readonly StreamReader _reader;
        private readonly StreamWriter _writer;
        /// <summary>
        /// Serialises whole round-trips: Request and Dispose take it, so only one thread at a time
        /// reads or writes the streams.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Handles released from any thread without the lock, waiting to be sent in one batch
        /// before the next request.
        /// </summary>
        private readonly ConcurrentQueue<int> _released = new ConcurrentQueue<int>();
        /// <summary>
        /// Callback functions keyed by the id sent to Java in a proxy request, looked up by
        /// Dispatch.
        /// </summary>
        private readonly ConcurrentDictionary<long, Func<IList<object>, object>> _callbacks = new ConcurrentDictionary<long, Func<IList<object>, object>>();
        /// <summary>
        /// Responses read while waiting for a different id, held until the Exchange for their id
        /// collects them.
        /// </summary>
        private readonly Dictionary<long, Dictionary<string, object>> _pending = new Dictionary<long, Dictionary<string, object>>();
        /// <summary>
        /// Incremented before use, so the first request id is 2; id 0 is used only by the close
        /// message.
        /// </summary>
        private long _nextId = 1;
        /// <summary>
        /// Also incremented before use, so the first proxy gets callback id 2.
        /// </summary>
        private long _nextCallback = 1;
        /// <summary>
        /// The first error thrown by a void callback during the current round-trip; Request takes
        /// and clears it atomically.
        /// </summary>
        private Exception _callbackError;
        private bool _disposed;

        /// <summary>
        /// Infers Windows from the directory separator.
        /// </summary>
        internal static bool IsWindows { get { return Path.DirectorySeparatorChar == '\\'; } }

        /// <summary>Joins arguments the way the C runtime will split them again.</summary>
        internal static string QuoteArguments(IEnumerable<string> args)
        {
            var builder = new StringBuilder();
            foreach (var argument in args)
            {
                if (builder.Length > 0) builder.Append(' ');
                // An argument with no space, tab or quote is passed as is; any other argument,
                // including the empty string (which becomes ""), is quoted.
                if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0) builder.Append(argument);
                else
                {
                    builder.Append('"');
                    int slashes = 0;
                    foreach (var c in argument)
                    {
                        // Backslashes are counted and written only once the next character is
                        // known: before a quote they are doubled plus one escaping backslash,
                        // before anything else they stay literal, e.g. a\"b becomes "a\\\"b".
                        if (c == '\\') slashes++;
                        else
                        {
                            builder.Append('\\', c == '"' ? slashes * 2 + 1 : slashes);
                            slashes = 0;
                            builder.Append(c);
                        }
                    }
                    // Trailing backslashes are doubled so they do not escape the closing quote,
                    // e.g. x y\ becomes "x y\\".
                    builder.Append('\\', slashes * 2);
                    builder.Append('"');
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Idempotent and taken under the instance lock, so it waits for any round-trip in progress
        /// before closing.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed) return;
                _disposed = true;
                // Sends close with id 0 as a raw line; a broken pipe or an already closed writer
                // is ignored.
                try { _writer.Write("{\"id\":0,\"op\":\"close\"}\n"); _writer.Flush(); } catch (IOException) { } catch (ObjectDisposedException) { }
                if (_process != null)
                {
                    // Closing stdin gives the child end of input; it then has five seconds to exit
                    // before it is killed.
                    try { _writer.Dispose(); if (!_process.WaitForExit(5000)) _process.Kill(); }
                    catch (InvalidOperationException) { }
                    _process.Dispose();
                }
                _tcp?.Dispose();
            }
        }

        // ---------------------------------------------------------------- published API

        /// <summary>One round-trip; Java exceptions are re-thrown.</summary>
        public object Request(IDictionary<string, object> request)
        {
            // Same round-trip with the decoded outputs thrown away.
            IList<byte[]> outputs;
            return Request(request, out outputs);
        }

        /// <summary>
        /// One round-trip; the outputs are the "out" entries of the response, decoded. References
        /// released since the last round-trip are sent to the bridge first.
        /// </summary>
        public object Request(IDictionary<string, object> request, out IList<byte[]> outputs)
        {
            Dictionary<string, object> response;
            lock (_sync)
            {
                // Everything that touches the streams happens under _sync; error handling and
                // decoding below run after the lock is released.
                if (_disposed) throw new BridgeException("the ELBEVIO bridge is closed");
                // Pending releases go as their own round-trip ahead of the request, and that reply
                // is discarded.
                if (!_released.IsEmpty)
                {
                    var handles = new List<object>();
                    int handle;
                    while (_released.TryDequeue(out handle)) handles.Add(handle);
                    Exchange(new Dictionary<string, object> { ["op"] = "release", ["refs"] = handles });
                }
                response = Exchange(request);
            }
            object error;
            // An error map in the response becomes a JavaException that carries the Java class,
            // hierarchy, causes and trace.
            if (response.TryGetValue("error", out error) && error is IDictionary<string, object> errorMap)
                throw JavaException.FromResponse(errorMap);

            outputs = new List<byte[]>();
            object outValue;
            // Each "out" entry is base64 text decoded to bytes; a non-string entry yields null, so
            // every entry keeps its position.
            if (response.TryGetValue("out", out outValue) && outValue is IList)
                foreach (var entry in (IList)outValue) outputs.Add(entry is string ? Convert.FromBase64String((string)entry) : null);
            // A failure from a void callback is raised only after the whole response has been
            // read, which keeps the stream in step, and it takes precedence over the result.
            var failure = Interlocked.Exchange(ref _callbackError, null);
            if (failure != null) throw new CallbackException(failure);

            object result;
            // A missing "result" decodes to null.
            return Decode(response.TryGetValue("result", out result) ? result : null);
        }

        /// <summary>Sends one request and waits for its response; callbacks from Java that arrive meanwhile are answered.</summary>
        private Dictionary<string, object> Exchange(IDictionary<string, object> request)
        {
            // The id is added to a copy of the request, so the caller's dictionary is left
            // unchanged.
            var id = Interlocked.Increment(ref _nextId);
            var envelope = new Dictionary<string, object>(request) { ["id"] = id };
            try
            {
                // One JSON object followed by LF per message, flushed at once since AutoFlush is
                // off.
                _writer.Write(Json.Write(envelope, Encode));
                _writer.Write('\n');
                _writer.Flush();
            }
            catch (IOException e) { throw new BridgeException("the ELBEVIO bridge is gone (ELBEVIO_BRIDGE_LOG shows its output)", e); }

            for (;;)
            {
                Dictionary<string, object> pending;
                // A nested Exchange started by a callback may already have stored the reply for
                // this id, so the stored replies are checked before reading more.
                if (_pending.TryGetValue(id, out pending)) { _pending.Remove(id); return pending; }
                string line;
                try { line = _reader.ReadLine(); }
                catch (IOException e) { throw new BridgeException("the ELBEVIO bridge closed the connection", e); }
                // End of stream means the bridge exited or dropped the connection.
                if (line == null) throw new BridgeException("the ELBEVIO bridge closed the connection (ELBEVIO_BRIDGE_LOG shows its output)");

                var message = Json.Parse(line) as Dictionary<string, object>;
                // Lines that do not parse to a JSON object are skipped.
                if (message == null) continue;
                // A message with a numeric "callback" is a call from Java; it is handled before
                // the id check, and the wait then continues with the next line.
                if (message.TryGetValue("callback", out object callbackNumber) && callbackNumber is long)
                {
                    Dispatch((long)callbackNumber, message); // Java asks us to call back
                    continue;
                }
                object answered;
                if (message.TryGetValue("id", out answered) && answered is long)
                {
                    var answeredNumber = (long)answered;
                    if (answeredNumber == id) return message;
                    // Replies for other ids are stored for later; messages without a numeric id
                    // are dropped.
                    _pending[answeredNumber] = message; // not for us - keep it
                }
            }
        }

        /// <summary>
        /// Runs on the thread waiting in Exchange, so callbacks execute while _sync is held and may
        /// make requests of their own on that thread, since the lock is reentrant. For a void
        /// callback an unknown id is ignored, and once an error is stored, further void callbacks
        /// in the same round-trip are skipped.
        /// </summary>
        private void Dispatch(long callbackId, Dictionary<string, object> message)
        {
            // Missing or non-list args give an empty argument list.
            var rawArgs = message.TryGetValue("args", out object args) && args is IList<object> list ? list : new List<object>();
            var decoded = rawArgs.Select(Decode).ToList();
            object callNumber;

            // The reply carries op "reply" and the same call number, and it is written at once,
            // outside the request id sequence.
            if (message.TryGetValue("call", out callNumber) && callNumber is long)
            {
                // a synchronous callback: Java is blocked and waiting for the value
                var response = new Dictionary<string, object> { ["op"] = "reply", ["call"] = (long)callNumber };
                // Any exception, including an unknown callback id, is sent back as "TypeName:
                // message" instead of being thrown here.
                try
                {
                    if (!_callbacks.TryGetValue(callbackId, out var callback)) throw new InvalidOperationException("unknown callback " + callbackId);
                    response["result"] = callback(decoded);
                }
                catch (Exception e) { response["error"] = e.GetType().Name + ": " + e.Message; }
                _writer.Write(Json.Write(response, Encode));
                _writer.Write('\n');
                _writer.Flush();
            }
            else if (_callbacks.TryGetValue(callbackId, out var callback) && _callbackError == null)
            {
                // a void one: the first error is kept and thrown when the current request returns
                try { callback(decoded); }
                catch (Exception e) { _callbackError = e; }
            }
        }

        // ---------------------------------------------------------------- Java objects

        public JavaObject New(string javaClass, params object[] args)
        {
            // The decoded result must be a JavaObject; any other value makes the cast throw
            // InvalidCastException.
            return (JavaObject)Request(new Dictionary<string, object> { ["op"] = "new", ["class"] = javaClass, ["args"] = args });
        }

        public object Call(JavaObject target, string method, params object[] args)
        {
            // target.Handle identifies the object on the Java side.
            return Request(new Dictionary<string, object> { ["op"] = "call", ["ref"] = target.Handle, ["method"] = method, ["args"] = args });
        }

        /// <summary>A method that writes into output arguments: the outputs are what it wrote.</summary>
        public object Call(JavaObject target, string method, object[] args, out IList<byte[]> outputs)
        {
            return Request(new Dictionary<string, object> { ["op"] = "call", ["ref"] = target.Handle, ["method"] = method, ["args"] = args }, out outputs);
        }

        public object CallStatic(string javaClass, string method, params object[] args)
        {
            return Request(new Dictionary<string, object> { ["op"] = "static", ["class"] = javaClass, ["method"] = method, ["args"] = args });
        }

        public object CallStatic(string javaClass, string method, object[] args, out IList<byte[]> outputs)
        {
            return Request(new Dictionary<string, object> { ["op"] = "static", ["class"] = javaClass, ["method"] = method, ["args"] = args }, out outputs);
        }

        /// <summary>An instance field (the value of a JavaObject) or a static one (the class name as a string).</summary>
        public object GetField(object target, string field)
        {
            var op = new Dictionary<string, object> { ["op"] = "get", ["field"] = field };
            // A JavaObject target addresses an instance field by its handle; any other target must
            // be a string class name, or the cast throws.
            if (target is JavaObject java) op["ref"] = java.Handle; else op["class"] = (string)target;
            return Request(op);
        }

        public void SetField(object target, string field, object value)
        {
            var op = new Dictionary<string, object> { ["op"] = "set", ["field"] = field, ["value"] = value };
            if (target is JavaObject java) op["ref"] = java.Handle; else op["class"] = (string)target;
            Request(op);
        }

        /// <summary>A Java object implementing javaInterface whose methods call back into this code (they return null).</summary>
        public JavaObject Proxy(string javaInterface, Action<IList<object>> callback)
        {
            // Wraps the action so that Java receives null as every return value.
            return Proxy(javaInterface, args => { callback(args); return null; });
        }

        /// <summary>The result goes back to Java.</summary>
        public JavaObject Proxy(string javaInterface, Func<IList<object>, object> callback)
        {
            // The callback is registered before the proxy request, so a call arriving during that
            // request can already be dispatched.
            var id = Interlocked.Increment(ref _nextCallback);
            _callbacks[id] = callback;
            return (JavaObject)Request(new Dictionary<string, object> { ["op"] = "proxy", ["interface"] = javaInterface, ["callback"] = id });
        }

        /// <summary>True when the object's class (or one of its superclasses/interfaces) has that name.</summary>
        public bool IsInstanceOf(JavaObject target, string javaClass)
        {
            // Only a result equal to boolean true counts; any other reply gives false.
            return Equals(Request(new Dictionary<string, object> { ["op"] = "instanceof", ["ref"] = target.Handle, ["class"] = javaClass }), true);
        }

        /// <summary>A Java class by name.</summary>
        public JavaClass Class(string name)
        {
            return new JavaClass(this, name);
        }

        // ---------------------------------------------------------------- wire model

        internal void Release(int handle) { if (!_disposed) _released.Enqueue(handle); }

        /// <summary>byte[] and streams go over as base64, wrappers walk to their object, the rest is plain JSON.</summary>
        private object Encode(object value)
        {
            switch (value)
            {
                case JavaObject java: return new Dictionary<string, object> { ["$ref"] = java.Handle };
                case JavaWrapper wrapper: return new Dictionary<string, object> { ["$ref"] = wrapper.Java.Handle };
                case byte[] bytes: return new Dictionary<string, object> { ["$bytes"] = Convert.ToBase64String(bytes) };
                case Output output: return new Dictionary<string, object> { ["$out"] = output.Index };
                case Stream stream:
                    // A stream is read from its current position to the end and sent whole as
                    // $bytes; it is not rewound or closed here.
                    using (var buffer = new MemoryStream()) { stream.CopyTo(buffer); return new Dictionary<string, object> { ["$bytes"] = Convert.ToBase64String(buffer.ToArray()) }; }
                // Absolute URIs go as AbsoluteUri and relative ones as originally written; files
                // and directories go as their full path.
                case Uri uri: return uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
                case FileSystemInfo file: return file.FullName;
                default: return value;
            }
        }

        /// <summary>
        /// Reverses Encode on parsed JSON, recursing through maps and lists and turning tagged maps
        /// into JavaObject or byte[].
        /// </summary>
        internal object Decode(object value)
        {
            switch (value)
            {
                case Dictionary<string, object> map when map.TryGetValue("$ref", out var reference):
                    // The handle arrives as a long and is narrowed to int; a missing or non-string
                    // class becomes "", and enum holds the constant's name when one is sent.
                    return new JavaObject(this, (int)(long)reference, (map.TryGetValue("class", out var name) ? name as string : null) ?? "",
                        map.TryGetValue("enum", out var enumName) ? enumName as string : null);
                // Checked after $ref, so a map with both tags becomes a JavaObject.
                case Dictionary<string, object> map when map.TryGetValue("$bytes", out var bytes):
                    return Convert.FromBase64String((string)bytes);
                case Dictionary<string, object> map:
                    return map.ToDictionary(kv => kv.Key, kv => Decode(kv.Value));
                case List<object> list:
                    return list.Select(Decode).ToList();
                default:
                    return value;
            }
        }
    }
}
