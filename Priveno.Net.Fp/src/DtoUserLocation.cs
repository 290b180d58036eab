using System;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Class representing the TransitData(Location Only) data for a User for Dispatch System on Assignment
  /// </summary>
  public class DtoUserLocation
  {
    public string UserName { get; set; }

    /// <summary>
    /// Null means no known location; check for null, not zero.
    /// </summary>
    public double? LocationLat { get; set; }

    public double? LocationLon { get; set; }
    public DateTime? LocationDateTime { get; set; }

  }
}
