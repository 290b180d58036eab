/*
 * Location records for resources: availability and WGS84 position, each with its own timestamp,
 * plus a summary variant that can carry a distance.
 */
using System;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Resource information useful for location systems
    /// </summary>
    public class ApiResource
    {
        public string Resource { get; set; }
        public string Availability { get; set; }
        public DateTime AvailabilityDateTime { get; set; }
        public double LatitudeWgs84 { get; set; }
        public double LongitudeWgs84 { get; set; }
        public DateTime LocationDateTime { get; set; }
    }

    /// <summary>
    /// Adds a whole-metre distance to ApiResourceSummary. ApiResource has the same members but is a
    /// separate type, so it can't be passed where a summary is expected.
    /// </summary>
    public class ApiResourceSummaryDistance : ApiResourceSummary
    {
        public int DistanceMetres { get; set; }
    }

    public class ApiResourceSummary
    {
        public string Resource { get; set; }
        public string Availability { get; set; }
        public DateTime AvailabilityDateTime { get; set; }
        public double LatitudeWgs84 { get; set; }
        public double LongitudeWgs84 { get; set; }
        public DateTime LocationDateTime { get; set; }
    }
}
