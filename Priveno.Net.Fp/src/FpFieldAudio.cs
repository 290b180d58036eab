/*
 * An audio field that validates its text and attached media. A mandatory field needs both
 * non-empty text and a nonzero MediaId. Any text present is then checked against the definition's
 * regex and maximum length.
 */
using System;
using System.Text.RegularExpressions;
namespace Priveno.Net.Fp
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class FpFieldAudio : FpField
    {
        public FpFieldAudio()
        {
        }
        public FpFieldAudio(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider) : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }
        protected override bool DoValidation()
        {
            // check test length requirements if mandatory
            if (FieldDef.IsMandatory)
            {
                if (string.IsNullOrEmpty(TextValue))
                {
                    return false;
                }
                // A mandatory audio field also needs attached media, and a MediaId of 0 counts as
                // none.
                if (MediaId == 0)
                {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(TextValue))
            {
                // Any exception from the regex check, such as a malformed pattern in the
                // definition, makes the field invalid instead of propagating.
                try
                {
                    // check regluar expression
                    var regexString = FieldDef.DataDef.RegEx;
                    if (!string.IsNullOrEmpty(regexString))
                    {
                        if (!Regex.IsMatch(TextValue, regexString))
                        {
                            return false;
                        }
                    }
                    // check max length
                    return TextValue.Length <= FieldDef.DataDef.MaxLength;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                // This is reached only when the text is empty and the field is not mandatory.
                return true;
            }
        }
    }
}
