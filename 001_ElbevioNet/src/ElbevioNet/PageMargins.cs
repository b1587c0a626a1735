/*
 * Wraps a Java margins object with four float edges. The properties read and write the Java fields
 * left, top, right and bottom directly, and each access makes its own call. The flip and rotate
 * methods run on the Java side, and their results are converted back to PageMargins.
 */
namespace ElbevioNet {
  [JavaClassName("com.elbevio.PageMargins")]
  public class PageMargins : JavaWrapper {
    internal const string JavaName = "com.elbevio.PageMargins";

    protected internal PageMargins(JavaObject java, Wrap wrap) : base(java) {}

    /// <summary>
    /// The argument order is left, top, right, bottom; this overload passes no Units, so the Java
    /// four-argument constructor decides the unit.
    /// </summary>
    public PageMargins(float left, float top, float right, float bottom) : base(NewObject("com.elbevio.PageMargins", left, top, right, bottom)) {}

    public PageMargins(float left, float top, float right, float bottom, Units units) : base(NewObject("com.elbevio.PageMargins", left, top, right, bottom, units)) {}

    /// <summary>
    /// This property is looked up through StaticConstant on every get, and nothing is cached here.
    /// </summary>
    public static PageMargins DEFAULT_PAGE_MARGINS {
      get {
        return Conv.To<PageMargins>(StaticConstant(JavaName, "DEFAULT_PAGE_MARGINS"));
      }
    } //DEFAULT_PAGE_MARGINS

    public float Left {
      get {
        return Conv.To<float>(GetField("left"));
      }

      set {
        SetField("left", value);
      }
    } //Left

    public float Top {
      get {
        return Conv.To<float>(GetField("top"));
      }

      set {
        SetField("top", value);
      }
    } //Top

    public float Right {
      get {
        return Conv.To<float>(GetField("right"));
      }

      set {
        SetField("right", value);
      }
    } //Right

    public float Bottom {
      get {
        return Conv.To<float>(GetField("bottom"));
      }

      set {
        SetField("bottom", value);
      }
    } //Bottom

    /// <summary>
    /// Whether the returned margins are a new object or this one is decided by the Java method.
    /// </summary>
    public PageMargins FlipHorizontal() {
      return Conv.To<PageMargins>(Invoke("flipHorizontal"));
    } //FlipHorizontal

    public PageMargins FlipVertical() {
      return Conv.To<PageMargins>(Invoke("flipVertical"));
    } //FlipVertical

    public PageMargins Rotate() {
      return Conv.To<PageMargins>(Invoke("rotate"));
    } //Rotate

  } //PageMargins
} //ElbevioNet
