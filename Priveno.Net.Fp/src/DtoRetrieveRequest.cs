using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto representing the record to be retrieved from a search
  /// </summary>
  public class DtoRetrieveRequest
  {
    #region Construction

    #endregion

    #region Properties

    /// <summary>
    /// Remote System Reference for Record Retrieved
    /// </summary>
    public Dictionary<string, string> RetrieveIds { get; set; }

    /// <summary>
    /// Remote System Reference for single Record Retrieved
    /// </summary>
    [System.Obsolete("The FormDefId is now used to identify which search connectors are applied to this search")]
    public string ConnectorAssignment { get; set; }

    /// <summary>
    /// Takes over from the obsolete ConnectorAssignment and has the same meaning as
    /// DtoSearchRequest.SearchFormDefId. Zero when not set.
    /// </summary>
    public decimal SearchFormDefId { get; set; }

    /// <summary>
    /// Session token associated with search processing
    /// </summary>
    public string Token { get; set; }


    /// <summary>
    /// Search Id - FK to Search Item To Match Request with Retrieve
    /// </summary>
    public string SearchId { get; set; }

    /// <summary>
    /// User Name issuing the search response request
    /// </summary>
    public string UserName { get; set; }


    /// <summary>
    /// The date/time (Utc) when the search was submitted 
    /// </summary>
    public DateTime SubmittedDateTimeUtc { get; set; }

    /// <summary>
    /// Device Latitude in WGS84 - Datum Used in all systems by convention
    /// </summary>
    public double DeviceLatitude { get; set; }

    /// <summary>
    /// Device Longitude in WGS84 - Datum Used in all systems by convention
    /// </summary>
    public double DeviceLongitude { get; set; }

    /// <summary>
    /// Device Location accuracy as reported to host OS
    /// </summary>
    public double DeviceLocationAccuracyM { get; set; }

    /// <summary>
    /// Arbitrary state data carried over from the search response
    /// </summary>
    public string StateData { get; set; }
    #endregion

  }
}
