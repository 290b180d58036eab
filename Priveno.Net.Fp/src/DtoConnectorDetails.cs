using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Request to register connector instance or disclose and change registered details on unregistered instance
    /// </summary>
    public class DtoConnectorRegistration
    {
        /// <summary>
        /// The connector sends this to register itself. RequiredMappings and RequiredSettings may
        /// be null when not supplied.
        /// </summary>
        public string ConnectorName { get; set; }
        public string ConnectorDllName { get; set; }
        public string ConnectorDescription { get; set; }
        public bool CanAddMappingsAtDesignTime { get; set; }
        public string ConnectorGuidString { get; set; }
        public List<DtoRequiredMapping> RequiredMappings { get; set; }
        public List<DtoRequiredSetting> RequiredSettings { get; set; }
    }

    /// <summary>
    /// Publicly visible details about a connector instance that are used in the exchange GUI
    /// </summary>
    public class DtoConnectorDetails
    {
        /// <summary>
        /// The subset of registration details shown in the exchange GUI.
        /// </summary>
        public string ConnName { get; set; }
        public string Description { get; set; }
        public string DllName { get; set; }
        public bool CanAddMappingsAtDesignTime { get; set; }
    }
}
