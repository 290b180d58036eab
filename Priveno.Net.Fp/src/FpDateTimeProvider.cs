/*
 * Reads the system clock on each call and wraps the local or UTC timestamp, date, or time of day
 * in an FpDateTime.
 */
using System;

namespace Priveno.Net.Fp
{
    [Serializable]
    public sealed class FpDateTimeProvider : MarshalByRefObject, IFpDateTimeProvider
    {
        public IFpDateTime GetNow()
        {
            return new FpDateTime(DateTime.Now);
        }

        public IFpDateTime GetUtcNow()
        {
            return new FpDateTime(DateTime.UtcNow);
        }

        public IFpDateTime GetToday()
        {
            return new FpDateTime(DateTime.Today);
        }

        public IFpDateTime GetUtcToday()
        {
            var now = DateTime.UtcNow;

            // Truncates to midnight while keeping DateTimeKind.Utc; DateTime.Today would give the
            // local date instead.
            return new FpDateTime(new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Utc));
        }

        public IFpDateTime GetTime()
        {
            var nowLocal = DateTime.Now;
            var minValue = DateTime.MinValue;

            // Puts the time of day on DateTime.MinValue's date, 0001-01-01, and drops
            // milliseconds, so 14:05:09.750 becomes 0001-01-01 14:05:09.
            return new FpDateTime(new DateTime(minValue.Year, minValue.Month, minValue.Day, nowLocal.Hour, nowLocal.Minute, nowLocal.Second, DateTimeKind.Local));
        }

        public IFpDateTime GetUtcTime()
        {
            var now = DateTime.UtcNow;
            var minValue = DateTime.MinValue;

            // Same as GetTime, but read from the UTC clock and marked with Utc kind.
            return new FpDateTime(new DateTime(minValue.Year, minValue.Month, minValue.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc));
        }
    }
}
