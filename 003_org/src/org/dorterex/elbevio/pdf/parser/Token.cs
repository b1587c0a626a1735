using System;

namespace org.dorterex.elbevio.pdf.parser
{
    /// <summary>
    /// Constructors set only kind and image. Position and link fields keep their defaults (0 or
    /// null) until assigned.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// An integer that describes the kind of this token.
        /// </summary>
        public int kind;

        /// <summary>
        /// The string image of the token.
        /// </summary>
        public string image;

        /// <summary>The line and column where the token starts.</summary>
        public int beginLine, beginColumn;

        /// <summary>
        /// A reference to the next regular (non-special) token from the input
        /// stream.  If this is the last token from the input stream, or if the
        /// token manager has not read tokens beyond this one, this field is
        /// set to <code>null</code>.  This is true only if this token is also a
        /// regular token. Otherwise, see below for a description of the
        /// contents of this field.
        /// </summary>
        public Token next;

        /// <summary>
        /// This field is used to access special tokens that occur prior to this
        /// token, but after the immediately preceding regular (non-special) token.
        /// If there are no such special tokens, this field is set to <code>null</code>.
        /// When there are more than one such special token, this field refers
        /// to the last of these special tokens, which in turn refers to the next
        /// previous special token through its specialToken field, and so on
        /// until the first special token (whose specialToken field is null).
        /// The next fields of special tokens refer to other special tokens that
        /// immediately follow it (without an intervening regular token).  If there
        /// is no such token, this field is null.
        /// </summary>
        public Token specialToken;

        /// <summary>
        /// An optional attribute value of the Token.
        /// Any subclass of Token that actually wants to return a non-null value can
        /// override this property as appropriate.
        /// </summary>
        public virtual Object Value
        {
            // Always null here, so tokens from newToken never carry a value.
            get { return null; }
        }

        /// <summary>
        /// No-argument constructor
        /// </summary>
        public Token() { }

        /// <summary>
        /// Constructs a new token of the specified Kind.
        /// </summary>
        public Token(int kind)
            : this(kind, null)
        { }

        /// <summary>
        /// Constructs a new token for the specified Image and Kind.
        /// </summary>
        public Token(int kind, String image)
        {
            this.kind = kind;
            this.image = image;
        }

        /// <summary>
        /// Returns the image.
        /// </summary>
        public override string ToString()
        {
            // Null for tokens built from a kind alone.
            return image;
        }

        /// <summary>
        /// Returns a new Token object of the given kind and image.
        /// </summary>
        public static Token newToken(int ofKind, String image)
        {
            // Both newToken overloads end here and always yield a plain Token, never a subclass.
            return new Token(ofKind, image);
        }

        public static Token newToken(int ofKind)
        {
            return newToken(ofKind, null);
        }
    }
}
