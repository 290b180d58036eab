/*
 * Mirrors a server's template files into a local folder for one system key. SynchroniseTemplates
 * compares a file-name-to-timestamp map from the repository with one built from the folder's
 * last-write times. It downloads files that are new or whose timestamp strings differ, then
 * deletes local files the server no longer lists. A download re-checks the server timestamp,
 * writes the bytes and sets the file's write time to that timestamp, so the next comparison
 * matches. Progress goes to the exporter's WriteLog, and the returned flag is false if any
 * download failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Priveno.Net.Fp.Std.Model;

namespace Priveno.Net.Fp.Exporter
{
    /// <summary>
    /// The single operation a template synchroniser offers; the result tells whether all needed
    /// downloads succeeded.
    /// </summary>
    public interface IFpTemplateSynchroniser
    {
        Task<Boolean> SynchroniseTemplates(String systemKey);
    }


    [Serializable]
    public class FpTemplateSynchroniser : MarshalByRefObject, IFpTemplateSynchroniser
    {

        /// <summary>
        /// Supplies the remote timestamps and the file contents.
        /// </summary>
        private IFpBigClientRepository _bigClientRepository;
        private String _templateFolderPath;
        /// <summary>
        /// Used only for logging.
        /// </summary>
        private IFpExportResources _exporter;

        public FpTemplateSynchroniser(
            IFpBigClientRepository bigClientRepository, 
            String templateFolderPath,
            IFpExportResources exporter)
        {
            this._bigClientRepository = bigClientRepository;
            this._templateFolderPath = templateFolderPath;
            this._exporter = exporter;
        }

        /// <summary>
        /// When the server returns a null or empty map nothing is downloaded or deleted, and the
        /// result stays true. Failed deletions are logged but do not change the result.
        /// </summary>
        public async Task<Boolean> SynchroniseTemplates(String systemKey)
        {

            Boolean result = true;

            Dictionary<String, String> localFileDict = this.GetLocalFileDetails();
            // Keys are file names as the server names them; the local map is keyed by
            // FileInfo.Name, so the two must match exactly.
            Dictionary<String, String> remoteFileDict = await this._bigClientRepository.GetTemplateFilestamps(systemKey);

            if (remoteFileDict != null && remoteFileDict.Count > 0 && localFileDict != null)
            {

                foreach (KeyValuePair<String, String> remoteEntry in remoteFileDict)
                {

                    if (localFileDict.ContainsKey(remoteEntry.Key))
                    {
               
                        // Compare the timestamps
                        String localEntryTimestamp = localFileDict[remoteEntry.Key];
                        String remoteEntryTimestamp = remoteEntry.Value;

                        // Plain string inequality, so a server timestamp older than the local one
                        // also triggers a download.
                        if (localEntryTimestamp != remoteEntryTimestamp)
                        {
                            // Newer version of the file is on the server - download it.   
                            this._exporter.WriteLog("Downloading " + remoteEntry.Key + ", newer version found", EntryType.Event,"FpTemplatesSynchroniser.SynchroniseTemplates", 0, "");
                            if (!await DownloadFile(systemKey, remoteEntry.Key, remoteEntry.Value))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // ignore - file is up to date.
                        }

                    }
                    else
                    {
                        // File not found locally - found a newe file.
                        this._exporter.WriteLog("Downloading " + remoteEntry.Key + ", new file found", EntryType.Event,"FpTemplatesSynchroniser.SynchroniseTemplates", 0, "");
                        if (!await DownloadFile(systemKey, remoteEntry.Key, remoteEntry.Value))
                        {
                            result = false;
                        }

                    }

                }

                // Runs after the downloads, so a file that failed to download is still kept while
                // the server lists it.
                foreach (KeyValuePair<String, String> localEntry in localFileDict)
                {

                    if (remoteFileDict.ContainsKey(localEntry.Key))
                    {
                        // There's a file of the same name found remotely
                    }
                    else
                    {
                        // No matching file found remotely, so delete the local file.
                        this._exporter.WriteLog("Deleting " + localEntry.Key + " as no matching file on server", EntryType.Event,"FpTemplatesSynchroniser.SynchroniseTemplates", 0, "");
                        this.DeleteLocalFile(systemKey, localEntry.Key);
                    }
                }

            }
            else
            {

            }

            return result;

        }

        /// <summary>
        /// CreateDirectory also returns the folder when it already exists, and creates it when
        /// missing; on a first run the map is empty and every remote file is downloaded. Only files
        /// directly in the folder are listed, not subfolders.
        /// </summary>
        private Dictionary<String,String> GetLocalFileDetails()
        {

            Dictionary<String, String> fileDict = new Dictionary<String, String>();

            var fileDirectory = Directory.CreateDirectory(this._templateFolderPath);
            FileInfo[] files = fileDirectory.GetFiles();

            foreach (FileInfo file in files)
            {
                // Formatted through FpDateTime so it can be compared as a string with the server's
                // timestamps.
                String fileDateTime = new FpDateTime(file.LastWriteTimeUtc).ToString();
                fileDict.Add(file.Name, fileDateTime);
            }

            return fileDict;

        }

        /// <summary>
        /// Returns true only when the file was written with the timestamp that was listed; every
        /// other outcome is logged and returns false.
        /// </summary>
        private async Task<Boolean> DownloadFile(String systemKey, String fileName, String timeStamp)
        {

            try
            {

                String filePath = Path.Combine(this._templateFolderPath, fileName);

                // A name such as "..\other.txt" resolves outside the folder and is refused before
                // anything is fetched.
                if (!this.IsInTemplateFolder(filePath))
                {
                    this._exporter.WriteLog("Did not download " + fileName + ": the file name does not resolve to a location inside the template folder.", EntryType.Warning, "FpTemplateSynchroniser.DownloadFile", 0, "");
                    return false;
                }

                String fileBase64 = await this._bigClientRepository.GetTemplateFileBase64(systemKey, fileName);
                Byte[] fileBytes = FpLib.Base64ToByte(fileBase64);

                FpDateTime ts = new FpDateTime(timeStamp);

                // Asked again after fetching the content; if the stamp changed in between, the
                // bytes may belong to another version, so nothing is written and a later sync
                // tries again.
                String latestTimestamp = await this._bigClientRepository.GetTemplateFilestamp(systemKey, fileName);

                if (latestTimestamp == timeStamp)
                {
                    File.WriteAllBytes(filePath, fileBytes);
                    // Setting the write time to the server stamp makes the next
                    // GetLocalFileDetails produce the same string, so the file is not fetched
                    // again.
                    File.SetLastWriteTimeUtc(filePath, ts.DateTime);
                    this._exporter.WriteLog("Downloaded " + fileName + ".", EntryType.Event, "FpTemplateSynchroniser.DownloadFile", 0, "");
                    return true;
                }
                else
                {
                    this._exporter.WriteLog("Did not download " + fileName + " due to ambiguous remote timestamp.", EntryType.Warning, "FpTemplateSynchroniser.DownloadFile", 0, "");
                    return false;
                }

            }
            catch (Exception e)
            {
                this._exporter.WriteLog("Did not download " + fileName + ": " + e.Message, EntryType.Error, "FpTemplateSynchroniser.DownloadFile", 0, "");
                return false;
            }
        }

        /// <summary>
        /// Compares full paths case-insensitively. The trailing separator stops a sibling folder
        /// from matching: a base of "C:\t" becomes "C:\t\", which "C:\t2\a" does not start with. An
        /// empty folder path means the current directory.
        /// </summary>
        private Boolean IsInTemplateFolder(String filePath)
        {
            String basePath = String.IsNullOrEmpty(this._templateFolderPath) ? "." : this._templateFolderPath;
            String baseFull = Path.GetFullPath(basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            String fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Failures are only logged, so the caller cannot tell whether the file was removed.
        /// </summary>
        private void DeleteLocalFile(String systemKey, String fileName)
        {

            try
            {

                String filePath = Path.Combine(this._templateFolderPath, fileName);
                File.Delete(filePath);
                this._exporter.WriteLog("Deleted " + fileName + ".", EntryType.Event, "FpTemplateSynchroniser.DeleteLocalFile", 0, "");
            }
            catch (Exception e)
            {
                this._exporter.WriteLog("Unable to delete " + fileName + ": " + e.Message, EntryType.Error, "FpTemplateSynchroniser.DeleteLocalFile", 0, "");
            }

        }

    }

}
