/*
 * Has the same members as JobItem: a timed entry for a job, with details and operative initials.
 */
using System;

namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class Observation
    {
        public int JobItemID { get; set; }
        public int JobID { get; set; }
        public DateTime Time { get; set; }
        public string Details { get; set; }
        public string OperativeInitials { get; set; }
    }
}
