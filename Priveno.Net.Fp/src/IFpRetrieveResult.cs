/*
 * Result of a retrieve: fields keyed by string, target form definition name and state, start, end
 * and accept times, WGS 84 target position, priority, retention days, protective marking and user
 * roles.
 */
#region Namespaces
using System;
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpRetrieveResult
    {
        string SearchId { get; set; }
        Dictionary<string,IFpRetrievedField> RetrievedFields { get; set; }
        string TargetFormDefName { get; set; }
        string Flag { get; set; }
        string TargetFormState { get; set; }
        string Description { get; set; }
        DateTime TargetStartDateTime { get; set; }
        DateTime TargetEndDateTime { get; set; }
        DateTime TargetAcceptDateTime { get; set; }
        double TargetLatitudeWgs84 { get; set; }
        double TargetLongitudeWgs84 { get; set; }
        bool IsPriority { get; set; }
        int RetentionPeriodDays { get; set; }
        string ProtectiveMarking { get; set; }
        string UserRoles { get; set; }

    }
}
