/*
 * Tests installing the engine's jar into a temporary home directory from a repository served over
 * loopback HTTP. MavenRepository keeps a dictionary from paths to bytes, which the tests fill
 * before calling Runtime.Install or Installer.Install. A background loop answers each request from
 * that dictionary or with 404. Each InstallTests instance creates its own home and repository and
 * removes both in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using ElbevioNet;
using Xunit;

namespace Elbevio.Tests
{
    /// <summary>A Maven-layout repository served on 127.0.0.1 from a dictionary of paths.</summary>
    public sealed class MavenRepository : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public string Url { get; }

        public MavenRepository()
        {
            // Binding to port 0 makes the system pick a free port, which is read and released so
            // HttpListener can use it in its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/maven2";
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(Serve);
        }

        public void AddJar(string version, byte[] jar, string sha1 = null)
        {
            var path = $"/maven2/com/elbevio/elbevio/{version}/elbevio-{version}.jar";
            Files[path] = jar;
            // The .sha1 file holds the lowercase hex SHA-1 of the jar unless a value is given.
            // Passing one lets a test publish a checksum that does not match.
            Files[path + ".sha1"] = Encoding.ASCII.GetBytes(sha1 ?? Convert.ToHexString(SHA1.HashData(jar)).ToLowerInvariant());
        }

        /// <summary>
        /// The versions are written in the order given, unsorted, so the test decides what the
        /// installer has to choose from.
        /// </summary>
        public void SetVersions(params string[] versions) =>
            Files["/maven2/com/elbevio/elbevio/maven-metadata.xml"] = Encoding.UTF8.GetBytes(
                "<metadata><groupId>com.elbevio</groupId><artifactId>elbevio</artifactId><versioning><versions>"
                + string.Concat(versions.Select(v => $"<version>{v}</version>")) + "</versions></versioning></metadata>");

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose closes the listener, GetContextAsync throws, and returning here
                // ends the loop.
                try { context = await _listener.GetContextAsync(); } catch { return; }
                if (Files.TryGetValue(context.Request.Url.AbsolutePath, out var body))
                    await context.Response.OutputStream.WriteAsync(body);
                else context.Response.StatusCode = 404;
                // Closing the response sends either the written body or the 404 status.
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    public class InstallTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with its own empty home.
        /// </summary>
        private readonly string _home = Directory.CreateTempSubdirectory("elbevio-home").FullName;
        private readonly MavenRepository _repository = new MavenRepository();

        private InstallOptions Options() => new InstallOptions
            { Repository = _repository.Url, Home = _home, BouncyCastle = false, Quiet = true };

        [Fact]
        public void LatestInstallsTheNewestReleaseAndRecordsIt()
        {
            // 4.10.0 is expected even though 5.0.0 is listed. It must also beat 4.2.0 and
            // 4.9.1fx2, which both sort above 4.10.0 as plain strings.
            _repository.SetVersions("4.10.0", "4.2.0", "4.11.0-SNAPSHOT", "5.0.0", "4.9.1fx2", "3.9.9");
            var jar = Encoding.ASCII.GetBytes("PK jar 4.10.0");
            _repository.AddJar("4.10.0", jar);

            var path = Runtime.Install("latest", Options());

            Assert.Equal(Path.Combine(_home, "elbevio-4.10.0.jar"), path);
            Assert.Equal(jar, File.ReadAllBytes(path));
            Assert.Contains("\"version\": \"4.10.0\"", File.ReadAllText(Path.Combine(_home, "installed.json")));
            Assert.Equal("4.10.0", Installer.InstalledVersion(_home));
            Assert.Equal(new[] { path }, Installer.InstalledClasspath(_home));
        }

        [Fact]
        public void AWrongChecksumIsRefusedAndNothingIsInstalled()
        {
            // Forty zeros do not match the SHA-1 of this jar, so the download is refused before
            // anything is recorded.
            _repository.AddJar("4.2.0", Encoding.ASCII.GetBytes("PK jar"), sha1: new string('0', 40));

            var e = Assert.Throws<InstallException>(() => Installer.Install("4.2.0", Options()));

            Assert.Contains("checksum mismatch", e.Message);
            Assert.Null(Installer.InstalledVersion(_home));
            Assert.Empty(Installer.InstalledClasspath(_home));
        }

        [Fact]
        public void TheBridgeCommandRefusesAnEmptyClasspathWithTheInstallHint()
        {
            // An empty classpath is the state before any install, and the message has to point the
            // user to the install command.
            var e = Assert.Throws<BridgeException>(() => Bridge.Command(new BridgeOptions { Classpath = new List<string>() }));

            Assert.Contains("elbevio install", e.Message);
        }

        public void Dispose()
        {
            _repository.Dispose();
            Directory.Delete(_home, true);
        }
    }
}
