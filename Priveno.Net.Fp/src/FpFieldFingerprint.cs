/*
 * Fingerprint field that adds no display or calculation overrides and only redefines validation
 * around an attached media item (MediaId) and its text value.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldFingerprint : FpField
    {
        public FpFieldFingerprint()
            : base()
        {
        }

        public FpFieldFingerprint(
            int fieldId,
            IFpFieldDef fieldDef,
            IFpForm parentForm,
            IFpDateTimeProvider dateTimeProvider,
            IFpCryptoCompClientProvider cryptoCompProvider)
            : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }


        protected override bool DoValidation()
        {
            if (FieldDef.IsMandatory)
            {
                return (MediaId != 0) && !string.IsNullOrEmpty(TextValue);
            }
            else
            {
                // Optional fields pass when nothing is attached or when text is present. They fail
                // only when a MediaId is set with empty text.
                return FieldDef.IsMandatory || (MediaId == 0) || !string.IsNullOrEmpty(TextValue);
            }
        }

    }
}
