using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto representing the semantics of a request to return a set of lookup data - 1 or more records containign 1 or more fields
  /// </summary>
  public class DtoSearchRequest
  {
    /// <summary>
    /// Locally generated unique search id so server can route response from the remote lookup to the correct client instance
    /// </summary>
    public string SearchId { get; set; }

    /// <summary>
    /// Session token associated with search processing
    /// </summary>
    public string Token { get; set; }

    /// <summary>
    /// Which Field to Search - will determin underlying search and retrieve service

    /// </summary>
    [System.Obsolete("The FormDefId is now used to identify which search connectors are applied to this search")]
    public string ConnectorAssignment { get; set; }

    /// <summary>
    /// Used by property provider currently to determine which lookups extensions to apply
    /// </summary>
    public decimal SearchFormDefId { get; set; }

    /// <summary>
    /// User Name initiating search request
    /// </summary>
    public string UserName { get; set; }

    /// <summary>
    /// The date/time (Utc) when the search was submitted 
    /// </summary>
    public DateTime SubmittedDateTimeUtc { get; set; }

    /// <summary>
    /// Device Command initiated from
    /// </summary>
    public double DeviceLatitude { get; set; }

    /// <summary>
    /// Device Command initiated from
    /// </summary>
    public double DeviceLongitude { get; set; }

    /// <summary>
    /// Device Accuracy 
    /// </summary>
    public double DeviceLocationAccuracyM { get; set; }

    /// <summary>
    /// Search parameters - render an OR condition between numenral indicies (Q1 OR Q2), and AND between words (Q1 AND (Q2 AND Q3))
    /// </summary>
    public Dictionary<string, string> SearchParameters { get; set; }
  }
  
}
