using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type Time
	/// </summary>
	[Serializable]
	[DataContract]
	public class FpFieldTime : FpField
	{
		/// <summary>
		/// Needed for deserialization
		/// </summary>
		public FpFieldTime()
			: base()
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
		public FpFieldTime(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
			IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider)
			: base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider)
		{

		}

		/// <summary>
		/// The text to display on the user interface. Used to display the value in the best readable format
		/// </summary>
		[IgnoreDataMember]
		public override string TextValueFormatted
		{
			get
			{
				if (String.IsNullOrEmpty(TextValue))
				{
					return String.Empty;
				}
				else
				{
					//These values always store DateTime strings and not only Times
					return new FpDateTime(TextValue).DateTime.ToString("t");
				}
			}
		}

		/// <summary>
		/// Questions of this type are considered to be empty or No when they hold no text
		/// </summary>
		[IgnoreDataMember]
		public override bool IsNoOrEmpty
		{
			get
			{
				return TextValue == "";
			}
		}

		/// <summary>
		/// Questions of this type are considered to be Yes when they hold text.
		/// </summary>
		[IgnoreDataMember]
		public override bool IsYesOrPop
		{
			get
			{
				return TextValue != "";
			}
		}

		/// <summary>
		/// Does nothing, because fields of this type do not have an inherent
		/// value to calculate
		/// </summary>
		public override void Calc()
		{
			//Do nothing
			//These types of fields do not calc anything
		}


		/// <summary>
		/// Custom validation of Time fields
		/// </summary>
		/// <returns></returns>
		protected override bool DoValidation()
		{
			// An optional empty field is valid; anything else must parse as a date-time string, so
			// a mandatory empty field fails.
			return ((!this.FieldDef.IsMandatory) && (String.IsNullOrEmpty(this.TextValue))) ||
				FpDateTime.IsDateTimeStringValid(this.TextValue);
		}

		/// <summary>
		/// Generates random data to use as filler in this field
		/// </summary>
		public override void FillWithTestData()
		{
			// Test data is the provider's current time, so the filled value passes the date-time
			// check in DoValidation.
			SetTextValue(this._DateTimeProvider.GetTime().DateTimeString);
		}

		/// <summary>
		/// Overridden method - resetting default value for this field type
		/// </summary>
		/// <returns></returns>
		public override bool ResetToDefault()
		{
			//Nesting up into FpField
			base.ResetToDefault();

			//Handling things for this class
			if (!IsLocked)
			{
				if (SkippedFrom == 0)
				{
					string def = FieldDef.DataDef.DefaultTextValue;
					// Any of the three date, date-time or time directives stores the full current
					// date and time; a null default throws here.
					if (def.Equals("{DATENOW}", StringComparison.OrdinalIgnoreCase) ||
						def.Equals("{DATETIMENOW}", StringComparison.OrdinalIgnoreCase) ||
						def.Equals("{TIMENOW}", StringComparison.OrdinalIgnoreCase))
					{
						//Special directive for this type of field. Will indicate that the field should determine the default value
						_TextValue = _DateTimeProvider.GetNow().ToString();
						// The backing field is written directly, so the change notice is raised by
						// hand.
						OnPropertyChanged("TextValue");
					}
					return true;
				}
			}
			// False only when the field is locked or its form was skipped.
			return false;
		}

	}//class
}//namespace
