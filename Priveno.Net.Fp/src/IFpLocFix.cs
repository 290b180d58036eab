/*
 * Declares one serializable location fix with latitude, longitude, altitude, time, accuracy,
 * satellite count, source and a What3Words string.
 */
namespace Priveno.Net.Fp
{
    using System.Runtime.Serialization;

    public interface IFpLocFix
    {
        [DataMember]
        double Lat { get; set; }

        [DataMember]
        double Lon { get; set; }

        [DataMember]
        double Alt { get; set; }

        [DataMember]
        IFpDateTime DateTime { get; set; }

        [DataMember]
        double Accuracy { get; set; }

        [DataMember]
        int SatelliteCount { get; set; }

        [DataMember]
        LocationSource LocationSource { get; set; }

        [DataMember]
        string What3Words { get; set; }

        /// <summary>
        /// LocationString has no setter and is excluded from serialization, so it is not carried
        /// across transport.
        /// </summary>
        [IgnoreDataMember]
        string LocationString { get; }
    }
}
