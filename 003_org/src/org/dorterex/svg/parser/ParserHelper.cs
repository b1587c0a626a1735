/*
 * Walks a string one character at a time, keeping the index and the character at it in step, and
 * reads whitespace, separators and decimal floats. parseFloat gathers up to nine significant
 * digits into an int mantissa and tracks a separate decimal exponent. buildFloat then scales that
 * mantissa using a table of powers of ten that the static constructor fills once. Most malformed
 * numbers return NaN or zero, but a lone '.' or an exponent without digits throws. Callers read
 * pos to see how far parsing got.
 */
namespace org.dorterex.svg.parser {
	using System;

    /// <summary> A light-weight StreamTokenizer that can also parse floats (using
    /// our own algorithm) and is not slowed down by exceptions ...
    /// 
    /// </summary>
    public class ParserHelper {
        /// <summary>
        /// Holds s[pos], or '\0' once pos reaches n; read and advance update pos and current
        /// together.
        /// </summary>
        private char current;
        private System.String s;
        public int pos;
        private int n;
        private static readonly double[] pow10;

        /// <summary> Creates the helper class to read numbers etc.
        /// 
        /// </summary>
        /// <param name="s">the String to parse
        /// </param>
        /// <param name="pos">the index to start at
        /// </param>
        public ParserHelper(System.String s, int pos) {
            this.s = s;
            this.pos = pos;
            this.n = s.Length;
            // pos must be a valid index, so an empty string throws IndexOutOfRangeException here.
            this.current = s[pos];
        }

        private char read() {
            // pos never passes n, and at the end '\0' is returned, which every digit and sign test
            // treats as a terminator.
            if (pos < n) pos++;
            return pos == n ? '\0' : s[pos];
        }

        private static bool isDigit(char c) {
            return c >= '0' && c <= '9';
        }

        private static bool isNonZeroDigit(char c) {
            return c >= '1' && c <= '9';
        }

        /// <summary> Skips whitespace at the current position.
        /// 
        /// </summary>
        public virtual void skipWhitespace() {
            // Uses Char.IsWhiteSpace, so any Unicode whitespace is skipped, a wider set than
            // skipNumberSeparator accepts.
            while (pos < n) {
                if (System.Char.IsWhiteSpace(s[pos]))
                    advance();
                else
                    return;
            }
        }

        /// <summary> Skips number separators at the current position.
        /// 
        /// </summary>
        public virtual void skipNumberSeparator() {
            while (pos < n) {
                // Consumes a whole run of spaces, commas, newlines and tabs, so "1,,2" and "1 , 2"
                // each leave one gap; a carriage return stops the run.
                switch (s[pos]) {
                    case ' ':
                    case ',':
                    case '\n':
                    case '\t':
                        advance();
                        break;

                    default:
                        return;

                }
            }
        }

        /// <summary> Advances one character
        /// 
        /// </summary>
        public virtual void advance() {
            current = read();
        }

        /// <summary> Parse a float according to the JSVG algorithm
        /// 
        /// </summary>
        public virtual float parseFloat() {
            // mant holds the significant digits as an int, and expAdj counts the power of ten they
            // must be shifted by. For example, "12.5e1" gives mant 125, expAdj -1 and exp 1, so
            // buildFloat(125, 0) returns 125.
            int mant = 0;
            int mantDig = 0;
            bool mantPos = true;
            bool mantRead = false;

            int expDig = 0;
            int exp = 0;
            bool expPos = true;

            int expAdj = 0;

            // An optional sign is consumed first; the value is then built as a positive number and
            // negated at the end.
            switch (current) {
                case '+':
                    current = read();
                    break;

                case '-':
                    mantPos = false;
                    current = read();
                    break;
            }

            switch (current) {
                case '.':
                    break;

                case '0':
                    mantRead = true;
                    // Leading zeros are skipped. If anything other than a nonzero digit, '.', 'e'
                    // or 'E' follows, the result is 0, with current left on that character.
                    while (true) {
                        current = read();
                        if (current == '0')
                            continue;
                        if (isNonZeroDigit(current) || current == '.' || current == 'e' || current == 'E')
                            break;
                        return 0.0f;
                    }
                    break;

                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    mantRead = true;
                    break;

                default:
                    // Any other character, including the '\0' end marker, yields NaN without being
                    // consumed; a sign read before it stays consumed.
                    return System.Single.NaN;
            }

            // Digits beyond the ninth are not stored; each one raises expAdj instead. So
            // "1234567890" becomes mant 123456789 with an adjustment of 1.
            if (isNonZeroDigit(current)) {
                while (true) {
                    if (mantDig < 9) {
                        mantDig++;
                        mant = mant * 10 + (current - '0');
                    } else {
                        expAdj++;
                    }
                    current = read();
                    if (!isDigit(current))
                        break;
                }
            }

            if (current == '.') {
                current = read();
                bool fraction = isNonZeroDigit(current);
                // With no integer digits, zeros right after the point only lower expAdj. So ".005"
                // ends with mant 5 and expAdj -3.
                if (current == '0') {
                    if (mantDig == 0) {
                        while (true) {
                            current = read();
                            expAdj--;
                            if (isNonZeroDigit(current)) {
                                fraction = true;
                                break;
                            }
                            if (current != '0') {
                                if (!mantRead) return 0.0f;
                                break;
                            }
                        }
                    } else {
                        fraction = true;
                    }
                } else if (!fraction && !mantRead) {
                    reportUnexpectedCharacterError(current);
                    return 0.0f;
                }
                // Each stored fraction digit lowers expAdj by one. Digits past the ninth
                // significant one are read and dropped, leaving expAdj unchanged.
                if (fraction) {
                    while (true) {
                        if (mantDig < 9) {
                            mantDig++;
                            mant = mant * 10 + (current - '0');
                            expAdj--;
                        }
                        current = read();
                        if (!isDigit(current))
                            break;
                    }
                }
            }

            // The exponent needs at least one digit after its optional sign, or the call throws.
            // Leading zeros are skipped and only the first three significant digits are kept, so
            // "e0005" gives 5.
            if (current == 'e' || current == 'E') {
                current = read();
                if (current == '+' || current == '-') {
                    if (current == '-')
                        expPos = false;
                    current = read();
                }
                if (!isDigit(current)) {
                    reportUnexpectedCharacterError(current);
                    return 0.0f;
                }
                while (current == '0')
                    current = read();
                if (isNonZeroDigit(current)) {
                    while (true) {
                        if (expDig < 3) {
                            expDig++;
                            exp = exp * 10 + (current - '0');
                        }
                        current = read();
                        if (!isDigit(current))
                            break;
                    }
                }
            }

            if (!expPos)
                exp = -exp;
            // The written exponent and the digit-shift adjustment become a single power of ten,
            // which buildFloat applies once.
            exp += expAdj;
            if (!mantPos)
                mant = -mant;
            return buildFloat(mant, exp);
        }

        private void reportUnexpectedCharacterError(char c) {
            // Throws a SystemException naming the character, so a bad fraction or exponent
            // surfaces as an exception rather than NaN.
            throw new System.SystemException("Unexpected char '" + c + "'.");
        }

        /// <summary> Builds the float from the given mantissa and exponent, with
        /// overflow detection.
        /// </summary>
        public static float buildFloat(int mant, int exp) {
            // A zero mantissa or an exponent below -125 gives 0, and 128 or more gives a signed
            // infinity. These checks also keep the pow10 index within its 128 entries.
            if (exp < -125 || mant == 0)
                return 0.0f;

            if (exp >= 128)
                return (mant > 0) ? System.Single.PositiveInfinity : System.Single.NegativeInfinity;

            if (exp == 0)
                return mant;

            // Mantissas of 67108864 or more are raised by one before scaling. Smaller ones scale
            // directly: mant 125 with exp -2 divides by pow10[2] to give 1.25.
            if (mant >= (1 << 26))
                mant++; // round up trailing bits if they will be dropped.

            return (float)((exp > 0)
                ? mant * pow10[exp]
                : mant / pow10[-exp]);
        }

        /// <summary> Parses current float. Useful when you don't need a separator after
        /// skipping whitespace.
        /// 
        /// </summary>
        public virtual float nextFloat() {
            // Whitespace is skipped before the number and separators after it, leaving pos on the
            // next number or command letter.
            skipWhitespace();
            float tmp = parseFloat();
            skipNumberSeparator();
            return tmp;
        }

        static ParserHelper() {
            {
                // Fills pow10[i] with 10 to the power i for i from 0 to 127, once for the type.
                pow10 = new double[128];
                for (int i = 0; i < pow10.Length; i++)
                    pow10[i] = System.Math.Pow(10, (double)i);
            }
        }
    }
}
