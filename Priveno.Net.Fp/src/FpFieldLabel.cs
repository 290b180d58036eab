/*
 * Label field that holds no user value. It displays nothing, always reports itself as no-or-empty
 * and never as yes-or-pop, has nothing to calculate and always validates, so a mandatory flag on
 * its definition has no effect.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldLabel : FpField
    {
        public FpFieldLabel()
            : base()
        {
        }


        public FpFieldLabel(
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
                return string.Empty;
            }
        }

        [IgnoreDataMember]
        public override bool IsNoOrEmpty
        {
            get
            {
                return true;
            }
        }

        [IgnoreDataMember]
        public override bool IsYesOrPop
        {
            get
            {
                return false;
            }
        }


        public override void Calc()
        { }


        protected override bool DoValidation()
        {
            return true;
        }

        public override void FillWithTestData()
        {
            // Test data clears the text rather than filling it, which keeps the label consistent
            // with its empty display and flags.
            SetTextValue(string.Empty);
        }

    }
}
