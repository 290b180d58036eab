/*
 * Declares what callers can ask of the remote system: configuration, export queues, containers,
 * form summaries, media, templates, export outcomes, task queuing, export connector registration
 * and the caller's token id. Every member except CheckDbConnection is asynchronous and takes a
 * system key string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Priveno.Net.Fp
{
    public interface IFpBigClientRepository
    {
        string CheckDbConnection();
        Task<DtoConfigData> GetActiveConfigAsync(string sysKey);
        Task<List<DtoQueueItem>> GetItemsToExportAsync(string sysKey, string processId);
        Task<string> Weed(string sysKey, string processId);
        Task<string> GetContainerStringAsync(string sysKey, decimal containerId);
        Task<IFpContainer> GetContainerAsync(string sysKey, decimal containerId);
        Task<List<DtoFormSummary>> GetFormSummariesByClonedFromId(string sysKey, decimal clonedFromId, decimal excludeId);
        Task<List<DtoFormSummary>> GetFormSummariesByShareId(string sysKey, string shareId, decimal excludeId);
        Task<decimal> GetDecimalId(string sysKey);
        Task<byte[]> GetMediaBytes(string sysKey, string mediaId, string size);
        Task<bool> ReportOutcomesAsync(string sysKey, List<IFpExportItem> outcomes, string processId);
        /// <summary>
        /// FpBigClientRepository throws NotSupportedException for this member.
        /// </summary>
        Task<string> VerifyHmacAsync(string sysKey, string sha, int keyVersion, string hmacToCheck);
        Task<string> MarkConnectorsOldAsync(string systemKey);
        Task<bool> QueueTask(string sysKey, string container, decimal containerId, string taskUserName, string callingUserName, string processId);

        Task<string> RegisterConnectorAsync(string systemKey, string dllName, IFpExportConnector exportConnector);
        Task<string> DeleteOrphanConnectorRecordsAsync(string systemKey);

        Task<Dictionary<string, string>> GetTemplateFilestamps(string systemKey);
        Task<string> GetTemplateFilestamp(string systemKey, string fileName);
        Task<string> GetTemplateFileBase64(string systemKey, string fileName);

        /// <summary>
        /// Returns the "oid" claim from the current bearer token, or an empty string.
        /// </summary>
        Task<string> GetTokenId(string sysKey);
    }

}
