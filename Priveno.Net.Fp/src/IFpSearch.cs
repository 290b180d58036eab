using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp
{
    // This is a template of a search parameter from a connector assignment
    public class FpSearchParameterTemplate : MarshalByRefObject, IFpSearchParameterTemplate
    {
        public string ParameterName { get; set; }
        public SearchDataType ParameterType { get; set; }
        public string ParameterDescription { get; set; }
        public string ParameterDefaultValue { get; set; }
        public bool IsMandatory { get; set; }
    }

    // This is the search request details from a FRODO search form
    public class FpSearchRequest : MarshalByRefObject, IFpSearchRequest
    {
        public string SearchId { get; set; }
        public string SystemKey { get; set; }
        public string DeviceId { get; set; }
        public string Token { get; set; }
        public string ConnectorAssignment { get; set; }
        public string UserName { get; set; }
        public DateTime SubmittedDateTimeUtc { get; set; }
        public double DeviceLatitude { get; set; }
        public double DeviceLongitude { get; set; }
        public double DeviceLocationAccuracyM { get; set; }
        public Dictionary<string, string> SearchParameters { get; set; }
    }

    // This is a search response back to FRODO
    public class FpSearchResponse : MarshalByRefObject, IFpSearchResponse
    {
        public string SearchId { get; set; }
        public decimal SearchFormDefId { get; set; }
        public string ResponseIconPng { get; set; }
        public string ConnectorAssignment { get; set; }
        public SearchResponseType ResponseType { get; set; }
        /// <summary>
        /// The content type depends on ResponseType, for example shortlists or retrieved fields.
        /// </summary>
        public object ResponseContent { get; set; }
        public Dictionary<string, string> StateData { get; set; }
    }

    // This is a single shortlist with assigned shortlist items
    [KnownType(typeof(FpShortlistItem))]
    public class FpShortlist : MarshalByRefObject, IFpShortlist
    {
        public string ShortlistName { get; set; }
        public string ShortlistDefaultIcon { get; set; }
        public Dictionary<string, IFpShortlistItem> ShortlistItems { get; set; }
    }

    // This is a shortlist item
    public class FpShortlistItem : MarshalByRefObject, IFpShortlistItem
    {
        public string ItemId { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public string Media { get; set; }
        public string MediaType { get; set; }
        public int SortId { get; set; }
        public List<IFpShortlistItem> Flags { get; set; }
        public string ColourHex { get; set; }
    }

    // This is a search page request for a connector
    public class FpSearchPageRequest : IFpSearchPageRequest
    {
        public string SearchId { get; set; }

        // Optional key/value pairs to indicate what page of the retrieved search to return
        public Dictionary<string, int> PageIds { get; set; }

        // Optional string containing current state data, if the response has sent any
        public string StateData { get; set; }
    }

    // This is a search mapping from the FRODO search form
    public class FpSearchMappingTemplate : IFpSearchMappingTemplate
    {
        public string SourceName { get; set; }
        public SearchDataType SourceType { get; set; }
        public string DefaultFieldName { get; set; }
    }

    // This is a search setting template used by the FRODO application
    public class FpSearchSettingTemplate : IFpSearchSettingTemplate
    {
        public SearchSettingType SettingType { get; set; }
        public string SettingName { get; set; }
        public string SettingDescription { get; set; }
        public bool IsMandatory { get; set; }
        public string SettingValueDefault { get; set; }
    }

    // This is a log event arguments structure
    [Serializable]
    public class LogEventArgs : EventArgs
    {
        public string SystemKey { get; set; }
        public string DeviceId { get; set; }
        public string UserId { get; set; }
        public string Location { get; set; }
        public string LogText { get; set; }
        public decimal FormId { get; set; }
        public EntryType EntryType { get; set; }
    }
}
