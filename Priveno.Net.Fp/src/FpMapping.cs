using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
	/// <summary>
	/// Links a remote name to a local field name.
	/// </summary>
	[DataContract]
	[Serializable]
	[KnownType(typeof(FpMappingTemplate))]
	public sealed class FpMapping : FpBase, IFpMapping
	{
		[DataMember]
		public IFpMappingTemplate MappingTemplate { get; set; }

		[DataMember]
		public int ParameterOrder { get; set; }

		[DataMember]
		public string RemoteName { get; set; }

		[DataMember]
		public string LocalName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public SettingType MappingDataType { get; set; }

		/// <summary>
		/// Copies the template's order, remote name, description and data type; LocalName is left.
		/// </summary>
		public void PopulateFromTemplate()
		{
			this.ParameterOrder = MappingTemplate.ParameterOrder;
			this.RemoteName = MappingTemplate.RemoteName;
			this.Description = MappingTemplate.Description;
			this.MappingDataType = MappingTemplate.MappingDataType;
		}
	}
}
