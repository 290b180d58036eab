/*
 * The result of a retrieve: retrieved fields keyed by string, plus the target form name and state,
 * flag, description, marking, roles, three target times, position, priority and retention in days.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public class FpRetrieveResult : MarshalByRefObject, IFpRetrieveResult
    {
        public string SearchId { get; set; } = "";

        /// <summary>
        /// The string properties start as empty strings, but this dictionary stays null and the
        /// DateTime properties stay DateTime.MinValue until they are set.
        /// </summary>
        public Dictionary<string,IFpRetrievedField> RetrievedFields { get; set; }

        public string TargetFormDefName { get; set; } = "";

        public string Flag { get; set; } = "";

        public string TargetFormState { get; set; } = "";

        public string Description { get; set; } = "";

        public string ProtectiveMarking { get; set; } = "";

        public string UserRoles { get; set; } = "";

        public DateTime TargetStartDateTime { get; set; }

        public DateTime TargetEndDateTime { get; set; }

        public DateTime TargetAcceptDateTime { get; set; }

        public double TargetLatitudeWgs84 { get; set; }

        public double TargetLongitudeWgs84 { get; set; }

        public bool IsPriority { get; set; }

        public int RetentionPeriodDays { get; set; }
    }
}
