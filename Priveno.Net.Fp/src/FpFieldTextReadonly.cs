using System.Runtime.Serialization;
using System;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type TextReadonly
	/// </summary>
	[Serializable]
	[DataContract]
	public class FpFieldTextReadonly : FpField
	{
		/// <summary>
		/// Needed for deserialization
		/// </summary>
		public FpFieldTextReadonly() : base()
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
		public FpFieldTextReadonly(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
			IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
			: base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
		{

		}

	}//class
}//namespace
