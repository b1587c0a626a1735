/*
 * Signs PDFs through a Java signer that the public constructor creates, and every overload takes a
 * SigningIdentity and SigningOptions. The file and stream overloads return nothing and write to
 * the output they are given. The byte-array Sign returns the signed bytes, and SignForResult
 * returns a SignResult wrapper instead.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfSigner : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.sign.PdfSigner";
        protected internal PdfSigner(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public PdfSigner() : base(JavaWrapper.NewObject(JavaName)) {}
        public void Sign(FileInfo inputPdf, FileInfo outputPdf, SigningIdentity identity, SigningOptions options)
        {
            Invoke("sign", inputPdf, outputPdf, identity, options);
        }
        public void Sign(Stream input, Stream output, SigningIdentity identity, SigningOptions options)
        {
            // The input stream is passed as it is; only the output is cast to OutputStreamArg
            // before InvokeWithStreams.
            InvokeWithStreams("sign", input, (OutputStreamArg)output, identity, options);
        }
        public byte[] Sign(byte[] inputPdfBytes, SigningIdentity identity, SigningOptions options)
        {
            return Conv.To<byte[]>(Invoke("sign", inputPdfBytes, identity, options));
        }
        public SignResult SignForResult(byte[] inputPdfBytes, SigningIdentity identity, SigningOptions options)
        {
            return Conv.To<SignResult>(Invoke("signForResult", inputPdfBytes, identity, options));
        }
    }
}
