namespace ElbevioNet
{
    /// <summary>
    /// This is a builder. Each setter returns the options converted back from the Java result, so
    /// calls can be chained.
    /// </summary>
    [JavaClassName("com.elbevio.pdf.cos.security.PdfEncryptor$Options")]
    public class PdfEncryptorOptions : JavaWrapper
    {
        /// <summary>The Java class name of the PdfEncryptorOptions (ELBEVIO.jar).</summary>
        internal const string JavaName = "com.elbevio.pdf.cos.security.PdfEncryptor$Options";

        /// <summary>Wraps an existing PdfEncryptorOptions Java object.</summary>
        protected internal PdfEncryptorOptions(JavaObject java, Wrap wrap) : base(java) { }

        /// <summary>
        /// Constructs a new, empty PdfEncryptorOptions.
        /// </summary>
        public PdfEncryptorOptions() : base(NewObject(JavaName)) { }

        /// <summary>
        /// Sets the user password.
        /// </summary>
        public PdfEncryptorOptions UserPassword(string userPassword) => Conv.To<PdfEncryptorOptions>(Invoke("userPassword", userPassword));

        /// <summary>
        /// Sets the owner password.
        /// </summary>
        public PdfEncryptorOptions OwnerPassword(string ownerPassword) => Conv.To<PdfEncryptorOptions>(Invoke("ownerPassword", ownerPassword));

        /// <summary>
        /// The algorithm is one of the PdfEncryptionAlgorithm constants, e.g. AES_256, passed to
        /// Java as its wrapped object.
        /// </summary>
        public PdfEncryptorOptions Algorithm(PdfEncryptionAlgorithm algorithm) => Conv.To<PdfEncryptorOptions>(Invoke("algorithm", algorithm));

        /// <summary>
        /// what the reader can do with the given file:
        /// see PdfEncryptor.PERMISSION_XXX constants
        /// </summary>
        public PdfEncryptorOptions Permissions(int permissions) => Conv.To<PdfEncryptorOptions>(Invoke("permissions", permissions));
    }
}
