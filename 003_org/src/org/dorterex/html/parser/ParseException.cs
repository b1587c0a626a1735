namespace org.dorterex.html.parser {
    using System;
    using System.Text;
    using Token = org.dorterex.elbevio.pdf.parser.Token;

    /// <summary>
    /// Exception raised on a parse error. When built by the three-argument constructor, Message is
    /// composed from the parser's token state instead of a fixed string.
    /// </summary>
    public class ParseException : System.Exception {
        /// <summary> This constructor is used by the method "generateParseException"
        /// in the generated parser.  Calling this constructor generates
        /// a new object of this type with the fields "currentToken",
        /// "expectedTokenSequences", and "tokenImage" set.  The boolean
        /// flag "specialConstructor" is also set to true to indicate that
        /// this constructor was used to create this object.
        /// This constructor calls its super class with the empty string
        /// to force the "toString" method of parent class "Throwable" to
        /// print the error message in the form:
        /// ParseException: <result of getMessage>
        /// </summary>
        public ParseException(Token currentTokenVal, int[][] expectedTokenSequencesVal, System.String[] tokenImageVal)
            : base("") {
            // Every constructor sets eol, because Message uses it both between lines and inside
            // the expected list.
            eol = System.Environment.NewLine;
            specialConstructor = true;
            currentToken = currentTokenVal;
            expectedTokenSequences = expectedTokenSequencesVal;
            tokenImage = tokenImageVal;
        }

        /// <summary> The following constructors are for use by you for whatever
        /// purpose you can think of.  Constructing the exception in this
        /// manner makes the exception behave in the normal way - i.e., as
        /// documented in the class "Throwable".  The fields "errorToken",
        /// "expectedTokenSequences", and "tokenImage" do not contain
        /// relevant information.  The JavaCC generated code does not use
        /// these constructors.
        /// </summary>

        public ParseException() {
            eol = System.Environment.NewLine;
            specialConstructor = false;
        }

        /// <summary>Constructor with message. </summary>
        public ParseException(System.String message)
            : base(message) {
            eol = System.Environment.NewLine;
            specialConstructor = false;
        }


        /// <summary> This flag is set to true if and only if this ParseException object was
        /// created and thrown by the generated parser.
        /// 
        /// Resetting this flag in your actions will confuse the parser.
        /// </summary>
        protected internal bool specialConstructor;

        /// <summary> This is the last token that has been consumed successfully.  If
        /// this object has been created due to a parse error, the token
        /// following this token will (therefore) be the first error token.
        /// </summary>
        public Token currentToken;

        /// <summary> Each entry in this array is an array of integers.  Each array
        /// of integers represents a sequence of tokens (by their ordinal
        /// values) that is expected at this point of the parse.
        /// </summary>
        public int[][] expectedTokenSequences;

        /// <summary> This is a reference to the "tokenImage" array of the generated
        /// parser within which the parse error occurred.  This array is
        /// defined in the generated ...Constants interface.
        /// </summary>
        public System.String[] tokenImage;

        /// <summary> Line separator used when building the error message.
        /// </summary>
        protected internal System.String eol;

        /// <summary> This method has the standard behavior when this object has been
        /// created using the standard constructors.  Otherwise, it uses
        /// "currentToken" and "expectedTokenSequences" to generate a parse
        /// error message and returns it.  If this object has been created
        /// due to a parse error, and you do not catch it (it gets thrown
        /// from the parser) the correct error message
        /// gets displayed.
        /// </summary>
        override public System.String Message {
            get {
                // Objects built by the message or parameterless constructors keep the plain
                // System.Exception message.
                if (!specialConstructor) {
                    return base.Message;
                }
                // From here on currentToken, currentToken.next, expectedTokenSequences and
                // tokenImage must be non-null, and every sequence must hold at least one kind,
                // since its last entry is read.
                System.String expected = "";
                int maxSize = 0;
                int i, j;
                for (i = 0; i < expectedTokenSequences.Length; i++) {
                    // maxSize is the longest expected sequence; that many input tokens are echoed
                    // below.
                    if (maxSize < expectedTokenSequences[i].Length) {
                        maxSize = expectedTokenSequences[i].Length;
                    }
                    for (j = 0; j < expectedTokenSequences[i].Length; j++) {
                        expected += tokenImage[expectedTokenSequences[i][j]] + " ";
                    }
                    // A sequence whose last kind is not 0 gets "..." appended; kind 0 is also
                    // where the echo loop stops.
                    if (expectedTokenSequences[i][expectedTokenSequences[i].Length - 1] != 0) {
                        expected += "...";
                    }
                    // Example: sequences {3} and {4, 5} with images "a", "b", "c" give "a ..." and
                    // "b c ...", each followed by eol and four spaces.
                    expected += eol + "    ";
                }
                System.String retval = "Encountered \"";
                // currentToken is the last token consumed, so its successor is the first one that
                // failed.
                Token tok = currentToken.next;
                for (i = 0; i < maxSize; i++) {
                    if (i != 0) {
                        retval += " ";
                    }
                    // Kind 0 prints tokenImage[0] instead of an image and ends the echo, even
                    // before maxSize tokens are shown.
                    if (tok.kind == 0) {
                        retval += tokenImage[0];
                        break;
                    }
                    retval += (add_escapes(tok.image));
                    tok = tok.next;
                }
                // The position reported is that of the first failing token, not of the last
                // consumed one.
                retval += "\" at line " + currentToken.next.beginLine + ", column " + currentToken.next.beginColumn;
                retval += "." + eol;
                if (expectedTokenSequences.Length == 1) {
                    retval += "Was expecting:" + eol + "    ";
                } else {
                    retval += "Was expecting one of:" + eol + "    ";
                }
                retval += expected;
                return retval;
            }

        }

        /// Used to convert raw characters to their escaped version
        /// when these raw version cannot be used as part of an ASCII
        /// string literal.
        protected internal virtual System.String add_escapes(System.String str) {
            // Quote, apostrophe and backslash are escaped too, so the result can sit between the
            // double quotes Message puts around it.
            System.Text.StringBuilder retval = new System.Text.StringBuilder();
            char ch;
            for (int i = 0; i < str.Length; i++) {
                switch (str[i]) {
                    // NUL characters are dropped, not escaped.
                    case (char)(0):

                        continue;

                    case '\b':

                        retval.Append("\\b");
                        continue;

                    case '\t':

                        retval.Append("\\t");
                        continue;

                    case '\n':

                        retval.Append("\\n");
                        continue;

                    case '\f':

                        retval.Append("\\f");
                        continue;

                    case '\r':

                        retval.Append("\\r");
                        continue;

                    case '\"':

                        retval.Append("\\\"");
                        continue;

                    case '\'':

                        retval.Append("\\\'");
                        continue;

                    case '\\':

                        retval.Append("\\\\");
                        continue;

                    default:



                        if ((ch = str[i]) < 0x20 || ch > 0x7e)
                        {
                            System.String s = "0000" + System.Convert.ToString(ch, 16);
                            retval.Append("\\u" + s.Substring(s.Length - 4, (s.Length) - (s.Length - 4)));
                        }
                        else
                        {
                            retval.Append(ch);
                        }
                        continue;
                    

                }
            }
            return retval.ToString();
        }
    }
}
