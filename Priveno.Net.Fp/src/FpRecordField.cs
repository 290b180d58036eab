using System.Collections.Generic;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// FpRecordField
	/// </summary>
	public class FpRecordField: IFpRecordField
	{
		/// <summary>
		/// Properties of a given field
		/// </summary>
		public Dictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
		public FpRecordField() {}
	}
}
