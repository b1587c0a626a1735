/*
 * Reads floats from the start of a path-data string, stopping at the next command letter or ')'.
 * The values are wrapped together with the index where scanning stopped, so the caller can resume
 * there. Commas, spaces, tabs and newlines separate numbers, and a '-' both ends one number and
 * begins the next.
 */
namespace org.dorterex.svg.parser {
	using System;
	using System.Collections;

    public class Numbers {
        /// <summary>
        /// Index of the command letter or ')' that ended the scan, or the string length when the
        /// scan reached the end.
        /// </summary>
        virtual public int NextCmd {
            get {
                return nextCmd;
            }
		
        }
        internal ArrayList numbers;
        private int nextCmd;
        public float[] numberArray; //to have indexed access

        /// <summary>
        /// Each element must be a boxed Single, as parseNumbers adds, or the unboxing cast throws;
        /// a null list yields an empty numberArray.
        /// </summary>
        public Numbers(System.Collections.ArrayList numbers, int nextCmd) {
            this.numbers = numbers;
            this.nextCmd = nextCmd;
            if (numbers != null) {
                numberArray = new float[numbers.Count];
                for (int i = 0; i < numbers.Count; i++) {
                    numberArray[i] = (float)((System.Single)numbers[i]);
                }
            } else {
                numberArray = new float[0];
            }
        }

        /// <summary>
        /// Reads from the list, not numberArray, so an index outside the list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual float getNumber(int index) {
            return (float)((System.Single)numbers[index]);
        }

        public static Numbers parseNumbers(System.String s) {
            int len = s.Length;
            int start = 0;
            System.Collections.ArrayList numbers = new System.Collections.ArrayList();
            bool whiteSpaceOnly = false; //to avoid getting 2 numbers from 'e-2'

            // Scanning starts at index 1, so s[0] is always taken as the first character of the
            // first number; a leading '-' is never treated as a separator.
            for (int i = 1; i < len; i++) {
                if (!whiteSpaceOnly) {
                    char c = s[i];
                    switch (c) {
                        default:
                            break;

                        // A command letter or ')' parses any pending non-blank text and returns at
                        // once, with NextCmd set to the index of that letter.
                        case 'M': case 'm':
                        case 'z': case 'Z':
                        case 'L': case 'l':
                        case 'H': case 'h':
                        case 'V': case 'v':
                        case 'C': case 'c':
                        case 'S': case 's':
                        case 'Q': case 'q':
                        case 'T': case 't':
                        case 'A': case 'a':
                        case ')': {
                                System.String str = s.Substring(start, (i) - (start));
                                if (str.Trim().Length > 0) {
                                    System.Single d = System.Single.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                                    numbers.Add((System.Object)d);
                                }
                                start = i;
                                return new Numbers(numbers, start);
                            }

                        case ',':
                        case ' ':
                        case '\t':
                        case '\n':
                        // Non-blank pending text is parsed; a '-' then starts the next number at
                        // itself, while other separators move start past themselves and skip the
                        // following character. Blank pending text only moves start forward by one.
                        case '-': {
                                System.String str = s.Substring(start, (i) - (start));
                                if (str.Trim().Length > 0) {
                                    System.Single d = System.Single.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                                    numbers.Add((System.Object)d);
                                    if (c == '-') {
                                        start = i;
                                    } else {
                                        start = i + 1;
                                        whiteSpaceOnly = true;
                                    }
                                } else {
                                    start++;
                                }
                                break;
                            }
                        // The character after an 'e' is skipped, so the sign of an exponent is not
                        // read as a separator. For example, "1.5e-2,3" yields 0.015 and 3.
                        case 'e': {
                                whiteSpaceOnly = true;
                                break;
                            }
                    }
                } else {
                    whiteSpaceOnly = false;
                }
            }
            // Whatever follows the last separator is parsed as the final number. Text that
            // Single.Parse rejects is dropped without error, and NextCmd becomes the string length
            // in either case.
            System.String last = s.Substring(start);
            if (last.Length > 0) {
                try {
                    numbers.Add(System.Single.Parse(last, System.Globalization.CultureInfo.InvariantCulture));
                } catch (System.FormatException) {
                    // bug report #16270: occurred with elliptical arcs like "a3.9 3.9 45 0 1"
                }
                start = s.Length;
            }
            return new Numbers(numbers, start);
        }
    }
}
