// Stands in for the listening part of the Java bridge (com.elbevio.bridge.Bridge --port PORT): it accepts
// connections on 127.0.0.1 and gives each one its own Session (its own objects), so that a client that has
// sent "close" (ElbevioNet's Bridge.Shutdown) can connect again and start afresh.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ElbevioBridge
{
    public sealed class BridgeServer : IDisposable
    {
        private readonly TcpListener _listener;

        private BridgeServer(TcpListener listener)
        {
            _listener = listener;
        }

        /// <summary>The port listened on (the one given, or the free one picked for 0).</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) and serves each connection on its own thread.</summary>
        public static BridgeServer Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var server = new BridgeServer(listener);
            new Thread(server.Accept) { IsBackground = true, Name = "bridge-accept" }.Start();
            return server;
        }

        private void Accept()
        {
            for (;;)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                new Thread(() =>
                {
                    using (client)
                    {
                        try { new Session(client.GetStream()).Run(); }
                        catch (System.IO.IOException) { } // the client went away
                        catch (Exception e) { Console.Error.WriteLine("bridge session ended: " + e); }
                    }
                }) { IsBackground = true, Name = "bridge-session" }.Start();
            }
        }

        public void Dispose() => _listener.Stop();
    }
}
