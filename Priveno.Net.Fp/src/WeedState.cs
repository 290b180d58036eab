namespace Priveno.Net.Fp
{
    /// <summary>
    /// Describes the status of a weed-out action.
    /// </summary>
    public enum WeedState
    {
        /// <summary>
        /// No action has been taken using the object
        /// on which this value is stored.
        /// </summary>
        None = 0,

        /// <summary>
        /// The object with this status is being weeded.
        /// </summary>
        Weeding = 1,

        /// <summary>
        /// The object with this status was successfully weeded.
        /// </summary>
        Weeded = 2,

        /// <summary>
        /// The object with this status was not completely weeded.
        /// </summary>
        Incomplete = 3,

        /// <summary>
        /// The object with this status was not weeded.
        /// </summary>
        Failed = 4
    }
}
