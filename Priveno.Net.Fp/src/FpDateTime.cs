using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// A date and time held as round-trip text in UTC ("Z") or local ("L") form. DateTimeString is
    /// the only data member. DataContractSerializer skips constructors and initializers, so after
    /// loading, _dateTime is whatever the DateTimeString setter parsed.
    /// </summary>
    [DataContract]
    [Serializable]
    public sealed class FpDateTime : FpBase, IFpDateTime, INotifyPropertyChanged
    {

        /// <summary>
        /// Event fired on property change
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // The actual DateTime object. Note that this object is not DataMember but is instead rebuilt from
        // the DateTimeString.
        private DateTime _dateTime = DateTime.MinValue;

        // The String representation of the DateTime actually gets serialized. By storing times as a string we
        // get around several issues with differences in datetime handling between .NET and javascript and 
        // ensure there is no loss in the date/time round trip.
        private string _dateTimeString = "0001-01-01T00:00:00L";

        // Empty constructor for deseriailization
        public FpDateTime()
        {}

        /// <summary>
        /// Midnight on 0001-01-01 with the chosen kind, so an empty value can still be marked as
        /// UTC or local.
        /// </summary>
        public FpDateTime(DateTimeKind kind)
        {
            DateTime mindate = DateTime.MinValue;
            DateTime = new DateTime(mindate.Year, mindate.Month, mindate.Day, mindate.Hour, mindate.Minute, mindate.Second, kind);
        }

        public FpDateTime(int year, int month, int day, int hour, int min, int second, DateTimeKind kind)
        {
            DateTime = new DateTime(year, month, day, hour, min, second, kind);
        }

        public FpDateTime(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        /// <summary>
        /// Throws for any text StringToDateTime rejects.
        /// </summary>
        public FpDateTime(string dateTimeString)
        {
            DateTimeString = dateTimeString;
        }

        // DataMember
        [DataMember]
        public string DateTimeString
        {
            get => _dateTimeString;
            set
            {
                // Parsing happens before assignment, so a rejected string leaves both fields
                // unchanged. The text is kept exactly as given, fractions included, while the
                // DateTime holds whole seconds: with "2012-01-23T14:10:22.111Z" the string keeps
                // ".111" but the DateTime reads 22 seconds. Only the DateTimeString change is
                // raised.
                DateTime newDateTime = StringToDateTime(value);
                _dateTime = newDateTime;
                _dateTimeString = value;
                OnPropertyChanged(nameof(DateTimeString));

            }
        }

        // IgnoreData -- just rebuild Datetime object from DateTimeString
        [IgnoreDataMember]
        public DateTime DateTime
        {
            get => _dateTime;
            set
            {
                // The string drops the sub-second part that _dateTime keeps, so that part is lost
                // on the next round trip. Only the DateTime change is raised.
                string dateTimeString = DateTimeToString(value);
                _dateTimeString = dateTimeString;
                _dateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        [IgnoreDataMember]
        public DateTime Time
        {
            get
            {
                DateTime mindate = DateTime.MinValue;
                // The date part is pinned to 0001-01-01. The kind is kept and milliseconds are
                // dropped.
                return new DateTime(mindate.Year, mindate.Month, mindate.Day, _dateTime.Hour, _dateTime.Minute, _dateTime.Second, _dateTime.Kind);
            }
            set
            {
                // This replaces the whole value, so setting Time discards the stored date.
                DateTime mindate = DateTime.MinValue;
                DateTime newDateTime = new DateTime(mindate.Year, mindate.Month, mindate.Day, value.Hour, value.Minute, value.Second, value.Kind);
                DateTime = newDateTime;
            }
        }


        [IgnoreDataMember]
        public DateTime Date
        {
            get => new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, 0, 0, 0, _dateTime.Kind);
            set
            {
                // Setting Date discards the stored time; the result is midnight of the given day.
                DateTime newDateTime = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, value.Kind);
                DateTime = newDateTime;
            }
        }


        [IgnoreDataMember]
        public bool IsUtc => _dateTime.Kind == DateTimeKind.Utc;

        [IgnoreDataMember]
        public DateTimeKind Kind => _dateTime.Kind;


        public static bool IsDateTimeStringValid(string dateTimeString)
        {
            try
            {
                // Null or empty input returns false, and any parse failure is reported as false
                // instead of being thrown.
                if (!String.IsNullOrEmpty(dateTimeString))
                {
                    StringToDateTime(dateTimeString);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString()
        {
            // Returns the round-trip form, not a culture-specific display string.
            return DateTimeToString(DateTime);
        }

        public static DateTime StringToDateTime(string dateTimeString)
        {
            // trim dateTimeString if included fractions of a second - keep the date plus the char indicatign UTC vs "Local" time
            dateTimeString = TrimIso8601String(dateTimeString);

            // If last character is "Z" then has UTC date and time
            if (dateTimeString.Length == 20)
            {
                // After trimming, only the 20-character form is accepted: 19 characters of date
                // and time plus the suffix.
                if (dateTimeString.Substring(dateTimeString.Length - 1, 1) == "Z")
                {
                    DateTime myDateTime = DateTime.ParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
                    // Rebuilt so the result carries Utc kind and whole seconds.
                    return new DateTime(myDateTime.Year, myDateTime.Month, myDateTime.Day, myDateTime.Hour, myDateTime.Minute, myDateTime.Second, DateTimeKind.Utc);
                }
                // If last character is "L" then has Local (Clock) date and time
                if (dateTimeString.Substring(dateTimeString.Length - 1, 1) == "L")
                {
                    DateTime myDateTime = DateTime.ParseExact(dateTimeString, "yyyy-MM-ddTHH:mm:ssL", CultureInfo.InvariantCulture);
                    // The L suffix always reads back as Local, even when the text was written from
                    // an Unspecified DateTime.
                    return new DateTime(myDateTime.Year, myDateTime.Month, myDateTime.Day, myDateTime.Hour, myDateTime.Minute, myDateTime.Second, DateTimeKind.Local);
                }
            }
            // Reached for any length other than 20 after trimming, or for a suffix other than Z or
            // L. A null string fails earlier, in TrimIso8601String.
            throw new ArgumentException();
        }

        /// <summary>
        /// Trims a string of a form that represents an extended ISO8601 date (including fractions of a second)
        /// e.g. "2012-01-23T14:10:22.111Z" or "2012-01-23T14:10:22.111L" to a shorter form that does not include
        /// the fraction of a second.
        /// </summary>
        /// <param name="sourceString"></param>
        /// <returns></returns>
        private static string TrimIso8601String(string sourceString)
        {
            if (sourceString.Length > 20)
            {
                // Keeps the first 19 characters and the last one: "2012-01-23T14:10:22.111Z" (24
                // characters) becomes "2012-01-23T14:10:22Z". Every character in between is
                // dropped, not only a fraction.
                return sourceString.Substring(0, 19) + sourceString.Substring(sourceString.Length - 1, 1);
            }
            return sourceString;
        }

        public static string DateTimeToString(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            }

            // Local and Unspecified both get "L", so an Unspecified value comes back as Local from
            // StringToDateTime.
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ssL", CultureInfo.InvariantCulture);
        }

        #region propchanged
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
