using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type SubForm
	/// </summary>
	
	[Serializable]
	[DataContract]
	public class FpFieldSubForm : FpField
	{
		/// <summary>
		/// Needed for deserialization
		/// </summary>
		public FpFieldSubForm()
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
		public FpFieldSubForm(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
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
				return TextValue;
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
				// A null TextValue counts as neither empty nor Yes, because both checks compare
				// with the empty string only.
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
		/// Custom validation for subform. If field is mandatory, it should have some forms associated with it
		/// Also, the subforms' fields should be valid as well
		/// </summary>
		/// <returns></returns>
		protected override bool DoValidation()
		{
			//Validate self
			//If isMandatory, or has data, 
			if (FieldDef.IsMandatory || (!String.IsNullOrEmpty(this.TextValue)))
			{
				// A mandatory field, or one holding text, needs at least one subform attached.
				if (this.SubForms == null || this.SubForms.Count == 0)
				{
					return false;
				}

			}
			//Validate subforms
			if (SubForms == null)
				return true;

			foreach (IFpForm subForm in SubForms)
			{
				//Normally we check if a subform is valid, but there is no need to check skipped subforms!
				if (subForm.FormState == FormState.Skipped)
					continue;

				// One invalid subform makes the whole field invalid; skipped subforms were passed
				// over above and never block it.
				if (!subForm.ValidateFields()) return false;
			}

			return true;

		}

			/// <summary>
			/// Generates random data to use as filler in this field
			/// </summary>
		public override void FillWithTestData()
		{
			// Dummy text is sized to the definition's maximum length, so the filled value stays
			// within the length limit.
			SetTextValue(FpLib.GenerateDummyText(this.FieldDef.DataDef.MaxLength));
		}
	}
}
