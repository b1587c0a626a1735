/*
 * Collects settings for PdfOptimizer.Optimize on a Java options object that the public constructor
 * creates. Each setter forwards its argument to the matching Java method (password, encryptOutput,
 * deduplicateContent, linearize) and returns the result as PdfOptimizerOptions, so settings can be
 * chained before the object is passed to Optimize.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfOptimizerOptions : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.optimizer.PdfOptimizer$Options";
        protected internal PdfOptimizerOptions(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public PdfOptimizerOptions() : base(JavaWrapper.NewObject(JavaName)) {}
        public PdfOptimizerOptions Password(string password)
        {
            return Conv.To<PdfOptimizerOptions>(Invoke("password", password));
        }
        public PdfOptimizerOptions EncryptOutput(string userPassword, string ownerPassword)
        {
            // Both EncryptOutput overloads call the Java 'encryptOutput' method and differ only in
            // the arguments they pass.
            return Conv.To<PdfOptimizerOptions>(Invoke("encryptOutput", userPassword, ownerPassword));
        }
        public PdfOptimizerOptions EncryptOutput(PdfEncryptorOptions options)
        {
            return Conv.To<PdfOptimizerOptions>(Invoke("encryptOutput", options));
        }
        public PdfOptimizerOptions DeduplicateContent(bool deduplicateContent)
        {
            return Conv.To<PdfOptimizerOptions>(Invoke("deduplicateContent", deduplicateContent));
        }
        public PdfOptimizerOptions Linearize(bool linearize)
        {
            return Conv.To<PdfOptimizerOptions>(Invoke("linearize", linearize));
        }
    }
}
