/*
 * Declares a flat summary of one form for listing, covering ids, header text, state and type, sync
 * status, timestamps, flags and coordinates held as strings.
 */
namespace Priveno.Net.Fp
{
    public interface IFpFormSummary
    {
        decimal FormId { get; set; }

        decimal FormDefId { get; set; }

        decimal ClonedFromId { get; set; }

        decimal ParentFormId { get; set; }

        /// <summary>
        /// IsSubForm has no setter, so implementations derive it from other members.
        /// </summary>
        bool IsSubForm { get; }

        string ShareId { get; set; }

        // Header fields.
        string FormTitle { get; set; }

        string FormName { get; set; }

        int FormCategoryId { get; set; }

        string FormDescription { get; set; }

        FormState FormState { get; set; }

        FormType FormType { get; set; }

        int EncryptionKeyVersion { get; set; }

        SyncState SyncState { get; set; }

        /// <summary>
        /// A state change has its own sync status, kept apart from the form's SyncState.
        /// </summary>
        SyncState FormStateSyncState { get; set; }

        IFpDateTime FormStateChanged { get; set; }

        IFpDateTime CreateDateTimeLocal { get; set; }

        // CSV strings.
        string Flags { get; set; }

        string FlagColourHex { get; set; }

        /// <summary>
        /// Coordinates here are strings, unlike the doubles in IFpLocFix, so callers parse them
        /// before arithmetic.
        /// </summary>
        string TargetLatitudeWgs84 { get; set; }

        string TargetLongitudeWgs84 { get; set; }

        string CreateLatitude { get; set; }

        string CreateLongitude { get; set; }

        bool IsCreatedRemotely { get; set; }
    }
}
