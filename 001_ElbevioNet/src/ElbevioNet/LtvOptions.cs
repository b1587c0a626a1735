/*
 * Mirrors a Java object that holds long-term-validation settings: fetching revocation data by OCSP
 * and CRL, network timeouts and whether the root certificate is included. Each getter and setter
 * forwards to the Java method of the same name through Invoke and converts the reply with Conv.To.
 * No value is cached on the .NET side, so a read always asks the Java object. LtvUpdater.AddLtv
 * takes an instance as its options argument.
 */
namespace ElbevioNet {
  [JavaClassName("com.elbevio.pdf.sign.ltv.LtvOptions")]
  public class LtvOptions : JavaWrapper {
    internal const string JavaName = "com.elbevio.pdf.sign.ltv.LtvOptions";

    protected internal LtvOptions(JavaObject java, Wrap wrap) : base(java) {}

    /// <summary>
    /// Creates a fresh Java instance by class name, so its starting settings are whatever that Java
    /// constructor sets.
    /// </summary>
    public LtvOptions() : base(NewObject("com.elbevio.pdf.sign.ltv.LtvOptions")) {}

    public bool IsFetchOcsp() {
      return Conv.To<bool>(Invoke("isFetchOcsp"));
    } //IsFetchOcsp

    /// <summary>
    /// Each setter returns the Java setter's reply converted to LtvOptions, which allows chaining
    /// such as new LtvOptions().SetFetchOcsp(true).SetFetchCrl(false).
    /// </summary>
    public LtvOptions SetFetchOcsp(bool fetchOcsp) {
      return Conv.To<LtvOptions>(Invoke("setFetchOcsp", fetchOcsp));
    } //SetFetchOcsp

    public bool IsFetchCrl() {
      return Conv.To<bool>(Invoke("isFetchCrl"));
    } //IsFetchCrl

    public LtvOptions SetFetchCrl(bool fetchCrl) {
      return Conv.To<LtvOptions>(Invoke("setFetchCrl", fetchCrl));
    } //SetFetchCrl

    public bool IsCrlOnlyAsFallback() {
      return Conv.To<bool>(Invoke("isCrlOnlyAsFallback"));
    } //IsCrlOnlyAsFallback

    public LtvOptions SetCrlOnlyAsFallback(bool crlOnlyAsFallback) {
      return Conv.To<LtvOptions>(Invoke("setCrlOnlyAsFallback", crlOnlyAsFallback));
    } //SetCrlOnlyAsFallback

    public int GetConnectTimeoutMillis() {
      return Conv.To<int>(Invoke("getConnectTimeoutMillis"));
    } //GetConnectTimeoutMillis

    /// <summary>
    /// Millisecond values go through with no check here, so zero or negative numbers reach the Java
    /// setter unchanged.
    /// </summary>
    public LtvOptions SetConnectTimeoutMillis(int connectTimeoutMillis) {
      return Conv.To<LtvOptions>(Invoke("setConnectTimeoutMillis", connectTimeoutMillis));
    } //SetConnectTimeoutMillis

    public int GetReadTimeoutMillis() {
      return Conv.To<int>(Invoke("getReadTimeoutMillis"));
    } //GetReadTimeoutMillis

    public LtvOptions SetReadTimeoutMillis(int readTimeoutMillis) {
      return Conv.To<LtvOptions>(Invoke("setReadTimeoutMillis", readTimeoutMillis));
    } //SetReadTimeoutMillis

    public bool IsIncludeRootCertificate() {
      return Conv.To<bool>(Invoke("isIncludeRootCertificate"));
    } //IsIncludeRootCertificate

    public LtvOptions SetIncludeRootCertificate(bool includeRootCertificate) {
      return Conv.To<LtvOptions>(Invoke("setIncludeRootCertificate", includeRootCertificate));
    } //SetIncludeRootCertificate

  } //LtvOptions
} //ElbevioNet
