namespace Priveno.Net.Fp
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Date and time that can be transported; only DateTimeString is serialized, so the other
    /// properties are rebuilt from it on arrival.
    /// </summary>
    public interface IFpDateTime
    {
        /// <summary>
        /// Serializable for transporting between client and server.
        /// Non-serializable <see cref="DateTime"/> and <see cref="Time"/> properties should be set from the string on the target
        /// and the string should be set from the properties on the source before transporting between client and server.
        /// </summary>
        [DataMember]
        string DateTimeString { get; set; }

        /// <summary>
        /// Not serialized; keep it in step with DateTimeString before and after transport.
        /// </summary>
        [IgnoreDataMember]
        DateTime DateTime { get; set; }

        [IgnoreDataMember]
        DateTime Time { get; set; }

        [IgnoreDataMember]
        DateTime Date { get; set; }

        /// <summary>
        /// Derived from Kind; read-only.
        /// </summary>
        [IgnoreDataMember]
        bool IsUtc { get; }

        [IgnoreDataMember]
        DateTimeKind Kind { get; }

        string ToString();
    }
}
