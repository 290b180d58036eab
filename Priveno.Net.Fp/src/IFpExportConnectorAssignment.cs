/*
 * Binds an export connector, by name, to one form definition and optional subform path, with its
 * own settings, mappings and the connector's registration.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportConnectorAssignment
    {
        decimal AssignmentId { get; set; }
        decimal FormDefId { get; set; }
        string SubFormPath { get; set; }
        string ConnectorName { get; set; }
        string ExportName { get; set; }
        string Title { get; set; }
        int TimeIntervalMins { get; set; }
        bool Active { get; set; }
        List<IFpSetting> Settings { get; set; }
        List<IFpMapping> Mappings { get; set; }
        IFpExportConnectorRegistration ExportConnectorRegistration { get; set; }
    }
}
