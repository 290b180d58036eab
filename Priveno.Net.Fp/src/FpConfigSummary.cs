/*
 * Serializable summary of a data version, an encryption key version and a validity start time;
 * KnownType lets the serializer handle FpDateTime behind ValidFrom's interface type.
 */
using System;
using System.Runtime.Serialization;

namespace Priveno.Net.Fp {
    [DataContract]
    [KnownType(typeof(FpConfigSummary))]
    [KnownType(typeof(FpDateTime))]
    public class FpConfigSummary : FpBase, IFpConfigSummary {
        public FpConfigSummary() {
            // ValidFrom starts as a UTC-kind FpDateTime instead of null.
            ValidFrom = new FpDateTime(DateTimeKind.Utc);
        }

        [DataMember]
        public decimal DataVersion { get; set; }

        [DataMember]
        public IFpDateTime ValidFrom { get; set; }

        [DataMember]
        public int EncryptionKeyVersion { get; set; }
    }
}
