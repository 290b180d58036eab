namespace Priveno.Net.Fp
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    // Writes logs to a specified table.
    public interface IFpLogger
    {
        /// <summary>
        /// Returns false when the entry could not be written.
        /// </summary>
        bool WriteLog(IFpLogItem logItem);

        // Saves a log entry asynchronously so as not to slow down the UI.
        Task<bool> WriteLogAsync(IFpLogItem logItem);

        // Saves logs and audits for troubleshooting and diagnostics usage.
        string WriteLogs(int systemId, IEnumerable<IFpLogItem> logItems, string tableName, System.DateTime lastUpdated, string updatedBy);

        // Saves logs and audits for troubleshooting and diagnostics usage asynchronoulsy.
        Task<string> WriteLogsAsync(int systemId, IEnumerable<IFpLogItem> logItems, string tableName, System.DateTime lastUpdated, string updatedBy);
    }
}
