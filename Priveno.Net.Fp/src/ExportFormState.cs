/*
 * Form states numbered the same as FormState values 0 to 6.
 */
namespace Priveno.Net.Fp
{
    public enum ExportFormState
    {
        None = 0,
        Empty = 1,
        Unaccepted = 2,
        Accepted = 3,
        Completed = 4,
        Rejected = 5,
        Abandoned = 6
    }
}
