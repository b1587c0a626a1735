using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace ElbevioNet {

    /// <summary>
    /// Downloads a ELBEVIO release from the elbevio.com Maven repository, verifies its checksum
    /// and keeps it in a cache directory, returning the path of the jar to hand to the
    /// launcher. Because the version ids pack a patch selector after the release name
    /// the versions cannot be ordered as plain numeric triples.
    /// </summary>
    public static class Installer {
        /// <summary>
        /// The ELBEVIO jars come from Repository. Bouncy Castle always comes from Central.
        /// </summary>
        public const string Repository = "https://elbevio.com/maven2";

        public const string Central = "https://repo1.maven.org/maven2";

        /// <summary>
        /// The Bouncy Castle version fetched alongside the jar.
        /// </summary>
        public const string BouncyCastleVersion = "1.84";

        /// <summary>
        /// The oldest release an unpinned install accepts.
        /// </summary>
        public const string MinimumVersion = "4.2.0";

        private static readonly string[] BouncyCastleArtifacts =
            { "bcprov-jdk18on", "bcpkix-jdk18on", "bcutil-jdk18on" };

        /// <summary>
        /// Accepts ids like 4.2.0, 4.2.0fx3, 4.2.0fx3a1-jakarta and 4.2.0-SNAPSHOT.
        /// </summary>
        private static readonly Regex VersionPattern = new Regex(
            @"^(\d+)\.(\d+)\.(\d+)(?:fx(\d+)(?:a(\d+))?)?(-jakarta)?(-SNAPSHOT)?$");
        private const string GroupPath = "com/elbevio/elbevio";
        private const string ManifestName = "installed.json";

        private static readonly Lazy<HttpClient> Http = new Lazy<HttpClient>(() => {
            HttpClient client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
            client.DefaultRequestHeaders.UserAgent.ParseAdd("elbevio-dotnet");
            return client;
        });

        /// <summary>
        /// The orderable numeric form of a version id: the triple, the fx selector number,
        /// a marker that is 0 when an "a" revision follows, the revision, and a marker that
        /// is 0 for a SNAPSHOT. Null for anything that is not a ELBEVIO version.
        /// </summary>
        public static long[] VersionKey(string version) {
            Match m = VersionPattern.Match(version);
            // Missing groups count as 0. A group too large for long throws OverflowException.
            long Num(int g) { return m.Groups[g].Success ? long.Parse(m.Groups[g].Value) : 0; }
            // "4.2.0fx3a1" gives [4,2,0,3,0,1,1] and "4.2.0fx3" gives [4,2,0,3,1,0,1]. So an "a"
            // revision sorts before the plain fx build, and a SNAPSHOT sorts before the release of
            // the same id. "-jakarta" is not part of the key.
            return m.Success
                ? new[] { Num(1), Num(2), Num(3), Num(4), m.Groups[5].Success ? 0 : 1, Num(5),
                    m.Groups[7].Success ? 0 : 1 }
                : null;
        }

        private static int Compare(long[] a, long[] b) {
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            // When one key is a prefix of the other, the shorter sorts first.
            return a.Length.CompareTo(b.Length);
        }

        /// <summary>
        /// The versions in ascending version order, dropping anything that is not a version.
        /// The repository metadata lists them in the order they were published, so the newest
        /// version is picked on the numeric key and never on the metadata's own order.
        /// </summary>
        public static IList<string> Sort(IEnumerable<string> versions) {
            // OrderBy is stable, so ids with equal keys (a jakarta and a javax variant) keep their
            // input order.
            return versions.Where(v => VersionKey(v) != null)
                .OrderBy(v => VersionKey(v), Comparer<long[]>.Create(Compare)).ToList();
        }

        /// <summary>
        /// The newest version of a major line; releases only unless <paramref name="snapshots"/>,
        /// and the jakarta variant only when so requested.
        /// </summary>
        /// <exception cref="InstallException">The repository has no version on that line.</exception>
        public static string SelectVersion(IEnumerable<string> versions, int major = 4,
                bool snapshots = false, bool jakarta = false) {
            IList<string> candidates = Sort(versions.Where(v => {
                long[] key = VersionKey(v);
                return key != null && key[0] == major
                    && (snapshots || !v.EndsWith("-SNAPSHOT"))
                    && v.Contains("-jakarta") == jakarta;
            }).ToList());
            if (candidates.Count == 0)
                throw new InstallException($"no {major}.* version in the repository");
            // The last one is the newest.
            return candidates[candidates.Count - 1];
        }

        /// <summary>
        /// The version an unpinned install takes: the newest release of the major line that is
        /// at least <paramref name="minimum"/>, else the newest development build of the same
        /// minor line at least that high. snapshots takes the newest version of the major line
        /// including development builds instead; jakarta tries the jakarta variant before the
        /// javax one. Falls back to the newest release of the major line.
        /// </summary>
        /// <exception cref="InstallException">The repository has no version on that line.</exception>
        public static string DefaultVersion(IEnumerable<string> versions, bool snapshots = false,
                bool jakarta = false, string minimum = MinimumVersion) {
            List<string> all = versions.ToList();
            long[] floor = VersionKey(minimum) ??
                throw new ArgumentException("not a version: " + minimum, nameof(minimum));
            // With snapshots, the minimum only fixes the major line; versions below it may still
            // be chosen.
            if (snapshots) return SelectVersion(all, (int) floor[0], snapshots: true, jakarta);
            // jakarta tries the jakarta variant first, then javax. Otherwise only javax is tried.
            bool[] variants = jakarta ? new[] { true, false } : new[] { false };
            foreach (bool variantJakarta in variants) {
                List<string> line = all.Where(v => {
                    long[] key = VersionKey(v);
                    return key != null && key[0] == floor[0] && v.Contains("-jakarta") == variantJakarta;
                }).ToList();
                List<string> released = line.Where(v =>
                    !v.EndsWith("-SNAPSHOT") && Compare(VersionKey(v), floor) >= 0).ToList();
                if (released.Count > 0) return Sort(released).Last();
                List<string> development = line.Where(v => {
                    long[] key = VersionKey(v);
                    // Development builds must share the minimum's minor number. With minimum
                    // 4.2.0, 4.2.5-SNAPSHOT qualifies but 4.3.0-SNAPSHOT does not.
                    return v.EndsWith("-SNAPSHOT") && key[1] == floor[1] && key[2] >= floor[2];
                }).ToList();
                if (development.Count > 0) return Sort(development).Last();
            }
            // This fallback ignores the minimum and throws when the major line has no release.
            return SelectVersion(all, (int) floor[0], snapshots: false, jakarta);
        }

        /// <summary>
        /// The versions the repository lists, in the order its metadata gives them.
        /// </summary>
        public static IList<string> AvailableVersions(string repository = Repository) {
            return VersionsFromMetadata(Fetch($"{repository}/{GroupPath}/maven-metadata.xml"));
        }

        /// <summary>
        /// The versions listed in repository metadata, in the order it gives them.
        /// </summary>
        public static IList<string> VersionsFromMetadata(byte[] metadata) {
            // Every <version> element anywhere in the document is taken, so the list may repeat
            // ids.
            return Xml(metadata).Descendants("version").Select(v => v.Value).ToList();
        }

        /// <summary>
        /// Resolves <paramref name="version"/> ("latest" for <see cref="DefaultVersion"/>, or an
        /// explicit id) against the repository, fetches the jar and optionally its BouncyCastle
        /// dependencies into the cache and records the choice in the cache's manifest.
        /// Returns the jar's path.
        /// </summary>
        public static string Install(string version = "latest", InstallOptions options = null) {
            options = options ?? new InstallOptions();
            string home = options.Home ?? DefaultHome();
            // Only "latest" is resolved. Any other id is used as given, without checking that it
            // exists.
            if (version == "latest")
                version = DefaultVersion(AvailableVersions(options.Repository),
                    options.Snapshots, options.Jakarta);
            // A SNAPSHOT id costs one extra fetch, to find its timestamped file name.
            string jarName = JarName(version, options.Repository);
            string jarPath = Path.Combine(home, jarName);
            Download($"{options.Repository}/{GroupPath}/{version}/{jarName}", jarPath, options);
            var libs = new List<string>();
            if (options.BouncyCastle) {
                foreach (string artifact in BouncyCastleArtifacts) {
                    string name = $"{artifact}-{BouncyCastleVersion}.jar";
                    Download($"{Central}/org/bouncycastle/{artifact}/{BouncyCastleVersion}/{name}",
                        Path.Combine(home, "lib", name), options);
                    // Recorded relative to home with '/' separators. InstalledClasspath converts
                    // them back.
                    libs.Add($"lib/{name}");
                }
            }
            // Keys already in the manifest are kept; only these are overwritten.
            var manifest = Manifest(home);
            manifest["version"] = version;
            manifest["jar"] = jarName;
            manifest["libs"] = libs;
            manifest["repository"] = options.Repository;
            manifest["installed"] = DateTime.UtcNow.ToString("o");
            File.WriteAllText(Path.Combine(home, ManifestName),
                System.Text.Json.JsonSerializer.Serialize(manifest, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
            if (!options.Quiet) Console.Error.WriteLine($"ELBEVIO {version}: {jarPath}");
            return jarPath;
        }

        /// <summary>
        /// The cache directory: the ELBEVIO_HOME environment variable, else a elbevio-dotnet folder
        /// in the user's local application data (Windows) or XDG cache directory.
        /// </summary>
        public static string DefaultHome() {
            string home = Environment.GetEnvironmentVariable("ELBEVIO_HOME");
            if (!string.IsNullOrEmpty(home)) return home;
            if (Bridge.IsWindows)
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "elbevio-dotnet");
            string cache = Environment.GetEnvironmentVariable("XDG_CACHE_HOME");
            if (string.IsNullOrEmpty(cache))
                cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cache");
            return Path.Combine(cache, "elbevio-dotnet");
        }

        /// <summary>
        /// The installed jar's path from the <paramref name="home"/> manifest, or Null when there
        /// is none or its file has gone.
        /// </summary>
        public static string InstalledJar(string home = null) {
            home = home ?? DefaultHome();
            object jar;
            // A missing or unreadable manifest yields null.
            string jarName = Manifest(home).TryGetValue("jar", out jar) ? jar as string : null;
            string path = jarName == null ? null : Path.Combine(home, jarName);
            return path != null && File.Exists(path) ? path : null;
        }

        /// <summary>
        /// The installed jar and the dependency jars recorded with it that exist, for the
        /// runtime to load. Empty when there is no installed jar.
        /// </summary>
        public static IList<string> InstalledClasspath(string home = null) {
            home = home ?? DefaultHome();
            string jar = InstalledJar(home);
            if (jar == null) return new List<string>();
            var paths = new List<string> { jar };
            object libs;
            if (Manifest(home).TryGetValue("libs", out libs) && libs is IEnumerable<object> relative)
                paths.AddRange(relative.Select(l => Path.Combine(home, (l?.ToString() ?? "").Replace('/', Path.DirectorySeparatorChar))).Where(File.Exists));
            return paths;
        }

        /// <summary>
        /// The installed version, or Null when there is none.
        /// </summary>
        public static string InstalledVersion(string home = null) {
            home = home ?? DefaultHome();
            object value;
            // A version is reported only while its jar still exists.
            return InstalledJar(home) != null && Manifest(home).TryGetValue("version", out value)
                ? value as string : null;
        }

        private static string JarName(string version, string repository) {
            if (!version.EndsWith("-SNAPSHOT")) return $"elbevio-{version}.jar";
            XDocument doc = Xml(Fetch($"{repository}/{GroupPath}/{version}/maven-metadata.xml"));
            // The main jar is the snapshotVersion with extension jar, no classifier and a value.
            XElement sv = doc.Descendants("snapshotVersion").FirstOrDefault(e =>
                (string) e.Element("extension") == "jar"
                && string.IsNullOrEmpty((string) e.Element("classifier"))
                && !string.IsNullOrEmpty((string) e.Element("value")));
            if (sv != null) return $"elbevio-{(string) sv.Element("value")}.jar";
            string timestamp = (string) doc.Descendants("timestamp").FirstOrDefault();
            string build = (string) doc.Descendants("buildNumber").FirstOrDefault();
            if (!string.IsNullOrEmpty(timestamp) && !string.IsNullOrEmpty(build))
                return $"elbevio-{version.Substring(0, version.Length - "-SNAPSHOT".Length)}-{timestamp}-{build}.jar";
            throw new InstallException("no jar listed for " + version);
        }

        /// <summary>
        /// Fetches an artifact into the cache unless a file is already there, checking the
        /// fetched bytes against the sha1 published next to the artifact: a mismatch is
        /// reported rather than cached. Force refetches regardless.
        /// </summary>
        private static void Download(string url, string path, InstallOptions options) {
            // An existing file is reused as it is unless Force is set.
            if (!options.Force && File.Exists(path)) return;
            if (!options.Quiet) Console.Error.WriteLine("downloading " + url);
            byte[] data = Fetch(url);
            byte[] sha = Fetch(url + ".sha1");
            // A .sha1 file may hold "hash  filename", so only the first token is used.
            string expected = Encoding.ASCII.GetString(sha).Trim().Split(' ')[0].ToLowerInvariant();
            string actual;
            using (SHA1 sha1 = SHA1.Create())
                actual = BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            if (expected.Length > 0 && actual != expected)
                throw new InstallException($"checksum mismatch for {url}: {actual} != {expected}");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Writing to ".part" and then moving means the final path never holds a half-written
            // file. The old file is deleted first because File.Move does not replace an existing
            // one.
            string part = path + ".part";
            File.WriteAllBytes(part, data);
            if (File.Exists(path)) File.Delete(path);
            File.Move(part, path);
        }

        private static byte[] Fetch(string url) {
            try {
                // The call blocks on the async request. The client's timeout is 5 minutes.
                using (HttpResponseMessage response = Http.Value.GetAsync(url).GetAwaiter().GetResult()) {
                    if (!response.IsSuccessStatusCode)
                        throw new InstallException($"cannot download {url} (HTTP {(int) response.StatusCode})");
                    return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            } catch (HttpRequestException e) {
                throw new InstallException("cannot download " + url + ": " + e.Message, e);
            }
        }

        private static XDocument Xml(byte[] data) {
            try {
                using (MemoryStream stream = new MemoryStream(data))
                    return XDocument.Load(stream);
            } catch (XmlException e) {
                throw new InstallException("invalid repository metadata", e);
            }
        }

        private static Dictionary<string, object> Manifest(string home) {
            string path = Path.Combine(home, ManifestName);
            // A missing manifest, or one that is not a JSON object, reads as empty.
            if (!File.Exists(path)) return new Dictionary<string, object>();
            try {
                return Json.Parse(File.ReadAllText(path)) as Dictionary<string, object>
                       ?? new Dictionary<string, object>();
            } catch (System.Text.Json.JsonException) {
                return new Dictionary<string, object>();
            }
        }
    }
}
