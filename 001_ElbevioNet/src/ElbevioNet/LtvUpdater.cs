/*
 * Passes a signed PDF, its CMS signature, a certificate chain and LtvOptions to the Java static
 * method addLtv, and returns the byte array it produces.
 */
using System.Security.Cryptography.X509Certificates;

namespace ElbevioNet
{
  [JavaClassName("com.elbevio.pdf.sign.ltv.LtvUpdater")]
  public class LtvUpdater : JavaWrapper
  {
    internal const string JavaName = "com.elbevio.pdf.sign.ltv.LtvUpdater";

    protected internal LtvUpdater(JavaObject java, Wrap wrap) : base(java) { }

    public static byte[] AddLtv(byte[] signedPdf, byte[] cmsSignature, X509Certificate2[] certificateChain, LtvOptions options)
    {
      // Only the certificate chain is converted, by CertificateUtils.ToJava; the other arguments
      // are passed as given.
      return Conv.To<byte[]>(InvokeStatic(JavaName, "addLtv", signedPdf, cmsSignature, CertificateUtils.ToJava(certificateChain), options));
    } //AddLtv

  } //LtvUpdater
} //ElbevioNet
