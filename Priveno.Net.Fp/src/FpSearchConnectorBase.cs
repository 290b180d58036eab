/*
 * Provides the shared base for search connectors. Initialize stores the application settings,
 * assignment settings, field mappings and search resources that the protected helpers read later.
 * Subclasses build their required setting, mapping and parameter lists, look up settings and
 * field-name mappings, normalise boolean and date strings, and fill shortlist and retrieve
 * results. Logging, role checks, media, connector resolution and serialization are forwarded to
 * the stored search resources. Initialize must run first: until then the stored references are
 * null, so any helper that reaches the search resources or the assignment settings fails.
 * SearchRemote and RetrieveRemote wrap the abstract Search and Retrieve for remote callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets a connector instance be used across application-domain
    /// boundaries through a proxy rather than being copied.
    /// </summary>
    public abstract class FpSearchConnectorBase : MarshalByRefObject, IFpSearchConnector
    {
        /// <summary>
        /// Set only by Initialize. GetAppSetting treats null here as "no settings" and returns an
        /// empty string.
        /// </summary>
        protected IEnumerable<IFpSetting> BaseApplicationSettings;
        /// <summary>
        /// Backs AssignmentSettings and GetAssignmentSetting, and holds the ShortlistName entries
        /// that GetShortlistNames reads. It is null until Initialize runs.
        /// </summary>
        protected IEnumerable<IFpSetting> BaseAssignmentSettings;
        /// <summary>
        /// Searched by both field-name lookups. When this is null or has no match, those lookups
        /// build a default Text mapping instead of failing.
        /// </summary>
        protected IEnumerable<IFpMapping> BaseAssignmentMappings;
        /// <summary>
        /// Private, so subclasses reach the search resources only through the wrapper methods
        /// further down.
        /// </summary>
        private IFpSearchResources BaseSearchResources;

        /// <summary>
        /// Created on first use by AddRequiredSetting and stays null if that method is never
        /// called. It is separate from the abstract RequiredSettings property, which a subclass may
        /// choose to return it from.
        /// </summary>
        protected List<IFpSettingTemplate> BaseRequiredSettings;
        /// <summary>
        /// Created on first use by AddRequiredMapping, and stays null otherwise.
        /// </summary>
        protected List<IFpMappingTemplate> BaseRequiredMappings;
        /// <summary>
        /// Created on first use by AddRequiredParameter, and stays null otherwise.
        /// </summary>
        protected List<IFpSearchParameterTemplate> BaseRequiredParams;
        /// <summary>
        /// Initialize writes the assignment name to the ConnectorAssignmentName property, not to
        /// this field.
        /// </summary>
        protected string _connectorAssignmentName;

        #region Abstract Properties
        // The unique system identifier for the connector
        public abstract Guid ConnectorId { get; }

        // The unique assignment name for the connector
        public abstract string ConnectorName { get; }

        // The file name of the compiled connector assembly
        public abstract string ConnectorFileName { get; }

        // The unique description of the connector
        public abstract string ConnectorDescription { get; }

        // Can the connector add mappings when designing its assignment
        public abstract bool CanAddMappingsAtDesignTime { get; }

        // The settings the connector requires
        public abstract List<IFpSettingTemplate> RequiredSettings { get; }

        // The mappings the connector requires
        public abstract List<IFpMappingTemplate> RequiredMappings { get; }

        // The search parameters the connector requires
        public abstract List<IFpSearchParameterTemplate> RequiredParameters { get; }
        #endregion



        #region Abstract Methods
        /// <summary>
        /// Also reached indirectly through SearchRemote, which adds a cancellation check before
        /// calling it.
        /// </summary>
        public abstract Task<IFpSearchResponse> Search(IFpSearchRequest searchRequest);
        public abstract Task<IFpSearchResponse> PageRequest(IFpSearchPageRequest searchPageRequest);
        /// <summary>
        /// Also reached indirectly through RetrieveRemote.
        /// </summary>
        public abstract Task<IFpSearchResponse> Retrieve(IFpRetrieveRequest retrieveRequest);
        public abstract Task<IFpSearchResponse> RetrieveMedia(IFpRetrieveMediaRequest retrieveMediaRequest);
        public abstract Task<IFpSearchResponse> AuditSubmission(IFpSearchAuditSubmission auditSubmission);
        #endregion




        /// <summary>
        /// Stores the given references as they are and always returns true. A lazily evaluated
        /// sequence is therefore enumerated again on every lookup. An override that skips calling
        /// this base method leaves every stored field null.
        /// </summary>
        public virtual bool Initialize(IEnumerable<IFpSetting> applicationSettings, IEnumerable<IFpSetting> assignmentSettings, IEnumerable<IFpMapping> assignmentMappings, string connectorAssignmentName, IFpSearchResources searchResources)
        {
            BaseApplicationSettings = applicationSettings;
            BaseAssignmentSettings = assignmentSettings;
            BaseAssignmentMappings = assignmentMappings;
            BaseSearchResources = searchResources;
            ConnectorAssignmentName = connectorAssignmentName;
            return true;
        }




        #region Concrete Properties
       // The connector settings for the assignment
        public IEnumerable<IFpSetting> AssignmentSettings => BaseAssignmentSettings;

        // The name of this connector assignment
        public string ConnectorAssignmentName { get; protected set; }
        #endregion




        /// <summary>
        /// The Where call throws if Initialize has not set the assignment settings. When no setting
        /// has the ShortlistName type, it returns an empty array. ToArray takes a snapshot, so
        /// later changes to the settings do not alter the returned names.
        /// </summary>
        public IEnumerable<string> GetShortlistNames()
        {
            // Returns the ShortlistName settings for this connector assignment
            var names = AssignmentSettings.Where(
                s => (s.SettingType == SettingType.ShortlistName)).Select(s => s.SettingValue).ToArray();

            return names;
        }





        #region Concrete Methods
        #region Connector Configuration Methods
        /// <summary>
        /// Passing clearListFirst as true throws away every setting added earlier. For example,
        /// adding A and B with false and then C with true leaves only C. Duplicates are not
        /// checked.
        /// </summary>
        protected void AddRequiredSetting(IFpSettingTemplate setting, bool clearListFirst)
        {
            if (clearListFirst || BaseRequiredSettings == null)
            {
                BaseRequiredSettings = new List<IFpSettingTemplate>();
            }

            BaseRequiredSettings.Add(setting);
        }

        /// <summary>
        /// Convenience overload: it builds an FpSettingTemplate from the arguments and then applies
        /// the same clear-or-append rule as the overload above.
        /// </summary>
        protected void AddRequiredSetting(string settingName, string settingDescription, SettingType settingType, string settingValueDefault, bool isMandatory, bool clearListFirst)
        {
            FpSettingTemplate setting = new FpSettingTemplate
            {
                IsMandatory = isMandatory,
                SettingDescription = settingDescription,
                SettingName = settingName,
                SettingType = settingType,
                SettingValueDefault = settingValueDefault
            };

            AddRequiredSetting(setting, clearListFirst);
        }

        /// <summary>
        /// Uses the same lazy-create and clearListFirst rule as AddRequiredSetting, applied to the
        /// required mappings list.
        /// </summary>
        protected void AddRequiredMapping(IFpMappingTemplate mapping, bool clearListFirst)
        {
            if (clearListFirst || BaseRequiredMappings == null)
            {
                BaseRequiredMappings = new List<IFpMappingTemplate>();
            }

            BaseRequiredMappings.Add(mapping);
        }

        /// <summary>
        /// Only the remote name and data type are filled in; every other template property keeps
        /// its default value.
        /// </summary>
        protected void AddRequiredMapping(string remoteName, SettingType dataType, bool clearListFirst)
        {
            FpMappingTemplate mapping = new FpMappingTemplate
            {
                RemoteName = remoteName,
                MappingDataType = dataType
            };

            AddRequiredMapping(mapping, clearListFirst);
        }

        /// <summary>
        /// Uses the same lazy-create and clearListFirst rule, applied to the required search
        /// parameters list.
        /// </summary>
        protected void AddRequiredParameter(IFpSearchParameterTemplate parameter, bool clearListFirst)
        {
            if (clearListFirst || BaseRequiredParams == null)
            {
                BaseRequiredParams = new List<IFpSearchParameterTemplate>();
            }

            BaseRequiredParams.Add(parameter);
        }

        /// <summary>
        /// Builds an FpSearchParameterTemplate from the arguments and then appends or replaces as
        /// described for the overload above.
        /// </summary>
        protected void AddRequiredParameter(string parameterName,
            SearchDataType dataType,
            string parameterDescription,
            string parameterDefaultValue,
            bool isMandatory,
            bool clearListFirst)
        {
            FpSearchParameterTemplate parameter = new FpSearchParameterTemplate
            {
                ParameterDefaultValue = parameterDefaultValue,
                ParameterDescription = parameterDescription,
                ParameterName = parameterName,
                ParameterType = dataType,
                IsMandatory = isMandatory
            };

            AddRequiredParameter(parameter, clearListFirst);
        }
        #endregion




        #region Settings and Object Navigation
        /// <summary>
        /// Names are compared without regard to case, using the current culture. The first match
        /// wins. An empty string comes back when the settings are null, empty or have no match, so
        /// a missing setting looks the same as one whose value is empty.
        /// </summary>
        protected string GetAppSetting(string settingName)
        {
            // Returns the value of the setting that has matching name in the application settings
            if (BaseApplicationSettings != null)
            {
                if (BaseApplicationSettings.Any())
                {
                    foreach (IFpSetting setting in BaseApplicationSettings)
                    {
                        if (string.Equals(setting.SettingName, settingName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            return setting.SettingValue;
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Behaves like GetAppSetting but reads the assignment settings. The foreach returns on the
        /// first matching element, so later duplicates are never seen.
        /// </summary>
        protected string GetAssignmentSetting(string settingName)
        {
            // Returns the value of the setting that has matching name in the assignment settings
            if (BaseAssignmentSettings != null)
            {
                if (BaseAssignmentSettings.Any())
                {
                    var matchingSetting =
                        BaseAssignmentSettings.Where(setting =>
                            string.Equals(setting.SettingName, settingName, StringComparison.CurrentCultureIgnoreCase));

                    foreach (IFpSetting setting in matchingSetting)
                    {
                        return setting.SettingValue;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the first mapping whose RemoteName matches, ignoring case, but only when its
        /// LocalName is not null. Otherwise it builds a Text mapping that reuses the remote name.
        /// For example, remote "DOB" with no mapping gives LocalName "DOB" and Description "DOB".
        /// That Description becomes the field prompt in AddRetrievedField.
        /// </summary>
        protected IFpMapping GetLocalFieldtNameFromRemote(string remoteName)
        {
            // Find the available mapping for the remote field name
            IFpMapping mapping = null;
            if (BaseAssignmentMappings != null)
            {
                if (BaseAssignmentMappings.Any())
                {
                    mapping = BaseAssignmentMappings.FirstOrDefault(mapping1 =>
                        string.Equals(mapping1.RemoteName, remoteName, StringComparison.CurrentCultureIgnoreCase));
                }
            }

            if (mapping != null && mapping.LocalName != null)
            {
                return mapping;
            }

            mapping = new FpMapping
            {
                Description = remoteName,
                LocalName = remoteName,
                MappingDataType = SettingType.Text,
                MappingTemplate = new FpMappingTemplate(),
                ParameterOrder = 0,
                RemoteName = remoteName
            };

            return mapping;
        }

        /// <summary>
        /// This is the reverse lookup by LocalName. Unlike the remote lookup, a matching mapping is
        /// returned even if its RemoteName is null. When nothing matches, the default mapping uses
        /// the local name as the remote name and has the description "Default mapping".
        /// </summary>
        protected IFpMapping GetRemoteFieldNameFromLocal(string localName)
        {
            // Find the available mapping for the local field name
            IFpMapping mapping = null;
            if (BaseAssignmentMappings != null)
            {
                if (BaseAssignmentMappings.Any())
                {
                    mapping = BaseAssignmentMappings.FirstOrDefault(mapping1 =>
                        string.Equals(mapping1.LocalName, localName, StringComparison.CurrentCultureIgnoreCase));
                }
            }

            if (mapping != null)
            {
                return mapping;
            }

            mapping = new FpMapping
            {
                Description = "Default mapping",
                LocalName = localName,
                MappingDataType = SettingType.Text,
                MappingTemplate = new FpMappingTemplate(),
                ParameterOrder = 0,
                RemoteName = localName
            };

            return mapping;
        }
        #endregion




        #region Conversion Methods
        /// <summary>
        /// Both sides are upper-cased, so ("Y", "y", "n") returns "1" and ("N", "y", "n") returns
        /// "0". The result is "--" when the source is empty, when either of the yes or no values is
        /// empty, or when neither matches. The yes value is tested first, so it wins if the yes and
        /// no values are the same.
        /// </summary>
        protected string BooleanValueConvert(string sourceString, string sourceYesValue, string sourceNoValue)
        {
            if (!string.IsNullOrEmpty(sourceString))
            {
                if (!string.IsNullOrEmpty(sourceYesValue) && !string.IsNullOrEmpty(sourceNoValue))
                {
                    // Convert strings to 1,0, and --
                    if (sourceString.ToUpper() == sourceYesValue.ToUpper())
                    {
                        return "1";
                    }
                    else if (sourceString.ToUpper() == sourceNoValue.ToUpper())
                    {
                        return "0";
                    }
                }
            }

            return "--";
        }

        /// <summary>
        /// Without a format, it parses using the current culture; with one, it parses exactly using
        /// the invariant culture and allows whitespace. Either failure gives 1 January 1900.
        /// DateTimeKind only picks the literal suffix Z or L and does not shift the time. For
        /// example, "31/12/2020" with "dd/MM/yyyy" and Utc gives "2020-12-31T00:00:00Z".
        /// </summary>
        protected string DateTimeStringConvert(string sourceDateString, string sourceFormat, DateTimeKind dateTimeKind)
        {
            DateTime defaultDate = new DateTime(1900, 1, 1);
            DateTime fromSourceDate;

            if (string.IsNullOrEmpty(sourceFormat))
            {
                // Parse with the culture format
                if (!DateTime.TryParse(sourceDateString, out fromSourceDate))
                {
                    // Not able to parse, use default date
                    fromSourceDate = defaultDate;
                }
            }
            else
            {
                if (!DateTime.TryParseExact(sourceDateString,
                    sourceFormat,
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AllowWhiteSpaces,
                    out fromSourceDate))
                {
                    // Not able to parse, use default date
                    fromSourceDate = defaultDate;
                }
            }

            // Return the date string in Priveno format
            return fromSourceDate.ToString(dateTimeKind == DateTimeKind.Utc ? "yyyy-MM-ddTHH:mm:ssZ" : "yyyy-MM-ddTHH:mm:ssL", System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion




        #region Shortlist, Retrieve and SystemLog Methods
        /// <summary>
        /// Items are keyed by itemId. A repeated id is silently ignored, so the first item added
        /// with that id is kept. A null itemId makes the dictionary lookup throw. The flags list is
        /// stored by reference.
        /// </summary>
        protected void AddShortlistItem(FpShortlist shortlist,
            string title,
            string details,
            List<IFpShortlistItem> flags,
            string itemId,
            string mediaBase64,
            string mediaType,
            int sortId,
            string colourHex)
        {
            if (shortlist.ShortlistItems == null)
            {
                shortlist.ShortlistItems = new Dictionary<string, IFpShortlistItem>();
            }

            if (shortlist.ShortlistItems.ContainsKey(itemId))
            {
                // We cannot add duplicates
                return;
            }

            FpShortlistItem item = new FpShortlistItem
            {
                Details = details,
                ItemId = itemId,
                Media = mediaBase64,
                MediaType = mediaType,
                SortId = sortId,
                Title = title,
                ColourHex = colourHex,
                Flags = flags
            };

            shortlist.ShortlistItems.Add(itemId, item);
        }

        /// <summary>
        /// Fields are keyed by LocalFieldName. When two remote fields resolve to the same local
        /// name, only the first one added is kept.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult, IFpRetrievedField retrievedField)
        {
            // Adds a retrieved field to the retrieve response
            if (retrieveResult.RetrievedFields == null)
            {
                retrieveResult.RetrievedFields = new Dictionary<string, IFpRetrievedField>();
            }

            if (retrieveResult.RetrievedFields.ContainsKey(retrievedField.LocalFieldName))
            {
                // We cannot add duplicates
                return;
            }

            retrieveResult.RetrievedFields.Add(retrievedField.LocalFieldName, retrievedField);
        }

        /// <summary>
        /// The mapping lookup runs twice, once for the local name and once for the prompt. With no
        /// mapping, both resolve to the remote field name. The code and media properties are set to
        /// empty strings.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult,
            string shortlistName,
            string remoteFieldName,
            SearchDataType dataType,
            string rawValue)
        {
            // Adds a retrieved field to the retrieve response
            IFpRetrievedField retrievedField = new FpRetrievedField
            {
                ShortlistName = shortlistName, // Can be empty
                DataType = dataType.ToString(),
                LocalFieldName = GetLocalFieldtNameFromRemote(remoteFieldName).LocalName,
                LocalFieldPrompt = GetLocalFieldtNameFromRemote(remoteFieldName).Description,
                MediaId = "",
                MediaType = "",
                CodeValue = "",
                RawValue = rawValue,
                RemoteFieldName = remoteFieldName
            };

            AddRetrievedField(retrieveResult, retrievedField);
        }

        /// <summary>
        /// The caller supplies the local name directly, which is also used as the prompt, so the
        /// assignment mappings are not consulted at all.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult,
            string shortlistName,
            string remoteFieldName,
            string localFieldName,
            SearchDataType dataType,
            string rawValue)
        {
            // Adds a retrieved field to the retrieve response
            IFpRetrievedField retrievedField = new FpRetrievedField
            {
                ShortlistName = shortlistName, // Can be empty
                DataType = dataType.ToString(),
                LocalFieldName = localFieldName,
                LocalFieldPrompt = localFieldName,
                MediaId = "",
                MediaType = "",
                CodeValue = "",
                RawValue = rawValue,
                RemoteFieldName = remoteFieldName
            };

            AddRetrievedField(retrieveResult, retrievedField);
        }

        /// <summary>
        /// Same as the mapped overload above, but it also carries a code value and a media id and
        /// type.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult,
            string shortlistName,
            string remoteFieldName,
            SearchDataType dataType,
            string rawValue,
            string codeValue,
            string mediaId,
            string mediaType)
        {
            // Adds a retrieved field to the retrieve response
            IFpRetrievedField retrievedField = new FpRetrievedField
            {
                ShortlistName = shortlistName, // Can be empty
                DataType = dataType.ToString(),
                LocalFieldName = GetLocalFieldtNameFromRemote(remoteFieldName).LocalName,
                LocalFieldPrompt = GetLocalFieldtNameFromRemote(remoteFieldName).Description,
                MediaId = mediaId,
                MediaType = mediaType,
                CodeValue = codeValue,
                RawValue = rawValue,
                RemoteFieldName = remoteFieldName
            };

            AddRetrievedField(retrieveResult, retrievedField);
        }

        /// <summary>
        /// This overload is told apart from the previous one by the position of the SearchDataType
        /// argument, which comes last here. Reordering the arguments can therefore switch which
        /// overload is called. It also sets the preset short text and preset colour.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult,
            string shortlistName,
            string remoteFieldName,
            string rawValue,
            string codeValue,
            string presetShortTextValue,
            string presetColourHex,
            SearchDataType dataType)
        {
            // Adds a retrieved field to the retrieve response
            IFpRetrievedField retrievedField = new FpRetrievedField
            {
                ShortlistName = shortlistName,
                DataType = dataType.ToString(),
                LocalFieldName = GetLocalFieldtNameFromRemote(remoteFieldName).LocalName,
                LocalFieldPrompt = GetLocalFieldtNameFromRemote(remoteFieldName).Description,
                MediaId = "",
                MediaType = "",
                CodeValue = codeValue,
                RawValue = rawValue,
                RemoteFieldName = remoteFieldName,
                PresetShortText = presetShortTextValue,
                PresetColourHex = presetColourHex
            };

            AddRetrievedField(retrieveResult, retrievedField);
        }

        /// <summary>
        /// The fullest overload: it also carries the media content itself, alongside the media id
        /// and type.
        /// </summary>
        protected void AddRetrievedField(IFpRetrieveResult retrieveResult,
            string shortlistName,
            string remoteFieldName,
            string rawValue,
            string codeValue,
            string presetShortTextValue,
            string presetColourHex,
            string mediaId,
            string mediaType,
            string media,
            SearchDataType dataType)
        {
            // Adds a retrieved field to the retrieve response
            IFpRetrievedField retrievedField = new FpRetrievedField
            {
                ShortlistName = shortlistName,
                DataType = dataType.ToString(),
                LocalFieldName = GetLocalFieldtNameFromRemote(remoteFieldName).LocalName,
                LocalFieldPrompt = GetLocalFieldtNameFromRemote(remoteFieldName).Description,
                MediaId = mediaId,
                MediaType = mediaType,
                Media = media,
                CodeValue = codeValue,
                RawValue = rawValue,
                RemoteFieldName = remoteFieldName,
                PresetShortText = presetShortTextValue,
                PresetColourHex = presetColourHex
            };

            AddRetrievedField(retrieveResult, retrievedField);
        }

        // Checks that current client principle is in one of the semi-colon seperated string role names
        protected bool IsInRole(string roleNames) => BaseSearchResources.IsInRole(roleNames);

        // Requests media bytes for connector task
        protected Task<byte[]> GetMediaBytes(string mediaId, string size) => FpRemoteTask.ClientComplete(BaseSearchResources.GetMediaBytes(mediaId, size), CancellationToken.None);

        // Resolve an instance of a connector UDL
        protected IFpSearchConnector ResolveConnector(string connectorFileName) => BaseSearchResources.ResolveConnector(connectorFileName);

        // Writes a line to the Fastpool SystemLog and EventLog
        protected void WriteLog(string sysKey,
            string userId,
            string deviceId,
            EntryType entryType,
            string message,
            string codePos,
            decimal containerId,
            string flagName,
            string flagValue)
        {
            // Like the other resource wrappers, this depends on Initialize having stored the
            // search resources.
            BaseSearchResources.WriteLog(sysKey, userId, deviceId, entryType, message, codePos, containerId, flagName, flagValue);
        }

        // Serializes a class object to a string
        protected string SerializeObject(object objectToSerialize, bool compress, bool encrypt) =>
            BaseSearchResources.SerializeObject(objectToSerialize, compress, encrypt);

        // Deserializes a string to an object 
        protected object DeserializeToObject(string serialized, bool decompress, bool decrypt) =>
            BaseSearchResources.DeserializeToObject(serialized, decompress, decrypt);
        #endregion
        #endregion




        #region Task Methods
        /// <summary>
        /// ServerStart receives a lambda that checks the cancellation token once and then awaits
        /// Search. The token is not passed into Search, so cancellation only stops a call that has
        /// not yet begun. The RunSearch extension completes this on the client side.
        /// </summary>
        public FpRemoteTask<IFpSearchResponse> SearchRemote(IFpSearchRequest searchRequest) => FpRemoteTask.ServerStart(async (cts) => { cts.ThrowIfCancellationRequested(); return await Search(searchRequest); });

        /// <summary>
        /// Follows the same pattern as SearchRemote for Retrieve and is paired with the RunRetrieve
        /// extension.
        /// </summary>
        public FpRemoteTask<IFpSearchResponse> RetrieveRemote(IFpRetrieveRequest retrieveRequest) => FpRemoteTask.ServerStart(async (cts) => { cts.ThrowIfCancellationRequested(); return await Retrieve(retrieveRequest); });
        #endregion
    }
}
