/*
 * Yes/no field whose value is stored as the text "1" or "0", mapped here to display labels, yes/no
 * checks and mandatory validation.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
	[DataContract]
	public class FpFieldYesNo : FpField {

		public FpFieldYesNo() { }

		public FpFieldYesNo(int fieldId, IFpFieldDef fieldDef, IFpForm parentForm, IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoCompProvider) : base(fieldId, fieldDef, parentForm, dateTimeProvider, cryptoCompProvider) {
		}

		[IgnoreDataMember]
		public override string TextValueFormatted {
			get {
				if(TextValue == "1")
					return "Yes";
				else if(TextValue == "0")
					return "No";

				// Covers empty, null or any other text.
				return "--";
			}
		}

		[IgnoreDataMember]
		public override bool IsNoOrEmpty {
			get {
                return string.IsNullOrEmpty(TextValue) || TextValue == "0";
            }
		}

		[IgnoreDataMember]
		public override bool IsYesOrPop {
			get {
				return TextValue == "1";
			}
		}

		[IgnoreDataMember]
		public override bool IsPopulated {
			// Reported as populated whatever the stored value, including empty.
			get {
				return true;
			}
		}

		public override void Calc() {
			//Do nothing
		}

		protected override bool DoValidation() {
			// A non-mandatory field always passes. A mandatory one passes only when the text is
			// exactly "1" or "0".
			return !FieldDef.IsMandatory || ((TextValue == "1") || (TextValue == "0"));
		}

		public override void FillWithTestData() {
			// Picks yes or no with roughly equal chance.
			bool isTrue = (new Random()).NextDouble() > 0.5;
			SetTextValue(isTrue ? "1" : "0");
		}
	}
}
