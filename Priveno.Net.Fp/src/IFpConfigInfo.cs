namespace Priveno.Net.Fp
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Summary of a configuration as exchanged in config info requests; only members marked
    /// DataMember travel over the wire.
    /// </summary>
    public interface IFpConfigInfo
    {
        [DataMember]
        bool IsActive { get; set; }

        /// <summary>
        /// Decimal identifier, matching the decimal ids used for form defs and forms throughout
        /// these contracts.
        /// </summary>
        [DataMember]
        decimal ConfigId { get; set; }

        // server app versions for config info requests.
        // MobileConfigAppVersion nameing retained for backwards compatibility of webservice.
        [DataMember]
        int ConfigMobileVersionId { get; set; }

        [DataMember]
        IFpDateTime LastUpdated { get; set; }

        [DataMember]
        string Description { get; set; }

        /// <summary>
        /// Not serialized; a local limit for validating Description before it is sent.
        /// </summary>
        [IgnoreDataMember]
        int DescriptionMaxLength { get; }
    }
}
