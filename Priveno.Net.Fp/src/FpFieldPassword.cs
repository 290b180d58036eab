/*
 * Password field that keeps the entered text in TextValue but never shows it. Display returns
 * eight asterisks for any non-empty value, so the real length is hidden too. Validation requires
 * text when the field is mandatory and checks any text that is present against the definition's
 * optional regular expression. Test data sets a fixed password.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldPassword : FpField
    {
        public FpFieldPassword()
            : base()
        {
        }


        public FpFieldPassword(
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
                if (!string.IsNullOrEmpty(TextValue))
                {
                    return new string('*', 8);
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
            // An optional field with no text passes. Otherwise, empty text fails before the
            // pattern is consulted.
            if ((FieldDef.IsMandatory)
                || !string.IsNullOrEmpty(TextValue))
            {
                if (string.IsNullOrEmpty(TextValue))
                {
                    return false;
                }
                string regEx = FieldDef.DataDef.RegEx;
                if (!string.IsNullOrEmpty(regEx))
                {
                    // The match is unanchored, so the pattern need only match part of the
                    // password. There is no try block here, so an invalid pattern's
                    // ArgumentException reaches the caller.
                    return Regex.Match(TextValue, regEx).Success;
                }
                else
                {
                    return TextValue.Length > 0;
                }
            }
            else
            {
                return true;
            }
        }

        public override void FillWithTestData()
        {
            SetTextValue("TestPassword");
        }

    }
}
