/*
 * Single-choice list field: the chosen item's text is stored in TextValue and displayed as is, and
 * non-empty text counts as populated. Validation requires text only when the field is mandatory.
 * Test data picks one of the definition's presets and copies its text, code and numeric value.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldList : FpField
    {
        public FpFieldList()
            : base()
        {
        }


        public FpFieldList(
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
                // Any non-empty text, even whitespace, satisfies a mandatory field.
                return TextValue.Length > 0;
            }
            return true;
        }

        public override void FillWithTestData()
        {
            // Without presets, the field is left unchanged.
            if ((FieldDef.DataDef.PresetDefs != null) && (FieldDef.DataDef.PresetDefs.Count > 0))
            {
                // A new Guid's hash seeds the generator on every call.
                Random rnd = new Random(Guid.NewGuid().GetHashCode());

                int maxIndex = FieldDef.DataDef.PresetDefs.Count;
                // With one preset this is Next(0), which returns 0, so the sole preset is chosen.
                int randomIndex = rnd.Next(maxIndex - 1);

                Priveno.Net.Fp.IFpListItem randomListItemObj = FieldDef.DataDef.PresetDefs[randomIndex];

                SetTextValue(randomListItemObj.PresetText);
                SetCodeValue(randomListItemObj.PresetCode);
                SetNumericValue(randomListItemObj.PresetValue);
            }
        }

    }
}
