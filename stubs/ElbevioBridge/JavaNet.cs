// Stands in for java.net.URL, java.io.File and java.net.URI as ElbevioNet's Runtime.ToUrl uses them: a location
// that looks like a URL becomes `new URL(location)`, a path `new File(path).toURI().toURL()`. The URL handed to
// com.elbevio.ELBEVIO.readHTML is what the engine reads.
using System;
using System.IO;

namespace ElbevioBridge
{
    [Java("java.net.URL", "java.lang.Object", "java.io.Serializable")]
    internal sealed class JavaUrl
    {
        // the protocols a JVM has handlers for
        private static readonly string[] Protocols = { "http", "https", "ftp", "file", "jar" };

        public JavaUrl(string spec)
        {
            var colon = spec.IndexOf(':');
            if (colon <= 0) throw new JavaThrowable("java.net.MalformedURLException", "no protocol: " + spec);
            var protocol = spec.Substring(0, colon).ToLowerInvariant();
            if (Array.IndexOf(Protocols, protocol) < 0) throw new JavaThrowable("java.net.MalformedURLException", "unknown protocol: " + protocol);
            if (!Uri.TryCreate(spec, UriKind.Absolute, out var uri)) throw new JavaThrowable("java.net.MalformedURLException", spec);
            Uri = uri;
        }

        internal JavaUrl(Uri uri)
        {
            Uri = uri;
        }

        internal Uri Uri { get; }

        public override string ToString() => Uri.AbsoluteUri;

        public override bool Equals(object other) => other is JavaUrl url && url.Uri.Equals(Uri);

        public override int GetHashCode() => Uri.GetHashCode();
    }

    [Java("java.net.URI", "java.lang.Object", "java.lang.Comparable", "java.io.Serializable")]
    internal sealed class JavaUri
    {
        internal JavaUri(Uri uri)
        {
            Uri = uri;
        }

        internal Uri Uri { get; }

        public JavaUrl ToURL() => new JavaUrl(Uri);

        public override string ToString() => Uri.AbsoluteUri;

        public override bool Equals(object other) => other is JavaUri uri && uri.Uri.Equals(Uri);

        public override int GetHashCode() => Uri.GetHashCode();
    }

    [Java("java.io.File", "java.lang.Object", "java.lang.Comparable", "java.io.Serializable")]
    internal sealed class JavaFile
    {
        private readonly string _path;

        public JavaFile(string path)
        {
            _path = path;
        }

        /// <summary>file: URI of the absolute path; a directory's ends with a slash.</summary>
        public JavaUri ToURI()
        {
            var absolute = Path.GetFullPath(_path);
            if (Directory.Exists(absolute) && !absolute.EndsWith(Path.DirectorySeparatorChar)) absolute += Path.DirectorySeparatorChar;
            return new JavaUri(new Uri(absolute));
        }

        public override string ToString() => _path;

        public override bool Equals(object other) => other is JavaFile file && file._path == _path;

        public override int GetHashCode() => _path.GetHashCode();
    }
}
