using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp.Exporter.AFISConnector.Tests
{
    /// <summary>
    /// The exporter's resources as far as the AFIS connector uses them: media bytes by file name and
    /// the log; the rest is not called.
    /// </summary>
    public class TestExportResources : IFpExportResources
    {
        public readonly Dictionary<string, byte[]> Media = new Dictionary<string, byte[]>();
        public readonly List<LogEventArgs> Log = new List<LogEventArgs>();

        public IFpExportConfig ExportConfig => null;
        public string systemKey { get; set; } = "AFIS-TEST";

        public byte[] GetMediaBytes(string filename, string size) => Media[filename];
        public void WriteLog(LogEventArgs e) => Log.Add(e);
        public void WriteLog(string strMessage, EntryType entryType, string strLocation, decimal formId, string flag) =>
            Log.Add(new LogEventArgs { LogText = strMessage, EntryType = entryType, Location = strLocation, FormId = formId });

        public byte[] DecryptBytes(byte[] encryptedBytes, string base64Key) => throw new NotImplementedException();
        public string GetRawContainerString(decimal containerId) => throw new NotImplementedException();
        public IFpExportForm GetForm(decimal formId, string altFormName) => throw new NotImplementedException();
        public IFpExportForm CloneForm(IFpExportForm sourceForm, string altFormName, string targetUser, bool createAccepted) => throw new NotImplementedException();
        public string SerializeObject(object objectToSerialize, bool compress, bool encrypt) => throw new NotImplementedException();
        public object DeserializeToObject(string serialized, bool decompress, bool decrypt) => throw new NotImplementedException();
        public bool QueueForm(IFpExportForm queueForm, string userName) => throw new NotImplementedException();
        public List<IFpExportFormSummary> FormSummariesByClonedFromId(decimal clonedFromId, decimal excludeId, string altFormName) => throw new NotImplementedException();
        public List<IFpExportFormSummary> FormSummariesByShareId(string shareId, decimal excludeId, string altFormName) => throw new NotImplementedException();
    }
}
