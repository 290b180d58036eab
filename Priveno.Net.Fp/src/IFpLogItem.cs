namespace Priveno.Net.Fp
{
    /// <summary>
    /// One log or audit entry, tied to a user, a device, a location and optionally a container.
    /// </summary>
    public interface IFpLogItem
    {
        string SysKey { get; set; }

        EntryType EntryType { get; set; }

        IFpDateTime LogDateTime { get; set; }

        IFpDateTime LocDateTime { get; set; }

        double Lat { get; set; }

        double Lon { get; set; }

        decimal LogId { get; set; }

        /// <summary>
        /// Username string
        /// </summary>
        string UserId { get; set; }

        /// <summary>
        /// Device id string
        /// </summary>
        string DeviceId { get; set; }

        /// <summary>
        /// Store here falls back when the required context for a log message is not available.
        /// </summary>
        string LogText { get; set; }

        string CodePos { get; set; }

        string AppName { get; set; }

        string AppBuild { get; set; }

        /// <summary>
        /// Id of the container the entry relates to.
        /// </summary>
        decimal ContainerId { get; set; }

        string FlagName { get; set; }

        string FlagValue { get; set; }

        /// <summary>
        /// Keyed hash over the entry; KeyVersion selects which key was used.
        /// </summary>
        string Hmac256 { get; set; }

        int KeyVersion { get; set; }

        string ToString();
    }
}
