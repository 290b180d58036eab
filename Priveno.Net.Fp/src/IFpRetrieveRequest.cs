/*
 * Request to retrieve records from a search: RetrieveIds and StateData are string dictionaries,
 * and it carries user, token, device, UTC submit time and device position.
 */
#region Namespaces
using System;
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpRetrieveRequest
    {
        string ConnectorAssignment { get; set; }
        string Token { get; set; }
        string UserName { get; set; }
        DateTime SubmittedDateTimeUtc { get; set; }
        string SearchId { get; set; }
        string SystemKey { get; set; }
        string DeviceId { get; set; }
        Dictionary<string, string> RetrieveIds { get; set; }
        Dictionary<string, string> StateData { get; set; }
        double DeviceLatitude { get; set; }
        double DeviceLongitude { get; set; }

    }
}
