/*
 * Services the host gives an export connector at Initialize: config, media bytes, decryption, raw
 * container data, fetching, cloning and queueing forms, serialization, form summary lookups and
 * logging.
 */
#region Namespaces
using System.Collections.Generic;
#endregion

namespace Priveno.Net.Fp
{
    public interface IFpExportResources
    {
        IFpExportConfig ExportConfig { get; }
        string systemKey { get; set; }
        byte[] GetMediaBytes(string filename, string size);
        byte[] DecryptBytes(byte[] encryptedBytes, string base64Key);
        string GetRawContainerString(decimal containerId);
        IFpExportForm GetForm(decimal formId, string altFormName);
        IFpExportForm CloneForm(IFpExportForm sourceForm, string altFormName, string targetUser, bool createAccepted);
        /// <summary>
        /// The serialization pair lines up: compress matches decompress and encrypt matches
        /// decrypt.
        /// </summary>
        string SerializeObject(object objectToSerialize, bool compress, bool encrypt);
        object DeserializeToObject(string serialized, bool decompress, bool decrypt);
        bool QueueForm(IFpExportForm queueForm, string userName);
        List<IFpExportFormSummary> FormSummariesByClonedFromId(decimal clonedFromId, decimal excludeId, string altFormName);
        List<IFpExportFormSummary> FormSummariesByShareId(string shareId, decimal excludeId, string altFormName);
        void WriteLog(LogEventArgs e);
        /// <summary>
        /// This overload takes the parts of a log entry separately instead of a LogEventArgs.
        /// </summary>
        void WriteLog(string strMessage, EntryType entryType, string strLocation, decimal formId, string flag);
    }
}
