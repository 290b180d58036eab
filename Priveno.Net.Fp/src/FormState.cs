/*
 * Full set of form lifecycle states, returned by IFpExportForm.FormState; values 0 to 6 match
 * ExportFormState.
 */
namespace Priveno.Net.Fp
{
    public enum FormState
    {
        None = 0,
        Empty = 1,
        Unaccepted = 2,
        Accepted = 3,
        Completed = 4,
        Rejected = 5,
        Abandoned = 6,
        /// <summary>
        /// Values from 7 on have no ExportFormState counterpart, so converting between the two by
        /// number works only for 0 to 6.
        /// </summary>
        Rescinded = 7,
        NotCompleted = 8,
        PreAccepted = 9,
        ReworkRequested = 10,
        Retrying = 11,
        WorkflowCompleted = 12,
        Locked = 13,
        Validated = 14,
        Archived = 15,
        FormInvalid = 16,
        Creating = 17,
        Skipped = 18,
        EFIT = 19,
        Issued = 20,
        Saved = 21,
        Uploaded = 22,
        SavedFinal = 23,
        SignedFinal = 24,
        ExportedFinal = 25,
        SentFinal = 26
    }
}
