/*
 * Configuration an export connector reads through IFpExportResources.ExportConfig: version,
 * validity window, source server and system, and lists of data definitions, categories, form
 * definitions and app settings.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#endregion

namespace Priveno.Net.Fp
{
    public interface IFpExportConfig
    {
        decimal ConfigDataVersion { get; set; }
        /// <summary>
        /// The timestamp and validity window have no setters, so only the implementation fixes
        /// them.
        /// </summary>
        DateTime ExportConfigDateTime { get; }
        DateTime ExportConfigValidFrom { get; }
        DateTime ExportConfigValidTo { get; }
        string ConfigType { get; set; }
        string ConfigDataDescription { get; set; }
        string ServerName { get; set; }
        string DatabaseName { get; set; }
        string SystemName { get; set; }
        int SystemId { get; set; }
        List<IFpExportDataDef> ExportDataDefs { get; }
        List<IFpExportCategory> ExportFormCategories { get; }
        List<IFpExportFormDef> ExportFormDefs { get; }
        List<IFpSetting> AppSettings { get; }
    }
}
