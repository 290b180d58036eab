/*
 * One export job for a form, passed into and returned from IFpExportConnector.InitiateExport, with
 * outcome status, log text, attempt count and state data.
 */
namespace Priveno.Net.Fp
{
    public interface IFpExportItem
    {
        decimal ItemId { get; set; }
        decimal ContainerId { get; set; }
        decimal ParentFormId { get; set; }
        decimal FormId { get; set; }
        string DestName { get; set; }
        ExportOutcomeStatus OutcomeStatus { get; set; }
        string LogText { get; set; }
        int AttemptCount { get; set; }
        string ProcessId { get; set; }
        string ExportStateData { get; set; }

    }
}
