/*
 * Stage of an export: queued, exporting, exported or error.
 */
namespace Priveno.Net.Fp
{
    public enum ExportState
    {
        Queued = 0,
        Exporting = 1,
        Exported = 2,
        Error = 3
    }
}
