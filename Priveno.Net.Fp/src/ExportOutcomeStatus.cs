namespace Priveno.Net.Fp
{
    /// <summary>
    /// Unknown is 0, so an item whose outcome was never set reads as Unknown rather than Success.
    /// </summary>
    public enum ExportOutcomeStatus
    {
        Unknown = 0,
        Success = 1,
        Fail = 2,
        Invalid = 3,
        /// <summary>
        /// Failed for now: the item goes back to the queue to be tried again.
        /// </summary>
        Errored = 4
    }
}
