/*
 * Embedded image field validated like the linked image field, with one more mandatory condition:
 * the Media string itself must be non-empty, alongside a non-empty TextValue and a non-zero
 * MediaId. It carries only [Serializable], with no DataContract attribute.
 */
using System;
using System.Text.RegularExpressions;

namespace Priveno.Net.Fp
{
    [Serializable]
    public class FpFieldImageEmbedded : FpField
    {
        public FpFieldImageEmbedded()
            : base()
        {
        }


        public FpFieldImageEmbedded(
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
                if (string.IsNullOrEmpty(TextValue))
                {
                    return false;
                }
                if (MediaId == 0)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(Media))
                {
                    return false;
                }
            }

            // Format rules apply to any non-empty TextValue, mandatory or not. The content of
            // Media is not checked here.
            if (!string.IsNullOrEmpty(TextValue))
            {
                try
                {
                    string regEx = FieldDef.DataDef.RegEx;
                    // Regex.IsMatch is unanchored, so a match anywhere in the text passes. An
                    // invalid pattern throws, and the catch turns that into false.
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
