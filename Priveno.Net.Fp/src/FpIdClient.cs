/*
 * Generates and decodes 28-digit decimal IDs that pack a system ID, whole seconds since a fixed
 * UTC epoch, a per-second counter and a device ID into fixed decimal digit fields. Initialize must
 * run first, storing the validated IDs and time provider in static fields that GetDecimalId reads
 * under the same lock while advancing the counter. The other helpers split IDs into fields, build
 * query bounds, make random IDs and encode an ID with a key version as a file name.
 */
using System;
using System.Security.Cryptography;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Unit class to generate a unique decimal number.
    /// FP decimal ids generate 28 digits starting from the left
    /// 7 digit system id
    /// 10 digit elapsed seconds since epoch - so some 317 years worth of seconds
    /// 5 digit pseudo-counter (in case ID generation required within a single second)
    /// 6 digit device ID per system (i.e. can have 900k devices with unique FP codes for each device)
    /// GetDecimalId returns a decimal value that is monotonically increasing as well as unique - only 100k IDs can be generated in 
    /// each second.
    /// </summary>
    public static class FpIdClient
    {
        private static readonly object Locker = new Object();
        /// <summary>
        /// ID seconds, key versions and query bounds are all measured from this epoch, so changing
        /// it reinterprets existing IDs and file names.
        /// </summary>
        private static DateTime _epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private static IFpDateTimeProvider _dtp = null;

        private static int _systemId;
        private static int _deviceId;

        /// <summary>
        /// _lastTime and _counter change only under Locker, and Initialize resets both.
        /// </summary>
        private static decimal _lastTime = 0;
        private static decimal _counter = 0;

        /// <summary>
        /// Initialize a system wide IDs generator 
        /// </summary>
        /// <param name="systemId">ID - system</param>
        /// <param name="deviceId">ID - device (device can be a server/system or mobile device etc.)</param>
        public static void Initialize(IFpDateTimeProvider dateTimeProvider, int systemId, int deviceId)
        {
            lock (Locker)
            {
                if (systemId > 9999999 || systemId < 0)
                {
                    throw new ArgumentException("System ID must be between 0 and 9,999,999");
                }
                if (deviceId > 899999 || deviceId < 0)
                {
                    throw new ArgumentException("Device ID must be between 0 and 899,999");
                }
                _dtp = dateTimeProvider;
                _systemId = systemId;
                _deviceId = deviceId;
                _lastTime = 0;
                _counter = 0;
            }
        }

        /// <summary>
        /// The integer fields default to zero and Initialize rejects negatives, so this turns on
        /// whether a time provider has been set.
        /// </summary>
        public static bool IsInitialized()
        {
            return (_systemId >= 0 && _deviceId >= 0 && _dtp != null);
        }

        public static decimal GetDecimalId()
        {
            lock (Locker)
            {
                if (_deviceId < 0)
                {
                    throw new InvalidOperationException("Device not specified");
                }

                decimal elapsedTime = GetElapsedTime();

                // A clock that has stepped back to an earlier second than the last ID throws
                // instead of risking a repeated ID.
                if (elapsedTime < _lastTime)
                {
                    throw new Exception("Clock time is before previous ID causing risk of duplicate ID");
                }

                if (_systemId < 0 || _systemId > 9999999)
                {
                    throw new InvalidOperationException("System ID must be in range 0 - 9,999,999");
                }

                // A new second resets the counter to 0, and the same second increments it, so
                // counter values 0 to 99999 allow 100,000 IDs per second.
                if (elapsedTime > _lastTime)
                {
                    _lastTime = elapsedTime;
                    _counter = 0;
                }
                else
                {
                    _counter++;
                    if (_counter > 99999)
                    {
                        throw new Exception("Too many IDs in one second");
                    }
                }

                // The system is shifted by 10^21, the seconds by 10^11 and the counter by 10^6.
                // For example, system 12, seconds 700000000, counter 3 and device 45 format as
                // 0000012_0700000000_00003_000045.
                decimal returnId = _systemId * 1000000000000000000000m + elapsedTime * 100000000000m + _counter * 1000000m + _deviceId;
                return returnId;
            }
        }

        /// <summary>
        /// Combines three random values of about 32 bits as n1 + n2·M + n3·M², with M =
        /// UInt32.MaxValue, then divides by ten and truncates.
        /// </summary>
        public static decimal GetRandomDecimalId()
        {
            decimal maxValue = UInt32.MaxValue;
            decimal n1 = RandomLong();
            decimal n2 = RandomLong();
            decimal n3 = RandomLong();
            n2 = maxValue * n2;
            n3 = maxValue * maxValue * n3;
            return Math.Truncate((n1 + n2 + n3) / 10.0m);
        }

        private static long RandomLong()
        {
            long num;
            do
            {
                byte[] buf = MakeRandomBytes(4);
                long i1 = buf[0];
                long i2 = buf[1];
                long i3 = buf[2];
                long i4 = buf[3];

                // The four bytes form an unsigned 32-bit value. Subtracting one and retrying while
                // the result is not positive keeps it between 1 and UInt32.MaxValue − 1.
                num = Math.Abs(i1 + (i2 << 8) + (i3 << 16) + (i4 << 24)) - 1;
            } while (num <= 0);
            return num;
        }

        private static byte[] MakeRandomBytes(int length)
        {
            var rngCsp = new RNGCryptoServiceProvider();

            // Array to hold the random bytes
            var buffer = new byte[length];

            // Fill the buffer up with junk
            rngCsp.GetBytes(buffer);
            return buffer;
        }

        public static string GetFormattedDecimal(decimal id)
        {
            return id.ToString("0000000_0000000000_00000_000000");
        }

        public static decimal GetQueryIdForDateTime(int systemId, DateTime dateTime)
        {
            // Counter and device stay zero, so this is the smallest ID GetDecimalId can give for
            // that system and second. The cast truncates fractional seconds, whereas
            // GetElapsedTime rounds.
            var secs = (UInt64)(dateTime - _epoch).TotalSeconds;
            var id = systemId * 1000000000000000000000m + secs * 100000000000m;
            return id;
        }

        public static DateTime GetDateTimeFromKeyVersion(int keyVersion)
        {
            return _epoch.AddSeconds(keyVersion);
        }

        public static DateTime GetDateTimeFromId(decimal id)
        {
            var secs = GetSecsFromEpochFromId(id);
            return _epoch.AddSeconds(secs);
        }

        public static UInt64 GetSecsFromEpochFromId(decimal id)
        {
            var systemId = GetSystemIdFromId(id);
            // Dividing the remainder by 10^11 leaves the seconds plus a fraction holding counter
            // and device, which the UInt64 cast drops, so the earlier example yields 700000000.
            id = id - (systemId * 1000000000000000000000m);
            var secs = (UInt64)(id / 100000000000m);
            return secs;
        }

        public static int GetSystemIdFromId(decimal id)
        {
            var systemId = (int)Math.Floor((double)(id / 1000000000000000000000m));
            return systemId;
        }

        public static int GetDeviceIdFromId(decimal id)
        {
            // The low six digits hold the device, so the earlier example returns 45.
            return (int)(id % 1000000m);
        }

        public static decimal GetElapsedTime()
        {
            // Rounds to a whole second, so a time more than half a second past a boundary counts
            // as the next second.
            return (decimal)Math.Round((_dtp.GetUtcNow().DateTime - _epoch).TotalSeconds, 0);
        }
        
        public static int GetNewKeyVersion(IFpDateTimeProvider dtp)
        {
            return (int) (dtp.GetUtcNow().DateTime - _epoch).TotalSeconds;
        }

        public static string MakeFileNameFromIdAndKeyVersion(decimal id, int keyVersion, string extension)
        {
            var ext = "";
            if (extension != "")
            {
                ext = "." + extension;
            }
            // G29 writes the whole integer, so id 123, key version 456 and extension "bin" give
            // "123-456.bin"; an empty extension omits the dot.
            return id.ToString("G29") + "-" + keyVersion + ext;

        }

        public static int GetKeyVersionFromFileName(string fileName)
        {
            // Takes the text before the first dot, then the part after the first dash, so
            // "123-456.bin" yields 456.
            var files = fileName.Split(new[] { "." }, StringSplitOptions.None);
            var parts =files[0].Split(new[] { "-" }, StringSplitOptions.None);
            return Int32.Parse(parts[1]);
        }

        public static decimal GetDecimalIdFromFileName(string fileName)
        {
            // Parses the text before the first dash, so "123-456.bin" yields 123.
            var parts = fileName.Split(new[] { "-" }, StringSplitOptions.None);
            return decimal.Parse(parts[0]);
        }
    }
}
