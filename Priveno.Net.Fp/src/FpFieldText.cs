using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Class representing a field of type Text
	/// </summary>
	[Serializable]
	[DataContract]
	public class FpFieldText : FpField
	{
		/// <summary>
		/// Needed for deserialization
		/// </summary>
		public FpFieldText() : base()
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
		public FpFieldText(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm,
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
		/// Custom validation for text fields
		/// </summary>
		/// <returns></returns>
		protected override bool DoValidation()
		{
			// Optional fields with no text are always valid; every other field must be non-empty,
			// within MaxLength and match RegEx if one is set.
			if (FieldDef.IsMandatory || (!String.IsNullOrEmpty(this.TextValue)))
			{
				//Validating mandatory fields or those groups with text

				//Mandatory field with empty value?
				if (String.IsNullOrEmpty(TextValue)) return false;

				//Exceeding the max length?
				if (TextValue.Length > (FieldDef.DataDef.MaxLength)) return false;

				//Validating the Regex expression if any
				try
				{
					string sRegEx = this.FieldDef.DataDef.RegEx;
					if (!String.IsNullOrEmpty(sRegEx))
					{
						//RegEx expression was defined for this field.
						Match m = System.Text.RegularExpressions.Regex.Match(TextValue, sRegEx,
							System.Text.RegularExpressions.RegexOptions.None);
						// Regex.Match succeeds on a match anywhere in the text, so the pattern
						// needs its own anchors to require a full match.
						return m.Success;
					}
					else
					{
						//in the absence of a RegEx expression we default to a generic validation for strings
						return TextValue.Length > 0;
					}


				}
				catch (Exception)
				{
					// A malformed pattern throws during Match and lands here, so it makes the
					// field invalid rather than crashing validation.
					return false;
				}
			}
			else
			{
				return true;
			}

		}

		/// <summary>
		/// Generates random data to use as filler in this field
		/// </summary>
		public override void FillWithTestData()
		{
			SetTextValue(FpLib.GenerateDummyText(this.FieldDef.DataDef.MaxLength));
		}

		/// <summary>
		/// Overridden method - resetting default value for this field type
		/// </summary>
		/// <returns></returns>
		public override bool ResetToDefault()
		{
			if (base.ResetToDefault())
			{
				if (!IsLocked)
				{

					if (SkippedFrom == 0)
					{
						string def = FieldDef.DataDef.DefaultTextValue;
						// A default wrapped in braces names a form property, for example
						// "{TRIAL_ID}" resolves to the value of the property TRIAL_ID.
						if (!string.IsNullOrEmpty(def) && def.Contains("{") && def.Contains("}"))
						{
							//Something like this: {TRIAL_ID}
							try
							{
								//Remove { }
								string formPropertyName = def.Substring(1, (def.Length - 2));
								if (!string.IsNullOrEmpty(formPropertyName))
								{
									// Unknown property names come back empty from GetProperty, so
									// a default naming no property clears the field.
									string formPropertyValue = GetProperty(formPropertyName);
									if (string.IsNullOrEmpty(formPropertyValue))
									{
										this._TextValue = "";
									}
									else
									{
										this._TextValue = formPropertyValue;
									}
								}
								else
								{
									this._TextValue = "";
								}
							}
							catch (Exception)
							{
								this._TextValue = "";
							}

						}
						// Plain defaults are not applied here; only brace defaults overwrite the
						// value set by the base reset.
						return true;
					}
				}
			}
			// False when the base reset declined, the field is locked, or the form was skipped.
			return false;
		}

		/// <summary>
		/// Helper method to handle dynamic defaults in FieldDefs
		/// </summary>
		/// <param name="propertyName">Name of the property to evaluate</param>
		/// <returns>string value representing the property's value</returns>
		private string GetProperty(string propertyName)
		{
			try
			{
				// Parsing ignores case, so "{trial_id}" and "{TRIAL_ID}" resolve to the same
				// property.
				FormProperty formProperty = (FormProperty)Enum.Parse(typeof(FormProperty), propertyName, true);
				return ParentForm.GetFormProperty(formProperty);

			}
			catch (ArgumentException) { return string.Empty; }


		}

	}//class
}//namespace
