/*
 * A date field that stores its value as an FpDateTime string in TextValue and shows it in the
 * short date format. Validation runs only when the field is mandatory or filled. The text must
 * parse and fall within any MinDate/MaxDate settings. While the form is not completed, it must
 * also fall within MaxDaysAgo/MaxDaysInFuture of the form's local creation date. Resetting can
 * swap a date placeholder default for today's date from the injected provider.
 */
using System;
namespace Priveno.Net.Fp
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class FpFieldDate : FpField
    {
        public FpFieldDate()
        {
        }
        public FpFieldDate(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider) : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }
        [System.Runtime.Serialization.IgnoreDataMember]
        public override string TextValueFormatted
        {
            get
            {
                // Empty text formats as empty instead of being parsed, and "d" is the culture's
                // short date pattern.
                if (string.IsNullOrEmpty(TextValue)) return string.Empty;

                return new FpDateTime(TextValue).DateTime.ToString("d");
            }
        }
        /// <summary>
        /// These flags depend only on whether the text is empty, not on the date itself.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public override bool IsNoOrEmpty => TextValue == "";
        [System.Runtime.Serialization.IgnoreDataMember]
        public override bool IsYesOrPop => TextValue != "";
        public override void Calc()
        {
            // don't do anything...
        }
        protected override bool DoValidation()
        {
            // A mandatory field is validated even when empty, so empty text then fails the parse
            // check below.
            if (FieldDef.IsMandatory || (!string.IsNullOrEmpty(TextValue)))
            {
                // check general datetime requirements
                if (FpDateTime.IsDateTimeStringValid(TextValue))
                {
                    FpDateTime txtDT = new FpDateTime(TextValue);
                    // check if there are any datatype specific requirements
                    var TxtMaxDate = FieldDef.DataDef.GetDatatypeSpecificSetting("MaxDate");
                    var TxtMinDate = FieldDef.DataDef.GetDatatypeSpecificSetting("MinDate");
                    var MaxDaysAgo = FieldDef.DataDef.GetDatatypeSpecificSetting("MaxDaysAgo");
                    var MaxDaysInFuture = FieldDef.DataDef.GetDatatypeSpecificSetting("MaxDaysInFuture");
                    // A bound setting that is missing or cannot be parsed is skipped instead of
                    // failing validation.
                    if ((TxtMaxDate != null) && (FpDateTime.IsDateTimeStringValid(TxtMaxDate.SettingValue)))
                    {
                        DateTime maxDate = new FpDateTime(TxtMaxDate.SettingValue).DateTime;
                        if (txtDT.DateTime > maxDate)
                        {
                            return false;
                        }
                    }
                    if ((TxtMinDate != null) && (FpDateTime.IsDateTimeStringValid(TxtMinDate.SettingValue)))
                    {
                        DateTime minDate = new FpDateTime(TxtMinDate.SettingValue).DateTime;
                        if (txtDT.DateTime < minDate)
                        {
                            return false;
                        }
                    }
                    // The relative windows apply only to forms that are not completed. They are
                    // measured from the form's creation date, not from now.
                    if (ParentForm.FormState == FormState.NotCompleted)
                    {
                        DateTime today = ParentForm.CreateDateTimeLocal.DateTime.Date;
                        if ((MaxDaysAgo != null) && (FpLib.IsNumeric(MaxDaysAgo.SettingValue)))
                        {
                            // For example, a form created on 10 March with MaxDaysAgo 7 gives 3
                            // March, so any earlier date fails. The time of day is dropped on both
                            // sides of the comparison.
                            DateTime maxDays = today.AddDays(-double.Parse(MaxDaysAgo.SettingValue));
                            if (txtDT.DateTime.Date < maxDays)
                            {
                                return false;
                            }
                        }
                        if ((MaxDaysInFuture != null) && (FpLib.IsNumeric(MaxDaysInFuture.SettingValue)))
                        {
                            // For example, MaxDaysInFuture 5 from 10 March allows dates up to 15
                            // March inclusive.
                            DateTime maxDays = today.AddDays(double.Parse(MaxDaysInFuture.SettingValue));
                            if (txtDT.DateTime.Date > maxDays)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        public override void FillWithTestData()
        {
            // The test data is today's date from the injected provider.
            SetTextValue(_DateTimeProvider.GetToday().DateTimeString);
        }
        public override bool ResetToDefault()
        {
            base.ResetToDefault();
            // The base reset always runs first. A locked field, or one with a nonzero SkippedFrom,
            // keeps its value and returns false.
            if (!IsLocked && (SkippedFrom == 0))
            {
                string defaultVal = FieldDef.DataDef.DefaultTextValue;

                // Each of the three placeholders, compared case-insensitively, gets the same
                // GetToday value. The backing field is written directly, so the TextValue change
                // notification is raised explicitly.
                if (defaultVal.Equals("{DATENOW}", StringComparison.OrdinalIgnoreCase) || defaultVal.Equals("{DATETIMENOW}", StringComparison.OrdinalIgnoreCase) || defaultVal.Equals("{TIMENOW}", StringComparison.OrdinalIgnoreCase))
                {
                    _TextValue = _DateTimeProvider.GetToday().ToString(); // Date/Time only or time only...
                    OnPropertyChanged("TextValue");
                }

                return true;
            }
            else return false;
        }
    }
}
