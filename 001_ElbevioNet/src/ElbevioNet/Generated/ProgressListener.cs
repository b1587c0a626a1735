/*
 * Wraps a Java progress listener. The static int properties give stage codes read from Java
 * constants on each access, and ProgressUpdate forwards four values to the Java 'progressUpdate'
 * method. The stage names run from the start of conversion through reading, parsing, layout,
 * page-break alignment, table-of-contents generation, rendering and writing to the end of
 * conversion. Separate codes cover the RTF and DOCX pre-render steps. There is no public
 * constructor, so an instance has to come from other code that holds a Java listener.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class ProgressListener : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.ProgressListener";
        protected internal ProgressListener(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        public static int CONVERSION_BEGIN { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "CONVERSION_BEGIN")); } }
        public static int MAIN_DOC_READ { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "MAIN_DOC_READ")); } }
        public static int HTML_PARSED { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "HTML_PARSED")); } }
        public static int RENDERER_TREE_BUILT { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "RENDERER_TREE_BUILT")); } }
        public static int HTML_LAYOUT_IN_PROGRESS { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "HTML_LAYOUT_IN_PROGRESS")); } }
        public static int HTML_LAYOUT_DONE { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "HTML_LAYOUT_DONE")); } }
        public static int PAGEBREAKS_ALIGNED { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "PAGEBREAKS_ALIGNED")); } }
        public static int TOC_GENERATED { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "TOC_GENERATED")); } }
        public static int DOC_RENDER_IN_PROGRESS { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "DOC_RENDER_IN_PROGRESS")); } }
        public static int DOC_WRITE_BEGIN { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "DOC_WRITE_BEGIN")); } }
        public static int CONVERSION_END { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "CONVERSION_END")); } }
        public static int RTF_PRE_RENDER_DONE { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "RTF_PRE_RENDER_DONE")); } }
        public static int DOCX_PRE_RENDER_DONE { get { return Conv.To<int>(JavaWrapper.StaticConstant(JavaName, "DOCX_PRE_RENDER_DONE")); } }
        /// <summary>
        /// Calling this from .NET sends the update into the Java listener through Invoke; nothing
        /// on the .NET side is notified by it.
        /// </summary>
        public void ProgressUpdate(int arg0, int arg1, string arg2, long arg3)
        {
            Invoke("progressUpdate", arg0, arg1, arg2, arg3);
        }
    }
}
