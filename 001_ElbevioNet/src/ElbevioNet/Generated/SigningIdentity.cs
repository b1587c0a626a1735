/*
 * Exposes the certificates of a Java signing identity as .NET X509Certificate2 values.
 * CertificateUtils.FromJava converts the chain, and the signing certificate is rebuilt from the
 * bytes that the Java certificate's 'getEncoded' call returns.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class SigningIdentity : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.sign.CertificateUtils$SigningIdentity";
        protected internal SigningIdentity(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public X509Certificate2[] GetCertificateChain()
        {
            return CertificateUtils.FromJava(Invoke("getCertificateChain"));
        }
        public X509Certificate2 GetSigningCertificate()
        {
            return new X509Certificate2((byte[])((JavaObject)Invoke("getSigningCertificate")).Call("getEncoded"));
        }
    }
}
