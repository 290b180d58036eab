/*
 * Image field whose TextValue and MediaId describe an attached image. Mandatory fields need both.
 * Any text that is present must match the definition's optional regular expression and fit its
 * maximum length.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldImage : FpField
    {
        public FpFieldImage()
            : base()
        {
        }


        public FpFieldImage(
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
            // A MediaId of 0 is treated as no image stored.
            if (FieldDef.IsMandatory)
            {
                if (string.IsNullOrEmpty(TextValue))
                {
                    return false;
                }
                if (MediaId == 0)
                {
                    return false;
                }
            }

            // These checks also run for optional fields whenever text is present, after any
            // mandatory checks have passed.
            if (!string.IsNullOrEmpty(TextValue))
            {
                try
                {
                    string regEx = FieldDef.DataDef.RegEx;
                    // The pattern is tested before the length. An invalid pattern throws inside
                    // the try block, and the catch turns that into false.
                    if (!string.IsNullOrEmpty(regEx)
                        && !Regex.IsMatch(TextValue, regEx))
                    {
                        return false;
                    }

                    return TextValue.Length <= FieldDef.DataDef.MaxLength;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
