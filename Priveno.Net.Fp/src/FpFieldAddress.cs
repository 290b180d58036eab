/*
 * An address field with no logic of its own: both constructors defer to FpField, so validation and
 * formatting come from the base class.
 */
using System;
namespace Priveno.Net.Fp
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class FpFieldAddress : FpField
    {
        public FpFieldAddress()
        {
        }
        public FpFieldAddress(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider) : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }
    }
}
