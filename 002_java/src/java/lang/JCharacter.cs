using System;

namespace java.lang
{
	/// <summary>java.lang.Character (the name Character is taken in .NET): the members the converted code calls.</summary>
	public static class JCharacter
	{
		public const int MIN_RADIX = 2;
		public const int MAX_RADIX = 36;

		/// <summary>Character.digit: the value of the char as a digit in the radix, or -1.</summary>
		public static int digit(char ch, int radix)
		{
			// An out-of-range radix returns -1 rather than throwing.
			if (radix < MIN_RADIX || radix > MAX_RADIX)
			{
				return -1;
			}
			int value = -1;
			if (ch >= 'a' && ch <= 'z')
			{
				value = ch - 'a' + 10;
			}
			else if (ch >= 'A' && ch <= 'Z')
			{
				value = ch - 'A' + 10;
			}
			else if (ch >= '\uFF41' && ch <= '\uFF5A')
			{
				value = ch - '\uFF41' + 10; // fullwidth Latin small letters
			}
			else if (ch >= '\uFF21' && ch <= '\uFF3A')
			{
				value = ch - '\uFF21' + 10; // fullwidth Latin capital letters
			}
			else if (char.IsDigit(ch))
			{
				// char.IsDigit accepts any Unicode decimal digit, and GetNumericValue gives its
				// 0–9 value.
				value = (int) char.GetNumericValue(ch);
			}
			// Values not below the radix give -1: digit('z', 36) is 35, while digit('9', 8) is -1.
			return value >= 0 && value < radix ? value : -1;
		}
	}
}
