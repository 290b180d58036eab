/*
 * Static helpers that test whether a string parses as a number, or enforce string length and
 * integer range limits. The validators throw ArgumentException carrying the property name.
 */
using System;
using System.Globalization;

namespace Priveno.Net.Fp
{
    public class FpSdkLib
    {
        public static bool IsNumeric(string expression)
        {
            // Uses any number style under the invariant culture, so "1,000" and " 1e3 " both count
            // as numeric. Null or empty input gives false.
            return double.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out _);
        }

        public static string ValidateString(string value, int minLength, int maxLength, bool canBeNull,
            string propertyName)
        {
            // Null passes only when canBeNull is set. Any other value must have a length from
            // minLength to maxLength inclusive, so with 2 and 5 "abc" passes and "abcdef" throws.
            if (canBeNull)
            {
                if (value != null && (value.Length > maxLength || value.Length < minLength))
                {
                    throw new ArgumentException(propertyName);
                }
            }
            else if (value == null || value.Length > maxLength || value.Length < minLength)
            {
                throw new ArgumentException(propertyName);
            }

            return value;
        }

        public static int ValidateInt(int value, int minValue, int maxValue, string propertyName)
        {
            // Both bounds are inclusive: with 1 and 10, the values 1 and 10 pass while 0 and 11
            // throw.
            if (minValue > int.MinValue && value < minValue)
            {
                throw new ArgumentException(propertyName);
            }

            if (maxValue < int.MaxValue && value > maxValue)
            {
                throw new ArgumentException(propertyName);
            }

            return value;
        }
    }
}
