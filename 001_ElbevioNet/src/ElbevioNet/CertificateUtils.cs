using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ElbevioNet;
using SD = System.Drawing;
using SDI = System.IO;
using SSEC = System.Security.Cryptography;
using SSEC1 = System.Security.Cryptography.X509Certificates;

namespace ElbevioNet {
	/// <summary>ELBEVIO certificate loading helpers.</summary>
[JavaClassName("com.elbevio.pdf.sign.CertificateUtils")]
	public class CertificateUtils : JavaWrapper {
		internal new const string JavaName = "com.elbevio.pdf.sign.CertificateUtils";

		/// <summary>Internal constructor used to wrap a JVM object.</summary>
		protected internal CertificateUtils(JavaObject java, Wrap wrap) : base(java) { }



		/// <summary>Loads a certificate chain and private key from a PKCS#12 file</summary>
		/// <returns>populated <c>SigningIdentity</c></returns>
public static SigningIdentity LoadFromPkcs12(SDI.FileInfo keystoreFile, String password) {
// The password crosses to the JVM as a list of one-character strings (see Chars), not as one
// string.
var __result = InvokeStatic(JavaName, "loadFromPkcs12", new object[]{keystoreFile, Chars(password)});
return Conv.To<SigningIdentity>(__result);
}

		/// <summary>Loads a certificate chain and private key from a PKCS#12 stream</summary>
		/// <returns>populated <c>SigningIdentity</c></returns>
public static SigningIdentity LoadFromPkcs12(SDI.Stream keystore, String password, String alias) {
var __result = InvokeStatic(JavaName, "loadFromPkcs12", new object[]{keystore, Chars(password), alias});
return Conv.To<SigningIdentity>(__result);
}

		
/// <summary>
/// Wraps a .NET X509Certificate2 (with its private key) as a ELBEVIO SigningIdentity.
/// The wrapper's JVM signs, so the key is exported as a temporary PKCS#12 protected by
/// a random password, which the JVM then loads. For non-exportable keys use
/// <c>ForRemoteKey</c> instead.
/// </summary>
public static SigningIdentity FromCertificate(X509Certificate2 certificate, X509Certificate2[] chain = null) {
    if (certificate == null) { throw new ArgumentNullException("certificate"); }
    if (!certificate.HasPrivateKey) {
        throw new ArgumentException("the certificate has no private key", "certificate");
    }
    // 24 random bytes encode to a 32-character Base64 password with no padding. It exists only for
    // this call, to protect the temporary PKCS#12 handed to the JVM.
    byte[] keyBytes = new byte[24];
    using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) { rng.GetBytes(keyBytes); }
    string password = Convert.ToBase64String(keyBytes);

    // The leaf certificate goes in first. A null chain is treated as empty.
    X509Certificate2Collection collection = new X509Certificate2Collection(certificate);
    foreach (X509Certificate2 link in chain ?? new X509Certificate2[0]) {
        // Chain entries with the same DER bytes as the leaf are skipped, so the leaf is not
        // exported twice.
        if (!System.Linq.Enumerable.SequenceEqual(link.RawData, certificate.RawData)) { collection.Add(link); }
    }
    byte[] pfx;
    try {
        // Export throws CryptographicException when the private key cannot be exported. It is
        // rethrown as NotSupportedException with the original as inner exception.
        pfx = collection.Export(X509ContentType.Pfx, password);
    } catch (CryptographicException e) {
        throw new NotSupportedException(
            "the wrapper's JVM signs with the key, which cannot be exported: " + e.Message, e);
    }
    // The alias is null here, so which entry the JVM picks is left to the Java loader.
    return LoadFromPkcs12(new System.IO.MemoryStream(pfx), password, null);
}

/// <summary>
/// Creates a ELBEVIO SigningIdentity whose key lives elsewhere. The signer callback is invoked
/// with datagram bytes and a digest-algorithm name; it returns the signature,
/// which ELBEVIO wraps into the CMS SignedData. The JVM calls back into .NET; the key never
/// leaves the signing process.
/// </summary>
public static SigningIdentity ForRemoteKey(X509Certificate2[] certificateChain,
                                           Func<byte[], string, byte[]> sign) {
    // The certificate chain is not checked here; ToJava throws ArgumentException when it is null
    // or empty.
    if (sign == null) { throw new ArgumentNullException("sign"); }
    // The proxy casts the first argument to byte[] and the second to string. Other types raise
    // InvalidCastException inside the callback. The callback's return value goes back to the JVM
    // as the signature.
    JavaObject remote = ElbevioNet.Java.Proxy("com.elbevio.pdf.sign.RemoteSigner",
        args => sign((byte[]) args[0], (string) args[1]));
    var result = InvokeStatic(JavaName, "forRemoteKey", new object[] { ToJava(certificateChain), remote });
    return Conv.To<SigningIdentity>(result);
}

/// <summary>
/// Each UTF-16 char becomes one entry, so a surrogate pair gives two entries. Null stays null, and
/// an empty string gives an empty list.
/// </summary>
internal static List<object> Chars(string s) {
    return s == null ? null : s.Select(c => (object) c.ToString()).ToList();
}

internal static List<object> ToJava(X509Certificate2[] certificates) {
    if (certificates == null || certificates.Length == 0) {
        throw new ArgumentException("no certificates", "certificates");
    }
    // One X.509 factory is reused for every certificate. Each certificate is sent as its DER
    // RawData, and the order of the input array is kept.
    JavaObject factory = (JavaObject) ElbevioNet.Java.Class("java.security.cert.CertificateFactory")
        .Call("getInstance", "X.509");
    return certificates
        .Select(c => factory.Call("generateCertificate", c.RawData))
        .ToList();
}

/// <summary>
/// A null or non-enumerable argument gives an empty array, never null. Each element must be a
/// JavaObject whose getEncoded returns byte[].
/// </summary>
internal static X509Certificate2[] FromJava(object certificates) {
    var list = certificates as IEnumerable;
    return list == null ? new X509Certificate2[0] : list.Cast<object>()
        .Select(c => new X509Certificate2(
            (byte[]) ((JavaObject) c).Call("getEncoded"))).ToArray();
}}
}
