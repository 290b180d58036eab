/*
 * A registered search connector: id, name, file name, description, and the setting, mapping and
 * parameter templates it declares, mirroring those members of IFpSearchConnector.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSearchConnectorRegistration
    {
        Guid ConnectorId { get; set; }
        string ConnectorName { get; set; }
        string ConnectorFileName { get; set; }
        string ConnectorDescription { get; set; }
        bool CanAddMappingsAtDesignTime { get; set; }
        List<IFpSettingTemplate> RequiredSettings { get; set; }
        List<IFpMappingTemplate> RequiredMappings { get; set; }
        List<IFpSearchParameterTemplate> RequiredParameters { get; set; }
    }
}
