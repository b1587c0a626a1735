/*
 * Wraps a Java resource provider so .NET code can query and read resources through it. CanLoad and
 * GetResourceAsStream take a resource name plus a raw JavaObject, and GetResourceAsBytes returns
 * one resource as a byte array. The other methods report the MIME type, encoding, local file and
 * directory status. Mime and Redirected read and write Java fields directly, alongside the
 * separate GetMime method, which calls Java.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class ResourceProvider : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.ResourceProvider";
        protected internal ResourceProvider(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public string Mime { get { return Conv.To<string>(GetField("mime")); } set { SetField("mime", value); } }
        /// <summary>
        /// Redirected is typed as a raw JavaObject, so callers work with it through JavaObject
        /// rather than a dedicated wrapper.
        /// </summary>
        public JavaObject Redirected { get { return Conv.To<JavaObject>(GetField("redirected")); } set { SetField("redirected", value); } }
        public JavaObject GetResourceAsStream(string arg0, JavaObject arg1)
        {
            return Conv.To<JavaObject>(Invoke("getResourceAsStream", arg0, arg1));
        }
        public bool CanLoad(string arg0, JavaObject arg1)
        {
            return Conv.To<bool>(Invoke("canLoad", arg0, arg1));
        }
        public bool DontCache()
        {
            return Conv.To<bool>(Invoke("dontCache"));
        }
        public JavaObject LocalFile()
        {
            return Conv.To<JavaObject>(Invoke("localFile"));
        }
        public void CloseResourceStream()
        {
            Invoke("closeResourceStream");
        }
        public byte[] GetResourceAsBytes(string resource, JavaObject cache)
        {
            return Conv.To<byte[]>(Invoke("getResourceAsBytes", resource, cache));
        }
        public string GetMime()
        {
            return Conv.To<string>(Invoke("getMime"));
        }
        public string GetEncoding()
        {
            return Conv.To<string>(Invoke("getEncoding"));
        }
        public bool IsDirectory()
        {
            return Conv.To<bool>(Invoke("isDirectory"));
        }
    }
}
