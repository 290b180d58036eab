/*
 * A registered export connector: GUID, name, DLL file and type, and the setting and mapping
 * templates its assignments are built from.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportConnectorRegistration
    {
        Guid ConnectorGuid { get; set; }
        string ConnectorName { get; set; }
        string Description { get; set; }
        string DllName { get; set; }
        ConnectorType ConnectorType { get; set; }
        IList<IFpSettingTemplate> ConnectorSettings { get; set; }
        IList<IFpMappingTemplate> ConnectorMappings { get; set; }
        bool CanAddMappingsAtDesignTime { get; set; }
    }
}
