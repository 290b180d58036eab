/*
 * Carries one export work item between host and connector: four ids, destination name, outcome,
 * attempt count, process id, log text and state data. Deriving from MarshalByRefObject makes
 * remoting pass it by reference, and the Serializable attribute lets other serializers copy it by
 * value.
 */
using System;

namespace Priveno.Net.Fp
{
    [Serializable]
    public class FpExportItem : MarshalByRefObject, IFpExportItem
    {
        public FpExportItem(decimal itemId, decimal containerId, decimal parentFormId, decimal formId, string destName, ExportOutcomeStatus outcomeStatus,  int attemptCount, string processId, string logText, string exportStateData)
        {
            // The constructor truncates each id toward zero, so 12.7 becomes 12 and -3.5 becomes
            // -3. The setters do not truncate, so values assigned later keep any fraction.
            ItemId = Math.Truncate(itemId);
            ContainerId = Math.Truncate(containerId);
            ParentFormId = Math.Truncate(parentFormId);
            FormId = Math.Truncate(formId);
            DestName = destName;
            OutcomeStatus = outcomeStatus;
            LogText = logText;
            AttemptCount = attemptCount;
            ProcessId = processId;
            ExportStateData = exportStateData;
        }

        public decimal ItemId { get; set; }

        public decimal ContainerId { get; set; }

        public decimal ParentFormId { get; set; }

        public decimal FormId { get; set; }

        public string DestName { get; set; }

        public ExportOutcomeStatus OutcomeStatus { get; set; }

        public string LogText { get; set; }

        public int AttemptCount { get; set; }

        public string ProcessId { get; set; }

        public string ExportStateData { get; set; }
    }
}
