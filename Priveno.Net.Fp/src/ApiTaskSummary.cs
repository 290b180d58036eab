/*
 * Flat record of one task's identity, assignee, position, schedule and state for location systems,
 * made only of auto-properties with no logic.
 */
using System;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Task information useful for location systems
    /// </summary>
    public class ApiTaskSummary
    {
        public string User { get; set; }
        public string Resource { get; set; }
        public string RefId { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Inits { get; set; }
        public string Description { get; set; }
        public string ProtectiveMarking { get; set; }
        /// <summary>
        /// Latitude and longitude are plain doubles, so an unset position reads as 0,0 rather than
        /// as missing.
        /// </summary>
        public double LatitudeWgs84 { get; set; }
        public double LongitudeWgs84 { get; set; }
        public string Address { get; set; }
        public DateTime Created { get; set; } // Created on server
        /// <summary>
        /// Unset DateTime members hold default(DateTime).
        /// </summary>
        public DateTime AcceptExpiry { get; set; }
        public DateTime TargetCommence { get; set; }
        public DateTime TargetFinish { get; set; }
        public DateTime TerminateExpiry { get; set; }
        /// <summary>
        /// TaskState and RescindState are free strings; no allowed set is enforced here.
        /// </summary>
        public string TaskState { get; set; }
        public bool IsRetrieved { get; set; }
        public string RescindState { get; set; }
        public DateTime LastDeviceUpdate { get; set; } // Last updated by Device
    }
}
