namespace ElbevioNet
{
    /// <summary>
    /// The cipher applied by the pdf security, <c>com.elbevio.pdf.cos.security.PdfEncryptor.Algorithm</c>.
    /// Constants are the Java enum constants, e.g. <see cref="AES_256"/>.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.cos.security.PdfEncryptor$Algorithm")]
    public class PdfEncryptionAlgorithm : JavaWrapper
    {
        /// <summary>The Java class name of the PdfEncryptionAlgorithm (ELBEVIO.jar).</summary>
        internal const string JavaName = "com.elbevio.pdf.cos.security.PdfEncryptor$Algorithm";

        /// <summary>Wraps an existing PdfEncryptionAlgorithm Java object.</summary>
        protected internal PdfEncryptionAlgorithm(JavaObject java, Wrap wrap) : base(java) { }

        /// <summary>The enum constant name</summary>
        public new string EnumName => base.EnumName;

        /// <summary>RC4 with a 128 bit key.</summary>
        public static PdfEncryptionAlgorithm RC4_128 => Conv.To<PdfEncryptionAlgorithm>(StaticConstant(JavaName, "RC4_128"));

        /// <summary>AES with a 128 bit key.</summary>
        public static PdfEncryptionAlgorithm AES_128 => Conv.To<PdfEncryptionAlgorithm>(StaticConstant(JavaName, "AES_128"));

        /// <summary>AES with a 256 bit key.</summary>
        public static PdfEncryptionAlgorithm AES_256 => Conv.To<PdfEncryptionAlgorithm>(StaticConstant(JavaName, "AES_256"));

        /// <summary>All <c>com.elbevio.pdf.cos.security.PdfEncryptor.Algorithm</c> constants, e.g. <c>AES_128</c> or <c>RC4_128</c></summary>
        public static PdfEncryptionAlgorithm[] Values() => Conv.To<PdfEncryptionAlgorithm[]>(InvokeStatic(JavaName, "values"));

        /// <summary>The given <c>com.elbevio.pdf.cos.security.PdfEncryptor.Algorithm</c> constant.</summary>
        public static PdfEncryptionAlgorithm ValueOf(string name) => Conv.To<PdfEncryptionAlgorithm>(InvokeStatic(JavaName, "valueOf", name));
    }
}
