using System;
using System.Globalization;

namespace java.math
{
	/// <summary>java.math.BigDecimal over System.Decimal: a decimal number with a scale (digits after the point).</summary>
	public class BigDecimal
	{
		public const int ROUND_UP = 0;
		public const int ROUND_DOWN = 1;
		public const int ROUND_CEILING = 2;
		public const int ROUND_FLOOR = 3;
		public const int ROUND_HALF_UP = 4;
		public const int ROUND_HALF_DOWN = 5;
		public const int ROUND_HALF_EVEN = 6;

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
			return (decimal.GetBits(d)[3] >> 16) & 0xFF;
		}

		/// <summary>setScale(newScale, roundingMode) with the ROUND_* modes.</summary>
		public BigDecimal setScale(int newScale, int roundingMode)
		{
			decimal rounded;
			switch (roundingMode)
			{
				case ROUND_UP:
					rounded = Math.Round(value, newScale, value >= 0 ? MidpointRounding.ToPositiveInfinity : MidpointRounding.ToNegativeInfinity);
					break;
				case ROUND_DOWN:
					rounded = Math.Round(value, newScale, MidpointRounding.ToZero);
					break;
				case ROUND_CEILING:
					rounded = Math.Round(value, newScale, MidpointRounding.ToPositiveInfinity);
					break;
				case ROUND_FLOOR:
					rounded = Math.Round(value, newScale, MidpointRounding.ToNegativeInfinity);
					break;
				case ROUND_HALF_UP:
					rounded = Math.Round(value, newScale, MidpointRounding.AwayFromZero);
					break;
				case ROUND_HALF_DOWN:
					decimal up = Math.Round(value, newScale, MidpointRounding.AwayFromZero);
					decimal half = 0.5m / Pow10(newScale);
					rounded = Math.Abs(value - Math.Round(value, newScale, MidpointRounding.ToZero)) == half
						? Math.Round(value, newScale, MidpointRounding.ToZero) : up;
					break;
				case ROUND_HALF_EVEN:
					rounded = Math.Round(value, newScale, MidpointRounding.ToEven);
					break;
				default:
					throw new ArgumentException("Invalid rounding mode", nameof(roundingMode));
			}
			return new BigDecimal(rounded, newScale);
		}

		private static decimal Pow10(int n)
		{
			decimal p = 1m;
			for (int i = 0; i < n; i++)
			{
				p *= 10m;
			}
			return p;
		}

		/// <summary>The plain digits with exactly scale digits after the point.</summary>
		public override string ToString()
		{
			return value.ToString("F" + scale, CultureInfo.InvariantCulture);
		}
	}
}
