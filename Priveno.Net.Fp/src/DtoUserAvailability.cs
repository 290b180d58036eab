using System;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Class representing the Location And Avalilability data for a User for Dispatch System on Assignment
  /// </summary>
  public class DtoUserAvailability
  {
    public string UserName { get; set; }

    public string AvailabilityStatusCode { get; set; }

    /// <summary>
    /// Nullable, so a missing status time is null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? AvailabilityStatusDateTime { get; set; }

    public double? LocationLat { get; set; }

    public double? LocationLon { get; set; }

    public DateTime? LocationDateTime { get; set; }

  }
}
