/*
 * A pluggable export target: Initialize supplies settings, mappings and host resources, and the
 * template lists say which settings and mappings an assignment needs.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportConnector
    {
        bool Initialize(IEnumerable<IFpSetting> applicationSettings, IEnumerable<IFpSetting> assignmentSettings, IEnumerable<IFpMapping> assignmentMappings, IFpExportResources exportResources);
        event EventHandler<LogEventArgs> LogEntry;
        Guid ConnectorId { get; }
        string ConnectorName { get; }
        string ConnectorDescription { get; }
        List<IFpExportSettingTemplate> GetRequiredSettings();
        List<IFpExportMappingTemplate> GetRequiredMappings();
        bool CanAddMappingsAtDesignTime { get; }
        /// <summary>
        /// Returns an IFpExportItem; an OutcomeStatus of Errored sends the item back to the queue
        /// to be tried again.
        /// </summary>
        IFpExportItem InitiateExport(IFpExportItem exportItem, object exportAssignment, IFpExportForm form, IFpExportForm mainForm);
    }
}
