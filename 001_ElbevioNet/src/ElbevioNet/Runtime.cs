using System;
using System.Linq;

namespace ElbevioNet
{
    /// <summary>Runtime bootstrap statics.</summary>
    public static class Runtime
    {
        /// <summary>The ELBEVIO version string (e.g. "50194"; empty when not reported).</summary>
        public static string Version => ELBEVIO.GetVersion() ?? "";

        /// <summary>
        /// Downloads, verifies and unpacks the ELBEVIO bundle (and, for "latest", resolves the current
        /// version from Maven metadata); idempotent. Latest is the default; a version is an explicit
        /// opt-in.
        /// </summary>
        public static string Install(string version = "latest", InstallOptions? options = null) =>
            Installer.Install(version, options);

        /// <summary>Lets the caller shape JVM options before the bridge starts. Must precede every call.</summary>
        public static void Configure(Action<BridgeOptions> configure)
        {
            Bridge.Configure(configure);
        }

        private static readonly string[] Formats = new[] { "PDF", "PDFA", "PDFUA" };

        /// <summary>
        /// Whether the bundled layout engines are present, probed by reading a field of the
        /// <c>Constants$LayoutEngine</c> class. The answer is cached per bridge.
        /// </summary>
        public static bool HasLayoutEngines
        {
            get
            {
                var current = Bridge.Default;
                // The probe runs again whenever Bridge.Default is a different instance, so a
                // replaced bridge is never answered from a stale cache.
                if (_hasEngines is null || !ReferenceEquals(_enginesBridge, current))
                {
                    // Only a JavaException counts as "absent". Any other exception propagates and
                    // leaves the cache unset, so the next read probes again.
                    try { current.GetField("com.elbevio.Constants$LayoutEngine", "v42"); _hasEngines = true; }
                    catch (JavaException) { _hasEngines = false; }
                    _enginesBridge = current;
                }
                return _hasEngines.Value;
            }
        }
        private static bool? _hasEngines; private static Bridge? _enginesBridge;

        /// <summary>
        /// Coerces a location string to a <c>java.net.URL</c> handle. The Java side's
        /// <c>howConvert</c> refuses a non-URL string ("How to convert [...] into URL?"), but does
        /// coerce an already-built <c>URL</c> on the association paths
        /// (<c>PD4Constants.addStyle(URL)</c>, <c>addStyle(URL, Object)</c>,
        /// <c>addScriptLib(URL)</c>) — so a style <em>path</em> given as a string never reaches
        /// <c>usin(css : URL)</c>. This resolves the string through <c>java.net.URL</c>/<c>java.io.File</c>.
        /// </summary>
        public static JavaObject ToUrl(string location)
        {
            var looksLikeUrl = System.Text.RegularExpressions.Regex.IsMatch(
                    location, @"^[A-Za-z][A-Za-z0-9+.-]*://|^(file|jar|data):", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                && !System.Text.RegularExpressions.Regex.IsMatch(location, @"^[A-Za-z]:[\\/]");
            if (looksLikeUrl)
                return Bridge.Default.New("java.net.URL", location);
            // Relative paths are resolved against the process working directory, so the resulting
            // URL is always absolute.
            var abs = System.IO.Path.GetFullPath(location);
            var file = Bridge.Default.New("java.io.File", abs);
            // Going through File.toURI percent-encodes characters such as spaces before the URL is
            // built.
            return (JavaObject)Bridge.Default.Call((JavaObject)Bridge.Default.Call(file, "toURI"), "toURL");
        }

        /// <summary>
        /// Validates a PDF-producing policy keyword and returns the corresponding <see cref="PdfSpec"/>,
        /// or <c>null</c> for a bare format keyword (echoed straight to Java). A keyword neither a
        /// format nor a registered policy throws (the native value names the valid ones).
        /// </summary>
        public static PdfSpec? PdfSpecFor(string keyword)
        {
            // Format keywords match case-insensitively, so "pdfa" also returns null.
            if (Formats.Contains(keyword.ToUpperInvariant())) return null;
            // The valid keywords are the single-quoted names in ListKeywords. A null listing
            // yields an empty list, and then every non-format keyword throws.
            var valid = System.Text.RegularExpressions.Regex.Matches(PdfSpec.ListKeywords() ?? "", @"'([^']+)'")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
            if (!valid.Any(k => string.Equals(k, keyword, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException(
                    $"unknown PDF spec '{keyword}'; one of: {string.Join(", ", valid)}", nameof(keyword));
            // The keyword is passed on with the caller's casing, even though it was matched
            // case-insensitively above.
            return PdfSpec.GetInstance(keyword);
        }
    }
}
