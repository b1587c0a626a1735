/*
 * Offers static entry points to the Java optimizer; every public member is static and calls the
 * Java static 'optimize' method through InvokeStatic. The input can be bytes, a FileInfo or a
 * Stream, optionally with a PdfOptimizerOptions, and the returned object is converted to a
 * PdfOptimizeResult. Overloads without options pass fewer arguments rather than a default options
 * object, so the defaults are whatever the Java side applies. The last two overloads also take an
 * output stream or file.
 */
using System.Security.Cryptography.X509Certificates;
using System.IO;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfOptimizer : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.optimizer.PdfOptimizer";
        protected internal PdfOptimizer(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public static PdfOptimizeResult Optimize(byte[] pdfBytes)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", pdfBytes));
        }
        public static PdfOptimizeResult Optimize(byte[] pdfBytes, PdfOptimizerOptions options)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", pdfBytes, options));
        }
        public static PdfOptimizeResult Optimize(FileInfo pdfFile)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", pdfFile));
        }
        public static PdfOptimizeResult Optimize(FileInfo pdfFile, PdfOptimizerOptions options)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", pdfFile, options));
        }
        public static PdfOptimizeResult Optimize(Stream @in)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", @in));
        }
        public static PdfOptimizeResult Optimize(Stream @in, PdfOptimizerOptions options)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", @in, options));
        }
        public static PdfOptimizeResult Optimize(byte[] pdfBytes, PdfOptimizerOptions options, Stream @out)
        {
            // This is the only overload that writes to a caller's stream, so it alone uses
            // InvokeStaticWithStreams, with the Stream cast to OutputStreamArg. The Stream input
            // overloads above pass their stream through plain InvokeStatic.
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStaticWithStreams(JavaName, "optimize", pdfBytes, options, (OutputStreamArg)@out));
        }
        public static PdfOptimizeResult Optimize(FileInfo inputFile, PdfOptimizerOptions options, FileInfo outputFile)
        {
            return Conv.To<PdfOptimizeResult>(JavaWrapper.InvokeStatic(JavaName, "optimize", inputFile, options, outputFile));
        }
    }
}
