/*
 * Issues numeric IDs whose decimal digits pack a system ID, an elapsed-time value, a per-time
 * counter and a process number, and forwards every other ID, date and file-name helper to
 * FpIdClient. Initialize must run first: it range-checks and stores the process number,
 * initializes FpIdClient and clears the time and counter state. GetDecimalId then reads the
 * elapsed time from FpIdClient and, under the same lock as Initialize, advances the shared
 * _lastTime and _counter so that calls landing on the same time value still get distinct counter
 * digits, while a clock that moves backwards is rejected.
 */
using System;

namespace Priveno.Net.Fp
{
    public static class FpIdServer
    {
        /// <summary>
        /// Serializes the read-compare-update of _lastTime and _counter in GetDecimalId with the
        /// resets in Initialize, so two concurrent callers cannot both take the same time and
        /// counter.
        /// </summary>
        private static readonly object _locker = new object();
        private static IFpDateTimeProvider _dtp;
        private static int _processId;
        /// <summary>
        /// Elapsed-time value used by the most recent ID; GetDecimalId refuses any smaller value.
        /// </summary>
        private static decimal _lastTime;
        /// <summary>
        /// Position within _lastTime: 0 for the first ID at a new time value, counting up to a cap
        /// of 99,999.
        /// </summary>
        private static decimal _counter;
        public static void Initialize(IFpDateTimeProvider dateTimeProvider, int processId)
        {
            lock (_locker)
            {
                if (processId > 99999 || processId < 1)
                {
                    throw new ArgumentException("Process ID must be between 1 and 99,999");
                }

                FpIdClient.Initialize(dateTimeProvider, 1, 1);
                _dtp = dateTimeProvider;
                // Adding 900,000 turns the accepted 1–99,999 into 900,001–999,999, always exactly
                // six digits, which fills the lowest field of the ID.
                _processId = 900000 + processId;
                _lastTime = 0;
                _counter = 0;
            }
        }

        public static decimal GetDecimalId(int systemId)
        {
            lock (_locker)
            {

                decimal currTime = GetElapsedTime();
                // The clock check runs before the system ID check, and both failures throw before
                // any state changes, so _lastTime and _counter stay as they were.
                if (currTime < _lastTime)
                {
                    throw new Exception("Clock time is before previous ID causing risk of duplicate ID");
                }

                if (systemId < 0 || systemId > 9999999)
                {
                    throw new InvalidOperationException("System ID must be in range 0 - 9,999,999");
                }

                // At a new time value the counter restarts at 0; within the same value it
                // increments, allowing 100,000 IDs (0–99,999) per time value before the exception.
                if (currTime > _lastTime)
                {
                    _lastTime = currTime;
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

                // Digit layout from the lowest: process number in 10^0–10^5, counter in
                // 10^6–10^10, time from 10^11, system ID from 10^21; the time stays clear of the
                // system ID only while it is below 10^10. Example: process 42 (stored 900042),
                // counter 2, time 1000, system 3 gives 3000000100000002900042. The largest system
                // ID times 10^21 stays under decimal's maximum of about 7.9 × 10^28.
                decimal decId = _processId + _counter * 1000000 + currTime * 100000000000m + systemId * 1000000000000000000000m;

                return decId;
            }
        }

        // Can't check for uniqueness - needs access to all database records.
        public static decimal GetRandomDecimalId()
        {
            // Takes no lock and does not touch _lastTime or _counter, so these IDs are not
            // sequenced with those from GetDecimalId.
            return FpIdClient.GetRandomDecimalId();
        }

        public static string GetFormattedDecimal(decimal id)
        {
            return FpIdClient.GetFormattedDecimal(id);
        }

        public static decimal GetQueryIdForDateTime(int systemId, DateTime dateTime)
        {
            return FpIdClient.GetQueryIdForDateTime(systemId, dateTime);
        }

        public static DateTime GetDateTimeFromKeyVersion(int keyVersion)
        {
            return FpIdClient.GetDateTimeFromKeyVersion(keyVersion);
        }

        public static DateTime GetDateTimeFromId(decimal id)
        {
            return FpIdClient.GetDateTimeFromId(id);
        }

        public static ulong GetSecsFromEpochFromId(decimal id)
        {
            return FpIdClient.GetSecsFromEpochFromId(id);
        }

        public static int GetSystemIdFromId(decimal id)
        {
            return FpIdClient.GetSystemIdFromId(id);
        }

        public static decimal GetElapsedTime()
        {
            // The same time source GetDecimalId compares against _lastTime.
            return FpIdClient.GetElapsedTime();
        }

        public static int GetNewKeyVersion(IFpDateTimeProvider dtp)
        {
            return FpIdClient.GetNewKeyVersion(dtp);
        }

        /// <summary>
        /// Create a file name for a media item from its Id and key version.
        /// </summary>
        /// <param name="id">Media Id</param>
        /// <param name="keyVersion">Key version</param>
        /// <param name="extension">File extension</param>
        /// <returns></returns>
        public static string MakeFileNameFromIdAndKeyVersion(decimal id, int keyVersion, string extension)
        {
            return FpIdClient.MakeFileNameFromIdAndKeyVersion(id, keyVersion, extension);
        }

        public static int GetKeyVersionFromFileName(string fileName)
        {
            return FpIdClient.GetKeyVersionFromFileName(fileName);
        }

        public static decimal GetDecimalIdFromFileName(string fileName)
        {
            return FpIdClient.GetDecimalIdFromFileName(fileName);
        }
    }
}
