namespace Priveno.Net.Fp
{
    /// <summary>
    /// Rescinded (7) has no counterpart in ExportFormState, so mapping between the two enums needs
    /// a rule for it.
    /// </summary>
    public enum FormState
    {
        None = 0,
        Empty = 1,
        Unaccepted = 2,
        Accepted = 3,
        Completed = 4,
        Rejected = 5,
        Abandoned = 6,
        Rescinded = 7
    }
}
