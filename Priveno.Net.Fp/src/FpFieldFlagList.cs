/*
 * Flag-list field whose stored TextValue is shown unformatted and drives the empty/populated
 * flags: any non-empty text counts as a yes. Validation only checks mandatory presence. Test data
 * copies text, code and numeric value from one of the field definition's presets.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldFlagList : FpField
    {
        public FpFieldFlagList()
            : base()
        {
        }


        public FpFieldFlagList(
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
                return TextValue;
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
            if (FieldDef.IsMandatory)
            {
                // Mandatory means at least one character, so whitespace alone counts as filled.
                return (TextValue.Length > 0);
            }
            else
            {
                return true;
            }
        }

        public override void FillWithTestData()
        {
            if ((FieldDef.DataDef.PresetDefs != null) && (FieldDef.DataDef.PresetDefs.Count > 0))
            {
                // Each call seeds from a fresh Guid hash rather than the clock, so calls made
                // close together get different seeds.
                Random rnd = new Random(Guid.NewGuid().GetHashCode());

                int maxIndex = FieldDef.DataDef.PresetDefs.Count;
                // Random.Next(n) returns a value from 0 up to n - 1. With a single preset this is
                // Next(0), which returns 0, so that preset is used.
                int randomIndex = rnd.Next(maxIndex - 1);

                Priveno.Net.Fp.IFpListItem randomListItemObj = FieldDef.DataDef.PresetDefs[randomIndex];

                SetTextValue(randomListItemObj.PresetText);
                SetCodeValue(randomListItemObj.PresetCode);
                SetNumericValue(randomListItemObj.PresetValue);
            }
        }

    }
}
