using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type Smart
	/// </summary>
	
	[DataContract]
	public class FpFieldSmart : FpField
    {

        /// <summary>
        /// Needed for deserialization
        /// </summary>
        public FpFieldSmart() : base()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fieldId">Id of field</param>
        /// <param name="fieldDef">Definition of the field</param>
        /// <param name="parentForm">Form that holds the field</param>
        /// <param name="dateTimeProvider">DateTime provider</param>
        /// <param name="cryptoCompProvider">Cryptographic Component Provider</param>
        public FpFieldSmart(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
            : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
		{

        }

        /// <summary>
        /// Custom validation
        /// </summary>
        /// <returns>True, if field is valid</returns>
        protected override bool DoValidation()
        {
            return true;
        }

        /// <summary>
        /// Sets the value of TextValue taking it from the items FpSmartDataItem
        /// </summary>
        /// <param name="items">items containing the smart data</param>
        public void SetTextValue(IEnumerable<FpSmartDataItem> items)
        {
            // The items are copied into an array before serialising, so a lazy sequence is
            // enumerated exactly once and a null items argument throws here.
            base.SetTextValue(items.ToArray().SerializeToString());
        }

        /// <summary>
        /// Gets the smart value as a collections of FpSmartDataItem
        /// </summary>
        /// <returns>Smart value as FpSmartDataItem</returns>
        public IEnumerable<FpSmartDataItem> GetSmartValues()
        {
            // Null, not an empty sequence, is returned when no text is stored, so callers must
            // check for null.
            IEnumerable<FpSmartDataItem> retval = null;
            if (!string.IsNullOrEmpty(this.TextValue))
            {
                // Deserialises the whole stored text as an array of items; text that was not
                // written by SetTextValue(items) will not round-trip.
                retval = this.TextValue.Deserialize<FpSmartDataItem[]>();
            }
            return retval;
        }

        /// <summary>
        /// Gets the formatted value of the PrimaryValue SmartFieldDef
        /// </summary>
        public override string TextValueFormatted
        {
            get
            {
                string retVal = string.Empty;
                IEnumerable<FpSmartDataItem> smartData = GetSmartValues();
                if (smartData != null)
                {
                    // Only the first item whose definition is marked primary is shown; items
                    // without a definition are skipped, and later primary items are ignored.
                    FpSmartDataItem pd = smartData.Where(s => s.SmartFieldDef != null && s.SmartFieldDef.IsPrimary).FirstOrDefault();
                    if (pd != null)
                    {
                        retVal = pd.Value;
                    }
                }

                // Empty when there is no stored text, no primary item, or the primary item's value
                // is empty.
                return retVal;
            }
        }
    }//class
}//namespace
