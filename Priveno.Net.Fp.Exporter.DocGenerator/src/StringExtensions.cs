/*
 * String helpers: Left returns at most |maxLength| leading characters, and IsNumeric tests whether
 * double.TryParse accepts the text in the current culture.
 */
using System;

namespace Priveno.Net.Fp.Exporter
{
	public static class StringExtensions
	{
		public static string Left(this string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			// A negative length is treated as its absolute value, so Left(-3) acts like Left(3).
			maxLength = Math.Abs(maxLength);

			return (value.Length <= maxLength ? value : value.Substring(0, maxLength));
		}

		public static bool IsNumeric(this string value)
		{
			double num;
			return double.TryParse(value, out num);
		}
	}
}
