/*
 * Server configuration holding search and export connector assignments, their settings and the app
 * settings, with ClearData and AddRequiredAppSettings, which returns an int.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpServerConfig
    {
        void ClearData();
        List<IFpSearchConnectorAssignment> ConnectorAssignmentSearches { get; set; }
        List<IFpExportConnectorAssignment> ConnectorAssignmentExports { get; set; }
        List<IFpSetting> ConnectorAssignmentSearchSettings { get; set; }
        List<IFpSetting> ConnectorAssignmentExportSettings { get; set; }
        List<IFpSetting> AppSettings { get; set; }
        int AddRequiredAppSettings();
    }
}
