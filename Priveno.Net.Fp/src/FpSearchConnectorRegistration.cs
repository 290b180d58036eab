using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
	/// <summary>
    /// FpSearchConnectorRegistration
	/// </summary>
	[Serializable]
	public class FpSearchConnectorRegistration : MarshalByRefObject, IFpSearchConnectorRegistration
	{
		private Guid _connectorId;

		/// <summary>
		/// ConnectorId Guid
		/// </summary>
		public Guid ConnectorId { get { return _connectorId; } set { _connectorId = value; } }

		/// <summary>
		/// ConnectorName
		/// </summary>
		public string ConnectorName { get; set; }

		/// <summary>
		/// ConnectorFileName
		/// </summary>
		public string ConnectorFileName { get; set; }

		/// <summary>
		/// ConnectorDescription
		/// </summary>
		public string ConnectorDescription { get; set; }

		/// <summary>
		/// CanAddMappingsAtDesignTime
		/// </summary>
		public bool CanAddMappingsAtDesignTime { get; set; }

		/// <summary>
		/// List of last deployed settings template for search connector
		/// </summary>
		public List<IFpSettingTemplate> RequiredSettings { get; set; }

		/// <summary>
		/// List of last deployed mappings template for search connector
		/// </summary>
		public List<IFpMappingTemplate> RequiredMappings { get; set; }

		/// <summary>
		/// List of last deployed parameter template for search connector
		/// </summary>
		public List<IFpSearchParameterTemplate> RequiredParameters { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public FpSearchConnectorRegistration()
		{
			RequiredSettings = new List<IFpSettingTemplate>();
			RequiredMappings = new List<IFpMappingTemplate>();
			RequiredParameters = new List<IFpSearchParameterTemplate>();
		}
	}
}
