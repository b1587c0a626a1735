/*
 * Wraps a Java page-size object with a width, a height and a rotated flag, and exposes the Java
 * class's predefined sizes, such as A4, LETTER and ArchA, as static properties. Each static
 * property fetches the named Java constant through StaticConstant on every read. GetInstance finds
 * a size by a name string on the Java side. The instance properties read and write Java fields
 * directly, while Rotate, MmWidth and MmHeight return what the Java methods of those names
 * compute.
 */
namespace ElbevioNet {
  [JavaClassName("com.elbevio.PageSize")]
  public class PageSize : JavaWrapper {
    internal const string JavaName = "com.elbevio.PageSize";

    /// <summary>
    /// Wraps an existing Java object rather than constructing a new one.
    /// </summary>
    protected internal PageSize(JavaObject java, Wrap wrap) : base(java) {}

    /// <summary>
    /// Width comes before height; the overload without Units leaves the choice of unit to the Java
    /// two-argument constructor.
    /// </summary>
    public PageSize(float width, float height, Units units) : base(NewObject("com.elbevio.PageSize", width, height, units)) {}

    public PageSize(float width, float height) : base(NewObject("com.elbevio.PageSize", width, height)) {}

    /// <summary>
    /// Each constant getter makes a fresh StaticConstant call using the exact Java field name as a
    /// string, so a misspelled or wrongly cased name is not caught by the compiler.
    /// </summary>
    public static PageSize B5 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "B5"));
      }
    } //B5

    public static PageSize B4 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "B4"));
      }
    } //B4

    public static PageSize JIS_B5 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "JIS_B5"));
      }
    } //JIS_B5

    public static PageSize JIS_B4 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "JIS_B4"));
      }
    } //JIS_B4

    public static PageSize A10 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A10"));
      }
    } //A10

    public static PageSize A9 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A9"));
      }
    } //A9

    public static PageSize A8 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A8"));
      }
    } //A8

    public static PageSize A7 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A7"));
      }
    } //A7

    public static PageSize A6 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A6"));
      }
    } //A6

    public static PageSize A5 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A5"));
      }
    } //A5

    public static PageSize A4 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A4"));
      }
    } //A4

    public static PageSize A3 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A3"));
      }
    } //A3

    public static PageSize A2 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A2"));
      }
    } //A2

    public static PageSize A1 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A1"));
      }
    } //A1

    public static PageSize A0 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "A0"));
      }
    } //A0

    /// <summary>
    /// ISOB0 to ISOB5 are separate Java constants from B4, B5, JIS_B4 and JIS_B5 above; the values
    /// each one holds are set on the Java side.
    /// </summary>
    public static PageSize ISOB5 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB5"));
      }
    } //ISOB5

    public static PageSize ISOB4 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB4"));
      }
    } //ISOB4

    public static PageSize ISOB3 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB3"));
      }
    } //ISOB3

    public static PageSize ISOB2 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB2"));
      }
    } //ISOB2

    public static PageSize ISOB1 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB1"));
      }
    } //ISOB1

    public static PageSize ISOB0 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ISOB0"));
      }
    } //ISOB0

    public static PageSize HALFLETTER {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "HALFLETTER"));
      }
    } //HALFLETTER

    public static PageSize LETTER {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "LETTER"));
      }
    } //LETTER

    public static PageSize TABLOID {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "TABLOID"));
      }
    } //TABLOID

    public static PageSize LEDGER {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "LEDGER"));
      }
    } //LEDGER

    public static PageSize NOTE {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "NOTE"));
      }
    } //NOTE

    public static PageSize LEGAL {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "LEGAL"));
      }
    } //LEGAL

    /// <summary>
    /// The architectural series runs from ArchA through ArchE, plus ArchE1, and each one is a
    /// separate lookup.
    /// </summary>
    public static PageSize ArchA {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchA"));
      }
    } //ArchA

    public static PageSize ArchB {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchB"));
      }
    } //ArchB

    public static PageSize ArchC {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchC"));
      }
    } //ArchC

    public static PageSize ArchD {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchD"));
      }
    } //ArchD

    public static PageSize ArchE {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchE"));
      }
    } //ArchE

    public static PageSize ArchE1 {
      get {
        return Conv.To<PageSize>(StaticConstant(JavaName, "ArchE1"));
      }
    } //ArchE1

    /// <summary>
    /// Width and Height get and set the Java fields directly; from this side, setting one changes
    /// neither the other nor the rotated flag.
    /// </summary>
    public float Width {
      get {
        return Conv.To<float>(GetField("width"));
      }

      set {
        SetField("width", value);
      }
    } //Width

    public float Height {
      get {
        return Conv.To<float>(GetField("height"));
      }

      set {
        SetField("height", value);
      }
    } //Height

    /// <summary>
    /// Writing Rotated here changes only the Java boolean field, not Width or Height.
    /// </summary>
    public bool Rotated {
      get {
        return Conv.To<bool>(GetField("rotated"));
      }

      set {
        SetField("rotated", value);
      }
    } //Rotated

    /// <summary>
    /// The rotation is done in Java and the result is converted back to PageSize; whether it is a
    /// new object is decided there.
    /// </summary>
    public PageSize Rotate() {
      return Conv.To<PageSize>(Invoke("rotate"));
    } //Rotate

    /// <summary>
    /// MmWidth and MmHeight return the Java side's millimetre figures, and no conversion is done
    /// here.
    /// </summary>
    public float MmWidth() {
      return Conv.To<float>(Invoke("mmWidth"));
    } //MmWidth

    public float MmHeight() {
      return Conv.To<float>(Invoke("mmHeight"));
    } //MmHeight

    /// <summary>
    /// The name is passed unchanged, with no trimming, case folding or null check on this side, and
    /// the Java getInstance does the matching.
    /// </summary>
    public static PageSize GetInstance(string name) {
      return Conv.To<PageSize>(InvokeStatic(JavaName, "getInstance", name));
    } //GetInstance

  } //PageSize
} //ElbevioNet
