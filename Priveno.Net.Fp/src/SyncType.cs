namespace Priveno.Net.Fp
{
    /// <summary>
    /// Values are implicit (0, 1, 2, 3), so reordering members changes stored numbers.
    /// </summary>
    public enum SyncType
    {
        AutoAnyNetwork,

        AutoPreferredNetwork,

        Manual,
        Sync
    }
}
