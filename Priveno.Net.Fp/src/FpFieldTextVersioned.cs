using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type TextVersioned
	/// </summary>
	[Serializable]
	[DataContract]
	public class FpFieldTextVersioned : FpField
	{
		/// <summary>
		/// Needed for deserialization
		/// </summary>
		public FpFieldTextVersioned() : base()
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
		public FpFieldTextVersioned(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
			IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
			: base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
		{

		}
	}//class
}//namespace
