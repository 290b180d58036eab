/*
 * Plain data classes that carry form definitions and the request and response bodies of a search
 * and retrieve connector. A form holds sections, each section holds fields, and a field can nest
 * further forms through SubForms. On the connector side, Fp6SearchConnAbout describes the
 * settings, parameters and returned fields of a connector. A search request yields a shortlist of
 * items, and a retrieve request yields named field values. The classes hold no logic except a
 * static type-name mapper. Collection properties are null until assigned, except for the lists the
 * response classes create themselves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Priveno.Net.Fp6
{
    /// <summary>
    /// Records one action by a user at a time, together with latitude, longitude and an accuracy
    /// value.
    /// </summary>
    public class Fp6Event
    {
        public System.DateTime Timestamp { get; set; }
        public string Process { get; set; }
        public string Action { get; set; }
        public string UserId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }

    public class Fp6ExportAssignment
    {

    }

    /// <summary>
    /// Describes one input field of a form section. Most values, including numeric ones, are
    /// strings with non-null defaults, while all list and dictionary members stay null until set.
    /// </summary>
    public class Fp6Field
    {
        public string FieldName { get; set; }
        public string Prompt { get; set; }
        public string Data { get; set; } = "";
        public string Code { get; set; } = "";
        /// <summary>
        /// Numeric values are kept as text, defaulting to "0" rather than to an empty string.
        /// </summary>
        public string NumericValue { get; set; } = "0";
        public string NumericUnit { get; set; } = "";
        public string FieldId { get; set; } = "0000";
        /// <summary>
        /// Repeat indexes start at 1, and RepeatMin and RepeatMax both default to 1.
        /// </summary>
        public int RepeatIndexId { get; set; } = 1;
        public string DictionaryName { get; set; } = "Text";
        public string DataType { get; set; } = "Text";
        public int MaxLength { get; set; } = 500;
        public string DataDefault { get; set; } = "";
        public string CodeDefault { get; set; } = "";
        public string NumericValueDefault { get; set; } = "0";
        public string NumericUnitDefault { get; set; } = "";
        /// <summary>
        /// Fields can contain whole forms, so walking a form's structure has to recurse through
        /// this list.
        /// </summary>
        public List<Fp6Form> SubForms { get; set; }
        public string Help { get; set; } = "";
        public List<Fp6Event> EditEvents { get; set; }
        public List<Fp6ShortlistItem> ListItems { get; set; }
        public string NavigationProperties { get; set; } = "";
        public int RepeatMin { get; set; } = 1;
        public int RepeatMax { get; set; } = 1;
        public string RepeatCloneMode { get; set; } = "Append";
        /// <summary>
        /// Defaults to true here, whereas Fp6Section.IsVisible defaults to false.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public Dictionary<string, string> CustomSettings { get; set; }
        public bool IsClonableFrom { get; set; } = true;
        public bool IsClonableTo { get; set; } = true;
        public bool IsLockedOnRepeat { get; set; } = false;
        public bool IsReadOnly { get; set; } = false;
        public string ValidationRegEx { get; set; } = "";
        public string ValidationMessage { get; set; } = "";
        public bool IsUserProperty { get; set; } = false;
        public string KeyboardMode { get; set; } = "Default";
        public string TextStyle { get; set; } = "None";
        public string LayoutProperies { get; set; } = "";
        public bool IsMandatory { get; set; } = false;
        public List<Fp6ValidationRule> ValidationRules { get; set; }
    }

    /// <summary>
    /// The only constructor requires a title and a description, so no parameterless construction is
    /// offered.
    /// </summary>
    public class Fp6Flag
    {
        public string Colour { get; set; } = "#FF0000";
        public string Title { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>
        /// The constructor always assigns Colour, and its optional argument repeats the property's
        /// default, so omitting it still yields "#FF0000".
        /// </summary>
        public Fp6Flag(string title, string description, string colourHex = "#FF0000")
        {
            this.Title = title;
            this.Description = description;
            this.Colour = colourHex;
        }
    }

    /// <summary>
    /// Root of a form definition: its Sections list holds the fields, and RetentionPeriodDays
    /// defaults to 30.
    /// </summary>
    public class Fp6Form
    {
        public string Name { get; set; }
        public string Initials { get; set; }
        public string Description { get; set; }
        public List<Fp6Section> Sections { get; set; }
        public string FormType { get; set; } = "Normal";
        public string Title { get; set; }
        public string FormState { get; set; } = "Accepted";
        public string IconBase64 { get; set; }
        public string ImageData { get; set; }
        public string ImageType { get; set; }
        public string MustCloneFrom { get; set; } = "";
        public int RetentionPeriodDays { get; set; } = 30;
        public string ProtectiveMarking { get; set; } = "NONE";
        public string Category { get; set; } = "General";
        public string Version { get; set; }
        public bool IsTemplate { get; set; }
        public List<Fp6Hyperlink> Links { get; set; }
        public List<Fp6Event> Events { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public Dictionary<string, string> CustomProperties { get; set; }
        public List<Fp6RoleAllocation> RoleAllocations { get; set; }
        public List<Fp6ExportAssignment> ExportAssignments { get; set; }
        public List<Fp6SearchAssignment> SearchAssignments { get; set; }
        public List<string> TitleFieldNames { get; set; }
    }

    public class Fp6Hyperlink
    {

    }

    /// <summary>
    /// One named value returned by a retrieve call, optionally with media content and its type.
    /// </summary>
    public class Fp6RetrievedField
    {
        public string Name { get; set; } = "";
        public string Data { get; set; } = "";
        public string Media { get; set; } = "";
        public string MediaType { get; set; } = "";
        public string Code { get; set; } = "";
        public string NumValue { get; set; } = "0";
        public string NumUnit { get; set; } = "";

        /// <summary>
        /// This constructor leaves Type null while every other string property is an empty string
        /// or "0".
        /// </summary>
        public Fp6RetrievedField() { }

        /// <summary>
        /// The optional arguments use the same defaults as the property initializers, so only name,
        /// type and data must be supplied.
        /// </summary>
        public Fp6RetrievedField(string name, string type, string data, string code = "", string numValue = "0", string numUnit = "", string media = "", string mediaType = "")
        {
            this.Name = name;
            this.Type = type;
            this.Data = data;
            this.Code = code;
            this.NumValue = numValue;
            this.NumUnit = numUnit;
            this.Media = media;
            this.MediaType = mediaType;
        }

        public string Type { get; set; }

        /// <summary>
        /// The mapping matches exact, case-sensitive full type names. For example, "System.Boolean"
        /// maps to "boolean", while "System.Int32", an unknown name or null all fall to "string".
        /// </summary>
        public static string DotNetTypeMap(string DotNetType)
        {
            switch (DotNetType)
            {
                case "System.String":
                    return "string";
                case "System.Boolean":
                // The short spelling "System.Bool" is mapped the same way as "System.Boolean".
                case "System.Bool":
                    return "boolean";
                default:
                    return "string";
            }
        }
    }

    /// <summary>
    /// Describes a field a connector can return, as listed in Fp6SearchConnAbout.ReturnedFields; it
    /// has no parameterless constructor.
    /// </summary>
    public class Fp6RetrievedFieldInfo
    {
        public Fp6RetrievedFieldInfo(string fieldName, string description, string type)
        {
            this.FieldName = fieldName;
            this.Description = description;
            this.Type = type;
        }

        public string FieldName { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }
    }

    /// <summary>
    /// Request for one record by RecordId, carrying caller identity, parameters, settings and
    /// opaque state text.
    /// </summary>
    public class Fp6RetrieveRequestBody
    {
        public string UserId { get; set; } = "";
        public string CorrelationId { get; set; } = "";

        public Fp6RetrieveRequestBody() { }

        public Fp6RetrieveRequestBody(string recordId, string userId, string correlationId, Dictionary<string, string> parameters, Dictionary<string, string> settings, string stateData)
        {
            this.RecordId = recordId;
            this.UserId = userId;
            this.CorrelationId = correlationId;
            this.Parameters = parameters;
            this.Settings = settings;
            this.StateData = stateData;
        }

        public string RecordId { get; set; }

        public Dictionary<string, string> Parameters { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        public string StateData { get; set; }

        /// <summary>
        /// The device coordinates are not set by either constructor, so they stay 0 unless
        /// assigned.
        /// </summary>
        public double DeviceLatitudeWgs84 { get; set; }
        public double DeviceLongitudeWgs84 { get; set; }
    }

    /// <summary>
    /// RetrievedFields starts as an empty list, so callers can add results without a null check.
    /// </summary>
    public class Fp6RetrieveResponse
    {
        public string OutcomeMessage { get; set; } = "OK";
        public string UserId { get; set; } = "";
        public string CorrelationId { get; set; } = "";
        public List<Fp6RetrievedField> RetrievedFields { get; set; } = new List<Fp6RetrievedField>();
        public string StateData { get; set; } = "";

        public Fp6RetrieveResponse() { }
    }

    /// <summary>
    /// Each permission flag is false unless set, so a new allocation grants nothing.
    /// </summary>
    public class Fp6RoleAllocation
    {
        public string RoleName { get; set; }
        public bool CanCreate { get; set; }
        public bool CanRead { get; set; }
        public bool CanUpdate { get; set; }
        public bool CanDelete { get; set; }
    }

    public class Fp6SearchAssignment
    {

    }

    /// <summary>
    /// Self-description of a connector: its identity, version, the settings and search parameters
    /// it accepts, and the fields it returns.
    /// </summary>
    public class Fp6SearchConnAbout
    {
        public string ConnectorName { get; set; }
        public string ConnectorDescription { get; set; }
        public string ConnectorId { get; set; }
        public string OutcomeMessage { get; set; } = "OK";
        public string ConnectorVersion { get; set; }
        public List<Fp6SearchSettingInfo> SearchSettings { get; set; }
        public List<Fp6SearchParamInfo> SearchParameters { get; set; }
        public List<Fp6RetrievedFieldInfo> ReturnedFields { get; set; }
    }

    /// <summary>
    /// Describes one search parameter a caller can send in Fp6SearchRequestBody.SearchParameters.
    /// </summary>
    public class Fp6SearchParamInfo
    {
        public Fp6SearchParamInfo(string name, string description, string dataType, bool isMandatory)
        {
            this.Name = name;
            this.Description = description;
            this.DataType = dataType;
            this.IsMandatory = isMandatory;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public bool IsMandatory { get; set; }
    }

    /// <summary>
    /// Search request whose parameters and settings are string-to-string maps.
    /// </summary>
    public class Fp6SearchRequestBody
    {
        public string UserId { get; set; } = "";
        public string CorrelationId { get; set; } = "";

        public Fp6SearchRequestBody() { }

        public Fp6SearchRequestBody(Dictionary<string, string> searchParameters, int top, int skip, string userId, string correlationId, Dictionary<string, string> settings)
        {
            this.SearchParameters = searchParameters;
            this.Top = top;
            this.Skip = skip;
            this.UserId = userId;
            this.CorrelationId = correlationId;
            this.Settings = settings;
        }

        public Dictionary<string, string> SearchParameters { get; set; }

        /// <summary>
        /// Top and Skip carry paging values and are 0 unless set.
        /// </summary>
        public int Top { get; set; }

        public int Skip { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        public double DeviceLatitudeWgs84 { get; set; }
        public double DeviceLongitudeWgs84 { get; set; }
    }

    /// <summary>
    /// Shortlist starts as an empty list, and OutcomeMessage defaults to "OK".
    /// </summary>
    public class Fp6SearchResponse
    {
        public string OutcomeMessage { get; set; } = "OK";
        public string UserId { get; set; } = "";
        public string CorrelationId { get; set; } = "";
        public List<Fp6ShortlistItem> Shortlist { get; set; } = new List<Fp6ShortlistItem>();
        public string StateData { get; set; } = "";

        public Fp6SearchResponse() { }
    }

    public class Fp6SearchSettingInfo
    {
        /// <summary>
        /// SettingPresets is optional and stays null when no list is passed.
        /// </summary>
        public Fp6SearchSettingInfo(string settingName, string settingDescription, string settingValueDefault, bool isMandatory, string settingType, List<string> settingPresets = null)
        {
            this.SettingName = settingName;
            this.SettingDescription = settingDescription;
            this.SettingValueDefault = settingValueDefault;
            this.IsMandatory = isMandatory;
            this.SettingType = settingType;
            this.SettingPresets = settingPresets;
        }

        public string SettingName { get; set; }

        public string SettingDescription { get; set; }

        public string SettingValueDefault { get; set; }

        public bool IsMandatory { get; set; }

        public string SettingType { get; set; }

        public List<string> SettingPresets { get; set; }
    }

    /// <summary>
    /// Groups fields within a form; IsVisible and SortOrder default to false and 0.
    /// </summary>
    public class Fp6Section
    {
        public string Name { get; set; }
        public int SortOrder { get; set; }
        public bool IsVisible { get; set; }
        public List<Fp6Field> Fields { get; set; }
    }

    /// <summary>
    /// Pairs a field name and prompt with a list of shortlist items.
    /// </summary>
    public class Fp6ShortlistField
    {
        public Fp6ShortlistField() { }

        public Fp6ShortlistField(string fieldName, string prompt, List<Fp6ShortlistItem> listitems)
        {
            this.FieldName = fieldName;
            this.Prompt = prompt;
            this.ListItems = listitems;
        }
        public string FieldName { get; set; }
        public string Prompt { get; set; }
        public List<Fp6ShortlistItem> ListItems { get; set; }
    }

    /// <summary>
    /// One search result or list choice, with optional thumbnail bytes, a file type for them and
    /// display flags.
    /// </summary>
    public class Fp6ShortlistItem
    {
        public string RecordId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public byte[] Thumbnail { get; set; }
        public string ThumbnailFileType { get; set; } = "";
        public List<Fp6Flag> Flags { get; set; }

        public Fp6ShortlistItem() { }

        /// <summary>
        /// Thumbnail and Flags default to null, while ThumbnailFileType defaults to an empty
        /// string.
        /// </summary>
        public Fp6ShortlistItem(string recordId, string title, string description, byte[] thumbnail = null, string thumbnailFileType = "", List<Fp6Flag> flags = null)
        {
            this.RecordId = recordId;
            this.Title = title;
            this.Description = description;
            this.Thumbnail = thumbnail;
            this.ThumbnailFileType = thumbnailFileType;
            this.Flags = flags;
        }
    }

    public class Fp6ValidationRule
    {

    }

}
