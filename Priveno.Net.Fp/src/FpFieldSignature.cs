using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    [DataContract]
    [Serializable]
    public class FpFieldSignature : FpField
    {
        public FpFieldSignature()
            : base()
        {
        }


        public FpFieldSignature(
            int fieldId,
            IFpFieldDef fieldDef,
            IFpForm parentForm,
            IFpDateTimeProvider dateTimeProvider,
            IFpCryptoCompClientProvider cryptoCompProvider)
            : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
        {
        }


        /// <summary>
        /// MediaId 0 means not signed. A signed field is valid only if the SHA-256 hash of the
        /// form's current signing key equals the stored SigningKeySha256.
        /// </summary>
        protected override bool DoValidation()
        {
            if (!FieldDef.IsMandatory && MediaId == 0)
            {
                return true; //If not mandatory and no signature is registered the field is OK
            }
            if (FieldDef.IsMandatory && MediaId == 0)
            {
                return false;
            }

            //Cannot have empty signing key since we count MediaId == 0 as not having signed
            var signingKey = ParentForm.GetSigningKey(this);
            // The signing key is fetched per field, passing this field, so each field can be
            // checked against its own key.
            return _CryptoCompProvider.Sha256Hash(signingKey) == SigningKeySha256;
        }

    }
}
