namespace Priveno.Net.Fp
{
  /// <summary>
  /// Answer to a DtoSearchRequest, matched to it by SearchId. ConnectorAssignment is not marked
  /// obsolete here, unlike on the request types. StateData is handed back on
  /// DtoRetrieveRequest.StateData, so the connector gets its own state back between search and
  /// retrieve.
  /// </summary>
  public class DtoSearchResponse
  {
    /// <summary>
    /// Known as the session identifier used to map response to the correct request. This is a FK into the tblP_Search_Requests when exported
    /// </summary>
    public string SearchId { get; set; }

    /// <summary>
    /// Used by property provider currently to determine which lookups extensions to apply
    /// </summary>
    public decimal SearchFormDefId { get; set; }

    /// <summary>
    /// The URL of a Png image to be displayed on the search prompt - allows for standard identification of this connector
    /// in a multi-search environment
    /// </summary>
    public string ResponseIconPng { get; set; }

    /// <summary>
    /// Whether to chose two adatpters (Weather V. Items) or to allow further splitting (a table within a selected target system - ie. City -> Museums V. Theatres
    /// </summary>
    public string ConnectorAssignment { get; set; }

    /// <summary>
    /// The kind of response data in context of the connector - typical case is a table Definition
    /// </summary>
    public string ResponseType { get; set; }

    /// <summary>
    /// The details of the response in the controlling remote system - typical case is a serialize table Definition in DTO form - must agree with
    /// the ResponseType and match what user will see in nd lists and how they will be queried

    /// Validated with the remote system

    /// </summary>
    public string ResponseContent { get; set; }

    /// <summary>
    /// Optional arbitrary state that will be preserved by RMS and presented to retrfieve - for systems to keep state axross sessions - if present
    /// typically used to assist with opperational state data
    /// </summary>
    public string StateData { get; set; }
    }


}
