/*
 * Represents a PDF specification target, such as a plain PDF version or a conformance profile, as
 * a wrapper over a Java object. Named specs are read from Java static constants; others are looked
 * up by label or id, copied with the constructor, or built with Combine and WithMinimumVersion.
 * Instance queries report which conformance family a spec belongs to and what it allows or
 * requires. Every property and query goes to Java on each call, and nothing is cached in this
 * class. AreCompatible checks three specs together in one static call.
 */
using System.Security.Cryptography.X509Certificates;
namespace ElbevioNet
{
    [JavaClassName(JavaName)]
    public class PdfSpec : JavaWrapper
    {
        internal new const string JavaName = "com.elbevio.PdfSpec";
        protected internal PdfSpec(JavaObject java, JavaWrapper.Wrap wrap) : base(java) {}
        /// <summary>
        /// Builds a new Java object by passing an existing spec to NewObject along with the class
        /// name, unlike the protected constructor, which wraps a JavaObject it is given.
        /// </summary>
        public PdfSpec(PdfSpec spec) : base(JavaWrapper.NewObject(JavaName, spec)) {}
        /// <summary>
        /// Each constant property calls StaticConstant on every read and converts the result, so a
        /// caller that reads one repeatedly, for example in a loop, can keep it in a local instead.
        /// The list runs from plain PDF versions through PDF/A and PDF/UA levels to the ZUGFeRD and
        /// Factur-X variants.
        /// </summary>
        public static PdfSpec PDF_1_0 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_0")); } }
        public static PdfSpec PDF_1_1 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_1")); } }
        public static PdfSpec PDF_1_2 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_2")); } }
        public static PdfSpec PDF_1_3 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_3")); } }
        public static PdfSpec PDF_1_4 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_4")); } }
        public static PdfSpec PDF_1_5 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_5")); } }
        public static PdfSpec PDF_1_6 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_6")); } }
        public static PdfSpec PDF_1_7 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7")); } }
        public static PdfSpec PDF_1_7_1 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_1")); } }
        public static PdfSpec PDF_1_7_2 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_2")); } }
        public static PdfSpec PDF_1_7_3 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_3")); } }
        public static PdfSpec PDF_1_7_4 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_4")); } }
        public static PdfSpec PDF_1_7_5 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_5")); } }
        public static PdfSpec PDF_1_7_6 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_6")); } }
        public static PdfSpec PDF_1_7_7 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_7")); } }
        public static PdfSpec PDF_1_7_8 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_8")); } }
        public static PdfSpec PDF_1_7_9 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_9")); } }
        public static PdfSpec PDF_1_7_10 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_10")); } }
        public static PdfSpec PDF_1_7_11 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_1_7_11")); } }
        public static PdfSpec PDF_2_0 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDF_2_0")); } }
        /// <summary>
        /// These names follow PDF/A part and level labels; for example, PDFA_2B stands for
        /// PDF/A-2b.
        /// </summary>
        public static PdfSpec PDFA_1A { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_1A")); } }
        public static PdfSpec PDFA_1B { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_1B")); } }
        public static PdfSpec PDFA_2A { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_2A")); } }
        public static PdfSpec PDFA_2B { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_2B")); } }
        public static PdfSpec PDFA_2U { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_2U")); } }
        public static PdfSpec PDFA_3A { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_3A")); } }
        public static PdfSpec PDFA_3B { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_3B")); } }
        public static PdfSpec PDFA_3U { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_3U")); } }
        public static PdfSpec PDFA_4 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_4")); } }
        public static PdfSpec PDFA_4E { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFA_4E")); } }
        public static PdfSpec PDFUA_1 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFUA_1")); } }
        public static PdfSpec PDFUA_2 { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "PDFUA_2")); } }
        public static PdfSpec ZUGFeRD { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "ZUGFeRD")); } }
        public static PdfSpec ZUGFeRD_a { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "ZUGFeRD_a")); } }
        public static PdfSpec FacturX { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "FacturX")); } }
        public static PdfSpec FacturX_a { get { return Conv.To<PdfSpec>(JavaWrapper.StaticConstant(JavaName, "FacturX_a")); } }
        /// <summary>
        /// Name, Id and Xid read and write Java fields named 'name', 'id' and 'xid' through
        /// GetField and SetField, rather than calling Java accessor methods. A value assigned here
        /// is handed to SetField on this wrapper.
        /// </summary>
        public string Name { get { return Conv.To<string>(GetField("name")); } set { SetField("name", value); } }
        public int Id { get { return Conv.To<int>(GetField("id")); } set { SetField("id", value); } }
        public int Xid { get { return Conv.To<int>(GetField("xid")); } set { SetField("xid", value); } }
        /// <summary>
        /// Combine and WithMinimumVersion return the Java result converted to PdfSpec, so callers
        /// should continue with the returned value rather than assume this instance was changed.
        /// </summary>
        public PdfSpec Combine(PdfSpec spec)
        {
            return Conv.To<PdfSpec>(Invoke("combine", spec));
        }
        public PdfSpec WithMinimumVersion(PdfSpec version)
        {
            return Conv.To<PdfSpec>(Invoke("withMinimumVersion", version));
        }
        /// <summary>
        /// The IsPdfa and IsPdfua predicates each make one Java call, named like the method with a
        /// lowercase first letter, and convert the answer to bool. None of them reads Name, Id or
        /// Xid on this side.
        /// </summary>
        public bool IsPdfa()
        {
            return Conv.To<bool>(Invoke("isPdfa"));
        }
        public bool IsPdfa1()
        {
            return Conv.To<bool>(Invoke("isPdfa1"));
        }
        public bool IsPdfa1a()
        {
            return Conv.To<bool>(Invoke("isPdfa1a"));
        }
        public bool IsPdfa1b()
        {
            return Conv.To<bool>(Invoke("isPdfa1b"));
        }
        public bool IsPdfa2()
        {
            return Conv.To<bool>(Invoke("isPdfa2"));
        }
        public bool IsPdfa3()
        {
            return Conv.To<bool>(Invoke("isPdfa3"));
        }
        public bool IsPdfa12()
        {
            return Conv.To<bool>(Invoke("isPdfa12"));
        }
        public bool IsPdfa12a()
        {
            return Conv.To<bool>(Invoke("isPdfa12a"));
        }
        public bool IsPdfa2u()
        {
            return Conv.To<bool>(Invoke("isPdfa2u"));
        }
        public bool IsPdfa123()
        {
            return Conv.To<bool>(Invoke("isPdfa123"));
        }
        public bool IsPdfa123a()
        {
            return Conv.To<bool>(Invoke("isPdfa123a"));
        }
        public bool IsPdfa23()
        {
            return Conv.To<bool>(Invoke("isPdfa23"));
        }
        public bool IsPdfa23a()
        {
            return Conv.To<bool>(Invoke("isPdfa23a"));
        }
        public bool IsPdfa23b()
        {
            return Conv.To<bool>(Invoke("isPdfa23b"));
        }
        public bool IsPdfa23u()
        {
            return Conv.To<bool>(Invoke("isPdfa23u"));
        }
        public bool IsPdfa123b()
        {
            return Conv.To<bool>(Invoke("isPdfa123b"));
        }
        public bool IsPdfa4e()
        {
            return Conv.To<bool>(Invoke("isPdfa4e"));
        }
        public bool IsPdfa4f()
        {
            return Conv.To<bool>(Invoke("isPdfa4f"));
        }
        public bool IsPdfa4()
        {
            return Conv.To<bool>(Invoke("isPdfa4"));
        }
        public bool IsPdfa1234()
        {
            return Conv.To<bool>(Invoke("isPdfa1234"));
        }
        public bool IsPdfa234()
        {
            return Conv.To<bool>(Invoke("isPdfa234"));
        }
        public bool IsPdfua()
        {
            return Conv.To<bool>(Invoke("isPdfua"));
        }
        public bool IsPdfua1()
        {
            return Conv.To<bool>(Invoke("isPdfua1"));
        }
        public bool IsPdfua2()
        {
            return Conv.To<bool>(Invoke("isPdfua2"));
        }
        /// <summary>
        /// The Allows and Requires queries from here on work the same way, with one Java call per
        /// query, so a caller can check each feature against a spec before producing output.
        /// </summary>
        public bool AllowsTransparency()
        {
            return Conv.To<bool>(Invoke("allowsTransparency"));
        }
        public bool AllowsAttachments()
        {
            return Conv.To<bool>(Invoke("allowsAttachments"));
        }
        public bool AllowsDocLevelAttachments()
        {
            return Conv.To<bool>(Invoke("allowsDocLevelAttachments"));
        }
        public bool AllowsEncryption()
        {
            return Conv.To<bool>(Invoke("allowsEncryption"));
        }
        public bool AllowsPdfForms()
        {
            return Conv.To<bool>(Invoke("allowsPdfForms"));
        }
        public bool RequiresTagging()
        {
            return Conv.To<bool>(Invoke("requiresTagging"));
        }
        public bool RequiresColorspace()
        {
            return Conv.To<bool>(Invoke("requiresColorspace"));
        }
        public bool RequiresMetadata()
        {
            return Conv.To<bool>(Invoke("requiresMetadata"));
        }
        public bool RequiresOutputInternet()
        {
            return Conv.To<bool>(Invoke("requiresOutputInternet"));
        }
        public bool AllowsExternalHyperlinking()
        {
            return Conv.To<bool>(Invoke("allowsExternalHyperlinking"));
        }
        public bool RequiresReliableUnicodeSemantics()
        {
            return Conv.To<bool>(Invoke("requiresReliableUnicodeSemantics"));
        }
        public bool HasPdfVersion()
        {
            return Conv.To<bool>(Invoke("hasPdfVersion"));
        }
        /// <summary>
        /// The label getter and the int getters below each make a separate Java call, so reading
        /// several of them on one spec costs one round trip per getter.
        /// </summary>
        public string GetPdfVersionLabel()
        {
            return Conv.To<string>(Invoke("getPdfVersionLabel"));
        }
        public int GetPdfExtLevel()
        {
            return Conv.To<int>(Invoke("getPdfExtLevel"));
        }
        public int GetPdfaVersion()
        {
            return Conv.To<int>(Invoke("getPdfaVersion"));
        }
        public int GetPdfuaVersion()
        {
            return Conv.To<int>(Invoke("getPdfuaVersion"));
        }
        /// <summary>
        /// A static check that takes three specs, in the order named by the parameters pdf, pdfa1
        /// and pdfa2, and returns the Java 'areCompatible' answer as bool.
        /// </summary>
        public static bool AreCompatible(PdfSpec pdf, PdfSpec pdfa1, PdfSpec pdfa2)
        {
            return Conv.To<bool>(JavaWrapper.InvokeStatic(JavaName, "areCompatible", pdf, pdfa1, pdfa2));
        }
        public static PdfSpec GetByLabel(string label)
        {
            // GetByLabel and GetInstance each pass a label to their own Java static method. They
            // are separate calls, and this wrapper does not make one fall back to the other.
            return Conv.To<PdfSpec>(JavaWrapper.InvokeStatic(JavaName, "getByLabel", label));
        }
        public static PdfSpec GetInstance(string label)
        {
            return Conv.To<PdfSpec>(JavaWrapper.InvokeStatic(JavaName, "getInstance", label));
        }
        public static PdfSpec GetByID(int id)
        {
            return Conv.To<PdfSpec>(JavaWrapper.InvokeStatic(JavaName, "getByID", id));
        }
        /// <summary>
        /// Returns a single string from Java rather than a list, so callers that need separate
        /// keywords must split it themselves.
        /// </summary>
        public static string ListKeywords()
        {
            return Conv.To<string>(JavaWrapper.InvokeStatic(JavaName, "listKeywords"));
        }
    }
}
