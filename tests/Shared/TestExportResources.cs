/*
 * Apart from ExportConfig, which returns null, and systemKey, which defaults to 'TEST', only
 * GetMediaBytes for known names and both WriteLog overloads answer. Every other member goes
 * through Refuse, which counts the call and throws.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp.Tests
{
    /// <summary>
    /// The exporter's resources as far as a connector or document filling uses them in a test:
    /// media bytes by file name and the log. Every other call is counted and refused, so a test can
    /// tell that nothing else was asked for.
    /// </summary>
    public class TestExportResources : IFpExportResources
    {
        public readonly Dictionary<string, byte[]> Media = new Dictionary<string, byte[]>();
        public readonly List<LogEventArgs> Log = new List<LogEventArgs>();
        /// <summary>
        /// Number of refused calls, including media lookups for unknown names; a test can assert it
        /// stayed zero.
        /// </summary>
        public int Calls;

        public IFpExportConfig ExportConfig => null;
        public string systemKey { get; set; } = "TEST";

        /// <summary>
        /// The size argument is ignored; an unknown file name counts and throws like any other
        /// refused call.
        /// </summary>
        public byte[] GetMediaBytes(string filename, string size) => Media.ContainsKey(filename) ? Media[filename] : Refuse<byte[]>();

        public void WriteLog(LogEventArgs e)
        {
            // Locked so concurrent writers do not call Add on the list at the same time.
            lock (Log) Log.Add(e);
        }

        /// <summary>
        /// Folds the loose arguments into a LogEventArgs; flag is dropped.
        /// </summary>
        public void WriteLog(string strMessage, EntryType entryType, string strLocation, decimal formId, string flag) =>
            WriteLog(new LogEventArgs { LogText = strMessage, EntryType = entryType, Location = strLocation, FormId = formId });

        public byte[] DecryptBytes(byte[] encryptedBytes, string base64Key) => Refuse<byte[]>();
        public string GetRawContainerString(decimal containerId) => Refuse<string>();
        public IFpExportForm GetForm(decimal formId, string altFormName) => Refuse<IFpExportForm>();
        public IFpExportForm CloneForm(IFpExportForm sourceForm, string altFormName, string targetUser, bool createAccepted) => Refuse<IFpExportForm>();
        public string SerializeObject(object objectToSerialize, bool compress, bool encrypt) => Refuse<string>();
        public object DeserializeToObject(string serialized, bool decompress, bool decrypt) => Refuse<object>();
        public bool QueueForm(IFpExportForm queueForm, string userName) => Refuse<bool>();
        public List<IFpExportFormSummary> FormSummariesByClonedFromId(decimal clonedFromId, decimal excludeId, string altFormName) => Refuse<List<IFpExportFormSummary>>();
        public List<IFpExportFormSummary> FormSummariesByShareId(string shareId, decimal excludeId, string altFormName) => Refuse<List<IFpExportFormSummary>>();

        /// <summary>
        /// Never returns: the generic return type only lets one helper fit every expression-bodied
        /// signature.
        /// </summary>
        private T Refuse<T>()
        {
            Calls++;
            throw new NotSupportedException("Not expected in these tests.");
        }
    }
}
