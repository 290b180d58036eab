using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// FpRecord represents a recordID and Fields (each with its own user-defined name) returned for a search result
	/// </summary>
	[KnownType(typeof(FpRecordField))]
	public class FpRecord: IFpRecord
	{
		/// <summary>
		/// Key/Value pairs returned with search results.
		/// </summary>
		public Dictionary<string, string> Properties { get; set; }

		/// <summary>
		/// Contains the search results; <c>Dictionary</c> <c>FieldName as Key</c> and <c>IFpRecordField as Value</c>
		/// </summary>
		public Dictionary<string, IFpRecordField> Fields { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public FpRecord()
		{
		}
	}
}
