using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldHyperlink : FpField
    {
        public FpFieldHyperlink()
            : base()
        {
        }


        public FpFieldHyperlink(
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
                // StringToHyperlink is reached only for strings that IsHyperlinkStringValid
                // accepts.
                if (!string.IsNullOrEmpty(TextValue)
                    && FpHyperlink.IsHyperlinkStringValid(TextValue))
                {
                    return FormatHyperlink(FpHyperlink.StringToHyperlink(TextValue));
                }

                return string.Empty;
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
            // Checks run when the field is mandatory or has text; an optional empty field passes
            // at once.
            if (FieldDef.IsMandatory
                || !string.IsNullOrEmpty(TextValue))
            {
                //Check hyperlink string value format and content
                if (!string.IsNullOrEmpty(TextValue))
                {
                    if (!FpHyperlink.IsHyperlinkStringValid(TextValue))
                    {
                        return false;
                    }

                    FpHyperlink fpHyperlink = FpHyperlink.StringToHyperlink(TextValue);
                }

                // length overflow
                if (TextValue.Length > FieldDef.DataDef.MaxLength)
                {
                    return false;
                }
                // Any exception from parsing or from an invalid pattern (Regex throws
                // ArgumentException) turns into a failed validation.
                try
                {
                    string regEx = FieldDef.DataDef.RegEx;
                    FpHyperlink fpHyp = FpHyperlink.StringToHyperlink(TextValue);
                    if (!string.IsNullOrEmpty(regEx))
                    {
                        // Regex.Match is unanchored, so a pattern matching any part of the URL
                        // passes unless it uses ^ and $.
                        return Regex.Match(fpHyp.Url, regEx).Success;
                    }
                    else
                    {
                        return TextValue.Length > 0;
                    }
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

        public override void FillWithTestData()
        {
            SetTextValue(FpLib.GenerateDummyText(FieldDef.DataDef.MaxLength));
        }


        protected string FormatHyperlink(FpHyperlink value)
        {
            string url = value.Url;

            bool bMightBeUrl = url.Contains(".");
            bool bIncludesProtocol = url.StartsWith("http://", StringComparison.CurrentCulture) || url.StartsWith("https://", StringComparison.CurrentCulture);
            if (bMightBeUrl && !bIncludesProtocol)
            {
                url = "http://" + value.Url;
            }

            return url;
        }

    }
}
