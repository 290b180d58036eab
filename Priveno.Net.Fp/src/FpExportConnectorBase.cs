/*
 * Abstract base for export connectors. Initialize stores the settings, mappings and export
 * resources, and the protected helpers then look up settings, mappings and form fields, build
 * lists of required setting and mapping templates, write logs and serialize through those
 * resources. Control enters through InitiateExport, which records the main form before calling the
 * subclass's ExportItemAsync, so MainForm is only set once an export has begun. WriteLog,
 * SerializeObject and DeserializeToObject call through _baseExportResources, which is null until
 * Initialize has been given export resources. All name lookups ignore case under the current
 * culture, and deriving from MarshalByRefObject lets remoting pass the connector by reference.
 */
using System;
using System.Collections.Generic;
using static System.String;
using System.Linq;

namespace Priveno.Net.Fp
{
    public abstract class FpExportConnectorBase : MarshalByRefObject, IFpExportConnector
    {
        /// <summary>
        /// Set by Initialize; GetAppSetting scans this sequence and returns the value of the first
        /// setting whose name matches.
        /// </summary>
        protected IEnumerable<IFpSetting> _baseApplicationSettings;
        /// <summary>
        /// Kept for derived classes; the assignment lookups below read from the
        /// IFpExportConnectorAssignment they are passed, not from these two fields.
        /// </summary>
        protected IEnumerable<IFpSetting> _baseAssignmentSettings;
        protected IEnumerable<IFpMapping> _baseAssignmentMappings;
        protected IFpExportResources _baseExportResources;
        protected IFpExportForm _mainForm;
        /// <summary>
        /// Filled by AddRequiredSetting and null until its first call.
        /// </summary>
        protected List<IFpExportSettingTemplate> _baseRequiredSettings;
        /// <summary>
        /// Filled by AddRequiredMapping and null until its first call.
        /// </summary>
        protected List<IFpExportMappingTemplate> _baseRequiredMappings;

        public abstract Guid ConnectorId { get; }

        public abstract string ConnectorName { get; }

        public abstract string ConnectorDescription { get; }

        public abstract bool CanAddMappingsAtDesignTime { get; }

        public event EventHandler<LogEventArgs> LogEntry;

        public abstract IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form);

        /// <summary>
        /// Keeps the references exactly as given and always returns true. An override that skips
        /// this base call leaves the fields null, and the helpers that depend on them then do not
        /// work.
        /// </summary>
        public virtual bool Initialize(IEnumerable<IFpSetting> applicationSettings, IEnumerable<IFpSetting> assignmentSettings, IEnumerable<IFpMapping> assignmentMappings, IFpExportResources exportResources = null)
        {
            _baseApplicationSettings = applicationSettings;
            _baseAssignmentSettings = assignmentSettings;
            _baseAssignmentMappings = assignmentMappings;
            _baseExportResources = exportResources;
            return true;
        }

        /// <summary>
        /// MainForm is set before the export runs, so ExportItemAsync implementations can read it.
        /// The result is whatever the subclass returns.
        /// </summary>
        public IFpExportItem InitiateExport(IFpExportItem exportItem, object exportAssignment, IFpExportForm form, IFpExportForm mainForm)
        {
            _mainForm = mainForm;
            return ExportItemAsync(exportItem, exportAssignment, form);
        }

        public abstract List<IFpExportSettingTemplate> GetRequiredSettings();

        public abstract List<IFpExportMappingTemplate> GetRequiredMappings();

        /// <summary>
        /// Packs the entry type, text and location into LogEventArgs and passes it to the export
        /// resources.
        /// </summary>
        protected void WriteLog(string message, EntryType entryType, string location, decimal formId = 0)
        {
            var logArgs = new LogEventArgs() { EntryType = entryType, LogText = message, Location = location};
            _baseExportResources.WriteLog(logArgs);
        }

        protected IFpExportForm MainForm => _mainForm;

        protected IFpExportResources ExportResources => _baseExportResources;

        protected void AddRequiredSetting(IFpExportSettingTemplate setting, bool clearListFirst)
        {
            // A true clearListFirst discards every template added so far. For example, adding a
            // with false and then b with true leaves only b. The null check creates the list on
            // first use.
            if (clearListFirst || _baseRequiredSettings == null) _baseRequiredSettings = new List<IFpExportSettingTemplate>();
            _baseRequiredSettings.Add(setting);
        }

        /// <summary>
        /// Builds an FpExportSettingTemplate from the arguments and passes it to the overload
        /// above, with the same clearing rule.
        /// </summary>
        protected void AddRequiredSetting(string settingName, string settingDescription, ExportSettingType settingType, string settingValueDefault, bool isMandatory, bool clearListFirst)
        {
            var setting = new FpExportSettingTemplate()
            {
                IsMandatory = isMandatory,
                SettingDescription = settingDescription,
                SettingName = settingName,
                SettingType = settingType,
                SettingValueDefault = settingValueDefault
            };

            AddRequiredSetting(setting, clearListFirst);
        }

        protected void AddRequiredMapping(IFpExportMappingTemplate mapping, bool clearListFirst)
        {
            // Follows the same list rules as AddRequiredSetting.
            if (clearListFirst || _baseRequiredMappings == null) _baseRequiredMappings = new List<IFpExportMappingTemplate>();
            _baseRequiredMappings.Add(mapping);
        }

        /// <summary>
        /// Builds an FpExportMappingTemplate from the arguments and passes it to the overload
        /// above.
        /// </summary>
        protected void AddRequiredMapping(string targetName, string description, ExportDataType dataType, int parameterOrder, bool isMandatory, bool clearListFirst)
        {
            var mapping = new FpExportMappingTemplate()
            {
                Description = description,
                IsMandatory = isMandatory,
                MappingDataType = dataType,
                ParameterOrder = parameterOrder,
                TargetName = targetName
            };

            AddRequiredMapping(mapping, clearListFirst);
        }

        /// <summary>
        /// Returns the first case-insensitive match. It returns "" when the settings are null or
        /// empty or no name matches, so a missing setting looks the same as one set to "".
        /// </summary>
        protected string GetAppSetting(string settingName)
        {
            if (_baseApplicationSettings != null && _baseApplicationSettings.Any())
            {
                foreach (var setting in _baseApplicationSettings)
                {
                    if (string.Equals(setting.SettingName, settingName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return setting.SettingValue;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// The loop returns on its first pass, which gives the first matching setting. A null
        /// assignment or no match gives "".
        /// </summary>
        protected string GetAssignmentSetting(IFpExportConnectorAssignment assignment, string settingName)
        {
            if (assignment != null && assignment.Settings.Any())
            {
                foreach (var setting in assignment.Settings.Where(setting => string.Equals(setting.SettingName, settingName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    return setting.SettingValue;
                }
            }

            return "";
        }

        /// <summary>
        /// Matches on the remote side of a mapping and returns the first hit. It returns null when
        /// there is no assignment or no match.
        /// </summary>
        protected IFpMapping GetTargetAssignmentMapping(IFpExportConnectorAssignment assignment, string remoteName)
        {
            if (assignment != null && assignment.Mappings.Any())
            {
                return assignment.Mappings.FirstOrDefault(mapping => string.Equals(mapping.RemoteName, remoteName, StringComparison.CurrentCultureIgnoreCase));
            }

            return null;
        }

        /// <summary>
        /// The counterpart of GetTargetAssignmentMapping, matching on LocalName instead of
        /// RemoteName.
        /// </summary>
        protected IFpMapping GetSourceAssignmentMapping(IFpExportConnectorAssignment assignment, string localName)
        {
            if (assignment != null && assignment.Mappings.Any())
            {
                return assignment.Mappings.FirstOrDefault(mapping => string.Equals(mapping.LocalName, localName, StringComparison.CurrentCultureIgnoreCase));
            }

            return null;
        }

        /// <summary>
        /// A null form or empty name gives null, while no matching field gives an empty list, so
        /// callers must handle both.
        /// </summary>
        protected List<IFpExportField> FindFields(IFpExportForm frm, string defName)
        {
            if (frm == null || IsNullOrEmpty(defName)) return null;
            return frm.ExportableFields.Where(fld => string.Equals(fld.DefName, defName, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        /// <summary>
        /// Matches on AltFieldName rather than DefName and returns the first field found. It
        /// returns null when nothing matches or an input is missing.
        /// </summary>
        protected IFpExportField FindField(IFpExportForm frm, string altFieldName)
        {
            if (frm == null || IsNullOrEmpty(altFieldName)) return null;
            return frm.ExportableFields.FirstOrDefault(fld => string.Equals(fld.AltFieldName, altFieldName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Hands on to the export resources, so it needs them from Initialize like WriteLog.
        /// </summary>
        protected string SerializeObject(object objectToSerialize, bool compress, bool encrypt)
        {
            return _baseExportResources.SerializeObject(objectToSerialize, compress, encrypt);
        }

        /// <summary>
        /// Hands on to the export resources in the same way as SerializeObject.
        /// </summary>
        protected object DeserializeToObject(string serialized, bool decompress, bool decrypt)
        {
            return _baseExportResources.DeserializeToObject(serialized, decompress, decrypt);
        }
    }
}
