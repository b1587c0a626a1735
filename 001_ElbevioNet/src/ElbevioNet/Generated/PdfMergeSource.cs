/*
 * Wraps one input registered on a PdfMerger; SelectPages sends a page-range string to the Java
 * 'selectPages' method and returns the result as a PdfMergeSource, so calls can be chained.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfMergeSource : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.merge.PdfMergeSource";
        protected internal PdfMergeSource(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public PdfMergeSource SelectPages(string pageRange)
        {
            return Conv.To<PdfMergeSource>(Invoke("selectPages", pageRange));
        }
    }
}
