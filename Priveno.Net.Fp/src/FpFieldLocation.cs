/*
 * Location field whose TextValue is a serialized FpLocFix. Display parses it into a coordinate
 * line, and validation delegates to FpLocFix.IsLocationStringValid. Test data serializes a fixed
 * position stamped with today's date from the injected date-time provider.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldLocation : FpField
    {
        public FpFieldLocation()
            : base()
        {
        }


        public FpFieldLocation(
            int fieldId,
            IFpFieldDef fieldDef,
            IFpForm parentForm,
            IFpDateTimeProvider dateTimeProvider,
            IFpCryptoCompClientProvider cryptoCompProvider)
            : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }


        [IgnoreDataMember]
        public override string TextValueFormatted
        {
            get
            {
                if (string.IsNullOrEmpty(TextValue))
                {
                    return string.Empty;
                }
                FpLocFix location = FpLocFix.StringToLocFix(TextValue);
                // Latitude and longitude get six decimals, while accuracy and altitude are rounded
                // to whole numbers. For example, Lat 51.5, Lon -0.12, Accuracy 5 and Alt 30 give
                // "51.500000 -0.120000 +/-5,30m" under a culture that uses a dot as decimal
                // separator.
                return string.Format("{0:F6} {1:F6} +/-{2:0},{3:0}m", location.Lat, location.Lon, location.Accuracy, location.Alt);
            }
        }

        [IgnoreDataMember]
        public override bool IsNoOrEmpty
        {
            get
            {
                return TextValue == "";
            }
        }

        [IgnoreDataMember]
        public override bool IsYesOrPop
        {
            get
            {
                return TextValue != "";
            }
        }


        public override void Calc()
        { }


        protected override bool DoValidation()
        {
            // Only an optional, empty field skips the parser check.
            return (!FieldDef.IsMandatory && string.IsNullOrEmpty(TextValue))
                || FpLocFix.IsLocationStringValid(TextValue);
        }

        public override void FillWithTestData()
        {
            FpLocFix location = new FpLocFix(51.000, 1.000, 0, _DateTimeProvider.GetToday(), 0, 0, LocationSource.GPS, "///what.three.words");
            SetTextValue(location.LocationString);
        }

    }
}
