/*
 * Holds one retrieve request: the connector assignment, token and user name, the submission time,
 * search and system keys, and the device id, position and location accuracy. Two string
 * dictionaries carry the retrieve ids and the state data.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public class FpRetrieveRequest : MarshalByRefObject, IFpRetrieveRequest
    {
        public string ConnectorAssignment { get; set; }

        public string Token { get; set; }

        public string UserName { get; set; }

        public DateTime SubmittedDateTimeUtc { get; set; }

        public string SearchId { get; set; }

        public string SystemKey { get; set; }

        public string DeviceId { get; set; }

        public Dictionary<string, string> RetrieveIds { get; set; }

        public Dictionary<string, string> StateData { get; set; }

        public double DeviceLatitude { get; set; }

        public double DeviceLongitude { get; set; }

        public double DeviceLocationAccuracyM { get; set; }
    }
}
