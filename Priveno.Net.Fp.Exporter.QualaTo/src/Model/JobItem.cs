/*
 * Holds one timed entry for a job, linked by JobID, with free-text details and operative initials.
 */
using System;

namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class JobItem
    {
        public int JobItemID { get; set; }
        public int JobID { get; set; }
        public DateTime Time { get; set; }
        public string Details { get; set; }
        public string OperativeInitials { get; set; }
    }
}
