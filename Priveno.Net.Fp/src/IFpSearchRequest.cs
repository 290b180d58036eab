/*
 * A search submitted by a user from a device: ids, token, assignment name, UTC submit time, device
 * position and parameters keyed by name.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpSearchRequest
    {
        string SearchId { get; set; }
        string SystemKey { get; set; }
        string DeviceId { get; set; }
        string Token { get; set; }
        string ConnectorAssignment { get; set; }
        string UserName { get; set; }
        DateTime SubmittedDateTimeUtc { get; set; }
        double DeviceLatitude { get; set; }
        double DeviceLongitude { get; set; }
        Dictionary<string, string> SearchParameters { get; set; }
    }
}
