// Stands in for the JVM program `com.elbevio.bridge.Bridge --port PORT` that ElbevioNet's Bridge talks to
// (Bridge.Command passes --port); here it serves this repository's engine on 127.0.0.1:PORT until stopped.
// ElbevioNet reaches it through ELBEVIO_BRIDGE=tcp://127.0.0.1:PORT (or Bridge.Configure(o => o.Server = ...)).
using System;
using System.Globalization;
using System.Threading;
using ElbevioBridge;

var port = -1;
for (var i = 0; i < args.Length; i++)
    if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[++i], NumberStyles.None, CultureInfo.InvariantCulture, out var p) && p <= 65535)
        port = p;
if (port < 0)
{
    Console.Error.WriteLine("usage: ElbevioBridge --port PORT");
    return 2;
}

using var server = BridgeServer.Start(port);
Console.WriteLine("ELBEVIO bridge stand-in listening on tcp://127.0.0.1:" + server.Port);
var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
stop.Wait();
return 0;
