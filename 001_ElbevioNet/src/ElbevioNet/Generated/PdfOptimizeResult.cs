/*
 * Reports the outcome of PdfOptimizer.Optimize. GetOptimizedPdf returns the output bytes, and the
 * other getters return byte and object counts for input and output, plus counts of removed and
 * duplicate objects. There is no public constructor, and each getter makes a new Java call every
 * time it is used.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfOptimizeResult : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.pdf.optimizer.PdfOptimizeResult";
        protected internal PdfOptimizeResult(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public byte[] GetOptimizedPdf()
        {
            return Conv.To<byte[]>(Invoke("getOptimizedPdf"));
        }
        public int GetInputByteCount()
        {
            return Conv.To<int>(Invoke("getInputByteCount"));
        }
        public int GetOutputByteCount()
        {
            return Conv.To<int>(Invoke("getOutputByteCount"));
        }
        public int GetInputObjectCount()
        {
            return Conv.To<int>(Invoke("getInputObjectCount"));
        }
        public int GetOutputObjectCount()
        {
            return Conv.To<int>(Invoke("getOutputObjectCount"));
        }
        public int GetRemovedObjectCount()
        {
            return Conv.To<int>(Invoke("getRemovedObjectCount"));
        }
        public int GetDuplicateObjectCount()
        {
            return Conv.To<int>(Invoke("getDuplicateObjectCount"));
        }
    }
}
