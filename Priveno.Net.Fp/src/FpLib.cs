/*
 * Shared static helpers for the library. Validators return the value unchanged or throw
 * ArgumentException. Date helpers count days (as double) or whole seconds (as long) from a
 * 1899-12-30 UTC epoch and reduce loosely formatted date or time strings to FpDateTime strings.
 * Parsers fall back to a default instead of throwing. Further helpers cover a prime-modulus ID
 * permutation, text casing styles, and byte, hex and base64 conversions. The only shared state is
 * the UTF-8 encoding used for text-to-byte conversions.
 */
using System;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Threading;


namespace Priveno.Net.Fp
{
    public static class FpLib
    {
        // Special
        // -------
        
        public static string ValidateString(string value, int minLength, int maxLength, bool canBeNull, string propertyName)
        {
            // With canBeNull, null passes and only a non-null value is length-checked; otherwise
            // null throws too. Both bounds are inclusive, and the exception message is just
            // propertyName.
            if (canBeNull)
            {
                if (value != null && (value.Length > maxLength || value.Length < minLength))
                {
                    throw new ArgumentException(propertyName);
                }
            }
            else
            {
                if (value == null || value.Length > maxLength || value.Length < minLength)
                {
                    throw new ArgumentException(propertyName);
                }
            }
            return value;
        }

        public static int ValidateInt(int value, int minValue, int maxValue, string propertyName)
        {
            // Bounds are inclusive; int.MinValue or int.MaxValue as a bound means no check on that
            // side.
            if (minValue > int.MinValue)
            {
                if (value < minValue)
                {
                    throw new ArgumentException(propertyName);
                }
            }
            if (maxValue < int.MaxValue)
            {
                if (value > maxValue)
                {
                    throw new ArgumentException(propertyName);
                }
            }

            return value;
        }

        public static double ValidateDouble(double value, double minValue, double maxValue, string propertyName)
        {
            // Inclusive bounds. A NaN value passes, because both comparisons with NaN are false.
            if (value < minValue || value > maxValue)
            {
                throw new ArgumentException(propertyName);
            }
            return value;
        }

        public static IFpDateTime ValidateFpDateTimeAbsolute(IFpDateTime value, DateTime minDate, DateTime maxDate, bool isUtc, string propertyName)
        {
            // The Kind rule applies to the value and both bounds. In the non-UTC branch, Local and
            // Unspecified are both accepted.
            if (isUtc)
            {
                if (value.Kind != DateTimeKind.Utc || minDate.Kind != DateTimeKind.Utc || maxDate.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("Must be UTC");
                }
            }
            else
            {
                if (value.Kind == DateTimeKind.Utc || minDate.Kind == DateTimeKind.Utc || maxDate.Kind == DateTimeKind.Utc)
                {
                    throw new ArgumentException("Must not be UTC");
                }
            }

            // This range failure throws an ArgumentException with no message.
            if (value.DateTime < minDate || value.DateTime > maxDate)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static IFpDateTime ValidateDateRelative(IFpDateTime value, IFpDateTime baselineFpDateTime, int minOffsetDays, int maxOffsetDays, bool isUtc, string propertyName)
        {
            DateTime minDate;
            DateTime maxDate;
            // The window is baseline plus minOffsetDays through baseline plus maxOffsetDays,
            // inclusive. Example: offsets -1 and 7 from a noon baseline accept the previous noon
            // through noon seven days later.
            if (isUtc)
            {
                if (value.Kind != DateTimeKind.Utc || baselineFpDateTime.Kind != DateTimeKind.Utc)
                {
                    throw new ArgumentException("Must be UTC");
                }
                minDate = baselineFpDateTime.DateTime.AddDays(minOffsetDays);
                maxDate = baselineFpDateTime.DateTime.AddDays(maxOffsetDays);
            }
            else
            {
                // The non-UTC branch rejects UTC values, like the absolute check.
                if (value.Kind == DateTimeKind.Utc || baselineFpDateTime.Kind == DateTimeKind.Utc)
                {
                    throw new ArgumentException("Must not be UTC");
                }
                minDate = baselineFpDateTime.DateTime.AddDays(minOffsetDays);
                maxDate = baselineFpDateTime.DateTime.AddDays(maxOffsetDays);
            }

            if (value.DateTime < minDate || value.DateTime > maxDate)
            {
                throw new ArgumentException();
            }
            return value;
        }

        public static DateTime UtcMinValue()
        {
            // Rebuilt from the parts of DateTime.MinValue so the Kind is Utc.
            return new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                                       DateTime.MinValue.Hour, DateTime.MinValue.Minute, DateTime.MinValue.Second,
                                       DateTimeKind.Utc);
        }

        public static DateTime UtcMaxValue()
        {
            // Rebuilding from whole seconds drops the sub-second part, so the result is
            // 23:59:59.000 on the last day rather than the .9999999 of DateTime.MaxValue.
            return new DateTime(DateTime.MaxValue.Year, DateTime.MaxValue.Month, DateTime.MaxValue.Day,
                DateTime.MaxValue.Hour, DateTime.MaxValue.Minute, DateTime.MaxValue.Second,
                DateTimeKind.Utc);
        }

        /// <summary>
        /// Get the number of days since 30/12/1899
        /// </summary>
        /// <param name="utcDateTime"></param>
        /// <returns></returns>
        public static double DateTimeToDouble(DateTime utcDateTime)
        {
            // Keeps the fractional part: 1900-01-01 12:00 gives 2.5. Subtract ignores Kind, so a
            // local time is measured as if it were UTC.
            return utcDateTime.Subtract(FpLib.DateEpoch()).TotalDays;
        }

        public static DateTime DoubleToDateTime(double dateTime)
        {
            // AddDays keeps the epoch's Utc kind, so the result is always UTC.
            return FpLib.DateEpoch().AddDays(dateTime);
        }

        /// <summary>
        /// Get the number of seconds since 30/12/1899
        /// </summary>
        /// <param name="utcDateTime"></param>
        /// <returns></returns>
        public static long DateTimeToLong(DateTime utcDateTime)
        {
            // Integer division drops partial seconds, truncating toward zero, so dates before the
            // epoch give negative values.
            return (utcDateTime.Ticks - FpLib.DateEpoch().Ticks)/TimeSpan.TicksPerSecond;
        }

        public static DateTime LongToDateTime(long dateTimeSeconds)
        {
            return FpLib.DateEpoch().AddTicks(dateTimeSeconds*TimeSpan.TicksPerSecond);
        }

        public static DateTime DateEpoch()
        {
            return new DateTime(1899, 12, 30, 0, 0, 0, 0, DateTimeKind.Utc);
        }

        public static string CleanTimeString(string dateTimeString, string culture = null)
        {
            // A null culture means the thread's current culture; a named culture that does not
            // exist makes the CultureInfo constructor throw.
            CultureInfo ci = culture == null ? CultureInfo.CurrentCulture : new CultureInfo(culture);
            // Patterns are tried in order and the first that parses wins, with the general
            // TryParse last. Only the time of day survives, placed on 1900-01-01 with the parsed
            // Kind; for example "13:22:43" becomes 1900-01-01 13:22:43. Input that parses with no
            // pattern comes back unchanged.
            if (DateTime.TryParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssZ", ci.DateTimeFormat, DateTimeStyles.RoundtripKind, out DateTime dateTime) ||
                DateTime.TryParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssL", ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParseExact(dateTimeString, "HHmmss", ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParseExact(dateTimeString, "HH:mm:ss", ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParse(dateTimeString, ci.DateTimeFormat, DateTimeStyles.None, out dateTime))
            {
                FpDateTime fpDt = new FpDateTime(new DateTime(1900, 1, 1, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind));
                return fpDt.DateTimeString;
            }

            return dateTimeString;
        }

        public static string CleanDateString(string dateTimeString, string culture = null)
        {
            CultureInfo ci = culture == null ? CultureInfo.CurrentCulture : new CultureInfo(culture);
            // Same approach as CleanTimeString, but it keeps the date at midnight. The general
            // TryParse comes before the GMT pattern, so that pattern is only reached when the
            // general parse fails.
            if (DateTime.TryParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssZ", ci.DateTimeFormat, DateTimeStyles.RoundtripKind, out DateTime dateTime) ||
                DateTime.TryParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssL", ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParseExact(dateTimeString, "yyyyMMdd", ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                DateTime.TryParse(dateTimeString, ci.DateTimeFormat, DateTimeStyles.None, out dateTime) ||
                // Tue Dec 15 13:22:43 GMT-0500 2015
                DateTime.TryParseExact(dateTimeString, "ddd MMM dd HH:mm:ss 'GMT'zzz yyyy", ci.DateTimeFormat, DateTimeStyles.None, out dateTime))
            {
                FpDateTime fpDt = new FpDateTime(new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, dateTime.Kind));
                return fpDt.DateTimeString;
            }

            return dateTimeString;
        }

        public static bool IsNumeric(string expression)
        {
            // NumberStyles.Any also accepts thousands separators, parentheses and exponents, so
            // "(1,000)" and "1e3" both count as numeric.
            return double.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double number);
        }

        public static bool IsDecimal(string expression)
        {
            return decimal.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal number);
        }

        /// <summary>
        /// Creates an obfucated version of the raw ID using a simple permutation algorthm.
        /// This minimises the chance that someone will guess an ID by varying the 7 digit ID by +-1.
        /// </summary>
        /// <param name="rawId"></param>
        /// <returns></returns>
        public static int ObfuscateId(int rawId)
        {
            // Each Permute maps 1–9,999,990 back into 1–9,999,990, because with a prime modulus x²
            // mod p is never 0; this keeps every round's input inside the accepted range.
            if (rawId > 9999991 || rawId < 1)
            {
                throw new ArgumentException("Seed value must be between 1 - 9999991");
            }

            // Five iterations of mutation to obfuscate precursor seed value.
            return Permute(Permute(Permute(Permute(Permute(rawId)))));

        }

        /// <summary>
        /// Seed values larger than 9999991 are not permitted. 9999991 is a prime and consequently
        /// has no common characters.  Using a prime helps reduce the number of collisions during
        /// permutation.  Any prime somewhere in the region of 9,000,000 could be used.
        /// </summary>
        /// <param name="rawId"></param>
        /// <returns></returns>
        private static int Permute(int rawId)
        {
            // The prime modulus for the square-and-reflect step.
            int BigPrimeNumber = 9999991;

            // The long cast is needed because a square can reach about 10^14, beyond int; the
            // remainder is below the prime and fits an int.
            int permutedId = (int)((long)rawId * rawId % BigPrimeNumber);

            // Inputs in the upper half are reflected by subtracting from the prime, so x and p −
            // x, which share a square, usually map apart. Example: 5,000,000² mod 9,999,991 is
            // 2,500,018, giving 7,499,973; 3 simply gives 9.
            if (rawId > BigPrimeNumber / 2)
            {
                return BigPrimeNumber - permutedId;
            }

            return permutedId;
        }

        public static int StringToInt(string expression, int defaultValue)
        {
            // All three parsers use NumberStyles.Any with the invariant culture and return the
            // default for null or unparseable input.
            if (Int32.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out int number))
            {
                return number;
            }

            return defaultValue;
        }

        public static double StringToDouble(string expression, double defaultValue)
        {
            if (Double.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double number))
            {
                return number;
            }

            return defaultValue;
        }

        public static decimal StringToDecimal(string expression, decimal defaultValue)
        {
            if (Decimal.TryParse(expression, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out decimal number))
            {
                return number;
            }

            return defaultValue;
        }

        private static Encoding TEXT_ENCODING = System.Text.Encoding.UTF8;

        /// <summary>
        /// Used by StringToBase64, ByteToString and StringToByte; Base64ToString decodes with
        /// Encoding.UTF8 directly, so the two sides match only while this stays UTF-8.
        /// </summary>
        public static Encoding TextEncoding
        {
            get { return TEXT_ENCODING; }
        }

        /// <summary>
        /// Truncate a string value to a specified maximum length.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string TruncateString(string value, int maxLength)
        {
            // Null and empty strings come back as they are; a negative maxLength makes Substring
            // throw for any non-empty value.
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }
            return value;
        }

        public static string GenerateDummyText(int length)
        {
            string loremIpsum =
                "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Cras a consectetur augue. Vestibulum non arcu " +
                "sodales, varius ex varius, hendrerit nunc. Maecenas lobortis sit amet eros vel varius. Duis amet";
            StringBuilder result = new StringBuilder();
            // The result is exactly length characters: whole copies of the text, then a prefix.
            // Example: twice the text's length plus 5 gives two copies followed by "Lorem". A
            // negative length makes Substring throw.
            int copies = length / loremIpsum.Length;
            int part = length % loremIpsum.Length;
            for (int j = 1; j <= copies; j++)
            {
                result.Append(loremIpsum);
            }
            result.Append(loremIpsum.Substring(0, part));            
            return result.ToString();
        }

        public static string ApplyStyle(string text, TextStyle textStyle)
        {
            // TextStyle.None returns even null unchanged, each other style maps null to null, and
            // an unlisted enum value throws.
            switch (textStyle)
            {
                case TextStyle.None:
                    return text;
                case TextStyle.LeadCap:
                    return ApplyLeadCap(text);
                case (TextStyle.CapFirst):
                    return ApplyCapFirst(text);
                case (TextStyle.AutoCaps):
                    return ApplyAutoCaps(text);
                case (TextStyle.ToUpper):
                    return ApplyToUpper(text);
                case (TextStyle.ToLower):
                    return ApplyToLower(text);
                case (TextStyle.CapsNoSpace):
                    return ApplyCapsNoSpace(text);
                case (TextStyle.LowerNoSpace):
                    return ApplyLowerNoSpace(text);
                default:
                    throw new ArgumentOutOfRangeException(nameof(textStyle));
            }
        }

        private static string ApplyLeadCap(string text)
        {
            if (text == null)
            {
                return null;
            }

            // Splitting on single spaces keeps runs of spaces as empty entries, which are skipped
            // and rejoined, so "hello  world" becomes "Hello  World" with the double space intact.
            // Only the first character of each word is changed.
            string[] words = text.Split(' ');
            for (int j = 0; j < words.Length; j++)
            {
                if (words[j].Length > 0)
                {
                    char firstChars = char.ToUpper(words[j][0]);
                    string otherChars = "";
                    if (words[j].Length > 1)
                    {
                        otherChars = words[j].Substring(1);
                    }
                    words[j] = firstChars + otherChars;
                }
            }
            return string.Join(" ", words);
        }

        private static string ApplyCapFirst(string text)
        {
            if (text == null)
            {
                return null;
            }

            switch (text.Length)
            {
                case 0:
                    return text;
                case 1:
                    return text.ToUpper();
                default:
                    // Only the first character changes; the rest keeps its case.
                    return text.Substring(0, 1).ToUpper() + text.Substring(1, text.Length - 1);
            }
        }

        private static string ApplyAutoCaps(string text)
        {
            if (text == null)
            {
                return null;
            }

            if (text.Length == 0)
            {
                return text;
            }

            if (text.Length == 1)
            {
                return text.ToUpper();
            }

            // Sentence capitals are applied first, then the standalone "i" rule.
            text = ApplySentenceCaps(text);
            return ApplyCapitalizedI(text);
        }

        private static string ApplySentenceCaps(string text)
        {
            // Starts true so the first letter of the text is capitalized. After '!', '?' or '.',
            // the next letter is uppercased while non-letters in between are skipped: "hi. 3 ok"
            // becomes "Hi. 3 Ok", and "3.5 km" becomes "3.5 Km".
            bool capNextChar = true;
            StringBuilder result = new StringBuilder(text.Length);
            for (int j = 0; j < text.Length; j++)
            {
                if (capNextChar && Char.IsLetter(text[j]))
                {
                    result.Append(char.ToUpper(text[j]));
                    capNextChar = false;
                }
                else
                {
                    result.Append(text[j]);
                }
                if (text[j] == '!' || text[j] == '?' || text[j] == '.')
                {
                    capNextChar = true;
                }
            }
            return result.ToString();
        }

        private static string ApplyCapitalizedI(string text)
        {
            if (text == null)
            {
                return null;
            }

            // Only cultures whose name starts with "en-" qualify; the invariant culture and a bare
            // "en" do not.
            if (Thread.CurrentThread.CurrentCulture.Name.StartsWith("en-"))
            {
                if (text.Length <= 1)
                {
                    return text;
                }

                text = " " + text + " ";
                StringBuilder result = new StringBuilder(text.Length);
                for (int j = 1; j < text.Length - 1; j++)
                {
                    if (text[j - 1] == ' ' && text[j] == 'i' && text[j + 1] == ' ')
                    {
                        result.Append(char.ToUpper(text[j]));
                    }
                    else
                    {
                        result.Append(text[j]);
                    }
                }
                return result.ToString();
            }
            return text;
        }

        private static string ApplyToUpper(string text)
        {
            if (text == null)
            {
                return null;
            }

            return text.ToUpper();
        }

        private static string ApplyToLower(string text)
        {
            if (text == null)
            {
                return null;
            }

            return text.ToLower();
        }

        private static string ApplyCapsNoSpace(string text)
        {
            if (text == null)
            {
                return null;
            }

            // Only the space character is removed; tabs and other whitespace remain.
            return text.Replace(" ", "").ToUpper();
        }

        private static string ApplyLowerNoSpace(string text)
        {
            if (text == null)
            {
                return null;
            }

            return text.Replace(" ", "").ToLower();
        }

        public static byte[] JoinArrays(byte[] array1, byte[] array2)
        {
            // A null argument throws inside the try and is turned into a null return.
            try
            {
                // get the destination array size
                byte[] destinationArray = new byte[array1.Length + array2.Length];

                // copy the arrays to the destination array
                array1.CopyTo(destinationArray, 0);
                array2.CopyTo(destinationArray, array1.Length);

                // return the destination array
                return destinationArray;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static byte[] SplitToFirstArray(byte[] sourceArray, int firstArrayLength)
        {
            // Take and Skip clamp to the array: a length beyond the end gives the whole array to
            // the first part and an empty second part, and a negative length gives the reverse.
            return sourceArray.Take(firstArrayLength).ToArray();
        }

        public static byte[] SplitToSecondArray(byte[] sourceArray, int firstArrayLength)
        {
            return sourceArray.Skip(firstArrayLength).ToArray();
        }

        public static T NullToDefault<T>(T value, T defaultValue)
        {
            try
            {
                // Both null and DBNull.Value fall back to defaultValue, as does any exception
                // thrown by the value's Equals.
                if (value != null && !value.Equals(DBNull.Value))
                {
                    return value;
                }
                return defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Get a string array from it's obfuscated base64 format representation.
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static string[] Base64ToStringArray(string base64)
        {
            // The outer base64 decodes to a comma-joined list of inner base64 strings; the base64
            // alphabet has no comma, so the split cannot cut an element. This reverses
            // StringArrayToBase64.
            string[] values = Base64ToString(base64).Split(',');
            for (int j = 0; j < values.Length; j++)
            {
                values[j] = Base64ToString(values[j]);
            }
            return values;
        }

        /// <summary>
        /// Get string array in obfuscated base64 format from its string array representation
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static string StringArrayToBase64(string[] array)
        {
            var sb = new StringBuilder();

            for (int j = 0; j < array.Length; j++)
            {
                // Each element is encoded on its own first, so commas inside the strings are safe:
                // ["a","b"] becomes "YQ==,Yg==" before the outer encoding.
                sb.Append(StringToBase64(array[j]) + ",");
            }

            string result = sb.ToString();
            // Drops the trailing comma; an empty array leaves an empty string, and Substring(0,
            // -1) then throws.
            return StringToBase64(result.Substring(0, result.Length - 1));
        }

        public static T StringToEnum<T>(string value)
        {
            // Matching ignores case; an unknown name throws, and T must be an enum type.
            return (T)Enum.Parse(typeof(T), value, ignoreCase: true);
        }

        public static string StringToBase64(string text)
        {
            return Convert.ToBase64String(TEXT_ENCODING.GetBytes(text));

        }

        public static string Base64ToString(string base64)
        {
            byte[] bytes = Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Convert a byte array to a string.
        /// Usually used as an alternative to Base64, when a string is required.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteToString(this byte[] data)
        {
            return TEXT_ENCODING.GetString(data, 0, data.Length);
        }

        public static byte[] StringToByte(this string text)
        {
            return TEXT_ENCODING.GetBytes(text);
        }

        public static string ByteToHex(byte[] byt)
        {
            try
            {
                if (byt == null || byt.Length == 0)
                {
                    return "";
                }
                StringBuilder strHex = new StringBuilder();
                foreach (byte b in byt)
                {
                    // Two uppercase hex digits per byte, so {0x0A, 0xFF} gives "0AFF".
                    strHex.Append(string.Format("{0:X2}", b));
                }
                return strHex.ToString();
            }
            catch (Exception)
            {
                // ignored
            }
            return "";
        }

        public static byte[] HexToByte(string strHex)
        {
            if (String.IsNullOrEmpty(strHex))
            {
                return null;
            }

            // Spaces are removed first, then whole character pairs are read, so "0A FF" gives
            // {0x0A, 0xFF}. An odd trailing character is ignored ("ABC" gives {0xAB}), input of
            // one character or only spaces gives an empty array, and a non-hex pair throws
            // FormatException.
            strHex = strHex.Replace(" ", "");
            int byteLength = Convert.ToInt32(strHex.Length / 2 - 1);
            byte[] data = new byte[byteLength + 1];
            for (int i = 0; i <= byteLength; i++)
            {
                string strByte = strHex.Substring(i * 2, 2);
                data[i] = byte.Parse(strByte, NumberStyles.HexNumber);
            }
            return data;
        }

        public static string ByteToBase64(this byte[] byt)
        {
            try
            {
                // Null or empty input gives an empty string instead of throwing.
                if (byt == null || byt.Length == 0)
                {
                    return "";
                }
                return Convert.ToBase64String(byt);
            }
            catch (Exception)
            {
                // ignored
            }
            return "";
        }

        public static byte[] Base64ToByte(this string strBase64)
        {
            // Throws FormatException when the input is not valid base64.
            return Convert.FromBase64String(strBase64);
        }

        public static string ResolveMessage(string message)
        {
            // Numeric text becomes a status message: 0 gives "OK", -1 gives "System not found",
            // any other integer gives "SQL Error number" plus the number. Text that IsNumeric
            // accepts but int.Parse rejects, such as "1.5", throws FormatException; non-numeric
            // text comes back unchanged.
            if (!string.IsNullOrEmpty(message) && IsNumeric(message))
            {
                int messageId = int.Parse(message);
                if (messageId == 0)
                {
                    message = "OK";
                }
                else if (messageId == -1)
                {
                    message = "System not found";
                }
                else
                {
                    message = "SQL Error number " + messageId.ToString();
                }

            }
            return message;
        }
    }
}
