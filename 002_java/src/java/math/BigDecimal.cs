using System;
using System.Globalization;

namespace java.math
{
	/// <summary>java.math.BigDecimal over System.Decimal: a decimal number with a scale (digits after the point).</summary>
	public class BigDecimal
	{
		public const int ROUND_UP = 0;

		private readonly decimal value;
		private readonly int scale;

		/// <summary>new BigDecimal("12.5"), "-1.25E-3" ...</summary>
		public BigDecimal(string val)
		{
			value = decimal.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture);
			scale = Scale(value);
		}

		private BigDecimal(decimal value, int scale)
		{
			this.value = value;
			this.scale = scale;
		}

		private static int Scale(decimal d)
		{
			// The scale sits in bits 16–23 of the flags word. "12.50" gives 2, and "-1.25E-3"
			// gives 5.
			return (decimal.GetBits(d)[3] >> 16) & 0xFF;
		}

		/// <summary>setScale(newScale, roundingMode) with ROUND_UP, the mode the engine uses.</summary>
		public BigDecimal setScale(int newScale, int roundingMode)
		{
			decimal rounded;
			switch (roundingMode)
			{
				case ROUND_UP:
					// Rounds away from zero, not only at midpoints: 1.231 at scale 2 gives 1.24,
					// and -1.231 gives -1.24. Math.Round needs newScale from 0 to 28.
					rounded = Math.Round(value, newScale, value >= 0 ? MidpointRounding.ToPositiveInfinity : MidpointRounding.ToNegativeInfinity);
					break;
				default:
					throw new ArgumentException("Invalid rounding mode", nameof(roundingMode));
			}
			return new BigDecimal(rounded, newScale);
		}

		/// <summary>The plain digits with exactly scale digits after the point.</summary>
		public override string ToString()
		{
			// Pads or cuts to scale digits: "1.5" after setScale(3, ROUND_UP) prints "1.500".
			return value.ToString("F" + scale, CultureInfo.InvariantCulture);
		}
	}
}
