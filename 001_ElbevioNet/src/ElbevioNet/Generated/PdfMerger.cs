/*
 * Drives a PDF merge through a Java merger object that the public constructor creates by class
 * name. AddSource registers each input as bytes, a file or a stream, with an optional password,
 * and returns a PdfMergeSource for that input. EncryptOutput, MergeOutlines, Info and
 * LanguageFromSource set output options and return a PdfMerger, so they can be chained. Sources
 * and options reach Java as each method is called. One of the Merge overloads or MergeToBytes then
 * produces the output. Each member makes a single call to the Java method of the same name with a
 * lowercase first letter.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfMerger : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.merge.PdfMerger";
        protected internal PdfMerger(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public PdfMerger() : base(JavaWrapper.NewObject(JavaName)) {}
        public PdfMergeSource AddSource(byte[] pdfBytes)
        {
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfBytes));
        }
        public PdfMergeSource AddSource(byte[] pdfBytes, string password)
        {
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfBytes, password));
        }
        public PdfMergeSource AddSource(FileInfo pdfFile)
        {
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfFile));
        }
        public PdfMergeSource AddSource(FileInfo pdfFile, string password)
        {
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfFile, password));
        }
        public PdfMergeSource AddSource(Stream pdfStream)
        {
            // The input stream goes through plain Invoke, unlike Merge(Stream), which uses
            // InvokeWithStreams for its output stream.
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfStream));
        }
        public PdfMergeSource AddSource(Stream pdfStream, string password)
        {
            return Conv.To<PdfMergeSource>(Invoke("addSource", pdfStream, password));
        }
        public PdfMerger EncryptOutput(string userPassword, string ownerPassword)
        {
            return Conv.To<PdfMerger>(Invoke("encryptOutput", userPassword, ownerPassword));
        }
        public PdfMerger EncryptOutput(PdfEncryptorOptions options)
        {
            return Conv.To<PdfMerger>(Invoke("encryptOutput", options));
        }
        public PdfMerger MergeOutlines(bool enabled)
        {
            return Conv.To<PdfMerger>(Invoke("mergeOutlines", enabled));
        }
        public PdfMerger Info(string key, string value)
        {
            return Conv.To<PdfMerger>(Invoke("info", key, value));
        }
        public PdfMerger LanguageFromSource(int sourceIndex)
        {
            return Conv.To<PdfMerger>(Invoke("languageFromSource", sourceIndex));
        }
        public void Merge(Stream @out)
        {
            // Only this overload uses InvokeWithStreams, with the Stream cast to OutputStreamArg.
            // The FileInfo overload hands its file to plain Invoke.
            InvokeWithStreams("merge", (OutputStreamArg)@out);
        }
        public void Merge(FileInfo outputFile)
        {
            Invoke("merge", outputFile);
        }
        public byte[] MergeToBytes()
        {
            // Returns the merged output as a byte array instead of writing it to a file or stream.
            return Conv.To<byte[]>(Invoke("mergeToBytes"));
        }
    }
}
