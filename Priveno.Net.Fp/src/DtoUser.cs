/*
 * User records for location systems: ApiUser is the full profile with contact fields and roles,
 * ApiUserSummary keeps only identity, availability and position, and ApiUserSummaryDistance adds a
 * whole-metre distance to the summary.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public class ApiUser
    {
        public string Login { get; set; }
        /// <summary>
        /// Optional resource name to create a link between human users and devices
        /// </summary>
        public string Resource { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string ForeName { get; set; }
        public string Surname { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// Next | Ready | Engaged | Busy | OffDuty | OutOfTown
        /// </summary>
        public string Availability { get; set; }

        /// <summary>
        /// Availability and location each carry their own timestamp, so one may be newer than the
        /// other.
        /// </summary>
        public DateTime AvailabilityDateTime { get; set; }

        public double LatitudeWgs84 { get; set; }
        public double LongitudeWgs84 { get; set; }

        public DateTime LocationDateTime { get; set; }
        /// <summary>
        /// Null unless assigned; no default list is created.
        /// </summary>
        public List<string> Roles { get; set; }
    }

    public class ApiUserSummary
    {
        public string User { get; set; }
        public string Resource { get; set; }
        public string Availability { get; set; }
        public DateTime AvailabilityDateTime { get; set; }
        public double LatitudeWgs84 { get; set; }
        public double LongitudeWgs84 { get; set; }
        public DateTime LocationDateTime { get; set; }
    }

    public class ApiUserSummaryDistance : ApiUserSummary
    {
        /// <summary>
        /// Whole metres, so any fraction is lost before it reaches this member.
        /// </summary>
        public int DistanceMetres { get; set; }
    }
}
