/*
 * Runs a long-lived polling loop that pulls queued form exports for one system key from a remote
 * repository, exports each one through a configured connector, reports the outcomes back and then
 * weeds the queue. DoExportAsync drives the work: it loads client and server configuration through
 * EnsureConfigLoadedAsync and caches connector connections, then repeats ExportBatchAsync and
 * WeedBatchAsync until StopExporting sets the shared stop flag. Each export resolves the
 * container's form, picks the target form or sub-form, matches the item's destination against the
 * server config's assignments and hands it to a connector. The class also serves as
 * IFpExportResources, giving connectors synchronous access to media, forms, summaries, cloning,
 * queuing and serialization. All logging goes through WriteLog, which raises RaiseLogEntryEvent
 * and swallows its own failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using SecurityProtocolType = System.Net.SecurityProtocolType;
using System.Diagnostics;
using Priveno.Net.Fp.Std.Model;
using System.Reflection;


using Microsoft.Win32;

namespace Priveno.Net.Fp.Exporter
{
    /// <summary>
    /// Holds cached configuration and connections that the export loop replaces and the resource
    /// members read, and is identified to the repository by its own generated guid.
    /// </summary>
    internal class FpExport2 : IFpExportResources
    {
        public delegate void LogEntryEventHandler(Object sender, LogEventArgs2 e);
        public event LogEntryEventHandler RaiseLogEntryEvent;
        /// <summary>
        /// The event is copied into a local before the null check, so a subscriber removed on
        /// another thread between the check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnRaiseLogEntryEvent(LogEventArgs2 e)
        {
            LogEntryEventHandler handler = RaiseLogEntryEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        private IFpBigClientRepository _bigClientRepository;
        /// <summary>
        /// Server-side configuration, the source of export assignments and of the preferred app
        /// settings; it is null until EnsureConfigLoadedAsync succeeds.
        /// </summary>
        private IFpServerConfig _fpConfigS;
        /// <summary>
        /// Client-side configuration, always loaded together with _fpConfigS; it supplies form
        /// definitions to CloneForm and the fallback app settings.
        /// </summary>
        private IFpConfig _fpConfig;
        /// <summary>
        /// Created once per instance; its string form is sent as the instance id when fetching the
        /// queue, weeding, reporting outcomes and queuing tasks, and its first four characters
        /// prefix every log line.
        /// </summary>
        private Guid _guid;
        private IFpDateTimeProvider _dtp;
        private IFpCryptoCompClientProvider _cc;
        /// <summary>
        /// Set by StopExporting and read by both loops in DoExportAsync; nothing resets it, so a
        /// stopped instance cannot resume exporting.
        /// </summary>
        private bool _stopExporting;
        /// <summary>
        /// Connector connection cache, filled lazily by GetConnectorConnections;
        /// RegisterConnectorsAsync enumerates it and throws if it has not been created yet.
        /// </summary>
        private List<DtoConnConnection> _connConnections;
        /// <summary>
        /// Minimum length of one inner-loop iteration while configuration is available.
        /// </summary>
        private const double short_loop_delay_secs = 20;
        /// <summary>
        /// Pause after a config failure inside the inner loop and between restarts of the outer
        /// loop.
        /// </summary>
        private const double long_loop_delay_secs = 60;
        private const double config_reload_interval_secs = 600;
        private const bool enable_weeding = true;

        /// <summary>
        /// Each construction gets a new guid, so two instances running with the same system key
        /// appear to the repository as different instances.
        /// </summary>
        public FpExport2(string bigUrlBase, string sysKey, string googleEmail, string googlePrivateKey, string microsoftClientSecret,string deviceId, string osVersion, FpBigClientProxyServer proxyServer)
        {
            _bigClientRepository = new FpBigClientRepository(bigUrlBase, googleEmail, googlePrivateKey, microsoftClientSecret, deviceId, osVersion, proxyServer);
            systemKey = sysKey;
            _guid = Guid.NewGuid();
            _dtp = new FpDateTimeProvider();
            _cc = new FpCryptoCompClient256();
        }
        public string systemKey { get; set; }
        public DateTime LastActivityDateTime { get; set; }
        public string InstanceId
        {
            get { return _guid.ToString(); }
        }
        /// <summary>
        /// Only raises the flag; the loop notices it at the top of the next inner iteration or
        /// after the outer catch, so a batch or sleep already running finishes first and stopping
        /// can take up to 60 seconds plus the batch time.
        /// </summary>
        public void StopExporting()
        {
            try
            {
                WriteLog("Stopping Instance: " + InstanceId + "...", EntryType.Event, "FpExport.StopExporting", 0M, "");
                _stopExporting = true;
            }
            catch (System.Exception)
            {
                DoNothing();
            }
        }
        public async Task DoExportAsync()
        {

            // The outer loop repeats the whole startup sequence of config, token and connectors
            // after any failure or exception, waits 60 seconds between attempts, and leaves only
            // once _stopExporting is set.
            while (true)
            {
                try
                {
                    WriteLog("Starting Instance " + InstanceId + ".", EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                    WriteLog("Loading config.. ", EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                    // Forced reload on every outer pass, so configuration changed while the
                    // exporter was failing is picked up on restart.
                    bool isConfigLoaded = await EnsureConfigLoadedAsync(true);
                    if (isConfigLoaded)
                    {
                        WriteLog("Config loaded.", EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                        WriteLog("System name: " + _fpConfig.SystemName, EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                        // The token id is only written to the log here.
                        string tokenId = await _bigClientRepository.GetTokenId(systemKey);
                        WriteLog("Jwt Token Id: " + tokenId, EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                        bool weed = true;
                        WriteLog("Weeding is enabled.", EntryType.Event, "FpExport.DoExportAsync", 0M, "");
                        // Not forced, so a non-empty cached list is reused across outer restarts.
                        GetConnectorConnections(false);
                        if (_connConnections != null && _connConnections.Count > 0)
                        {
                            foreach (var c in _connConnections)
                            {
                                WriteLog("Found " + c.ConnectorName + " connection details", EntryType.Event, "FpExport.StartExporting", 0m, "");
                            }
                            // Each iteration lasts at least 20 seconds, so 30 iterations make the
                            // config and connector reload happen roughly every ten minutes or less
                            // often.
                            int reloadLoopCount = 30;
                            WriteLog("Waiting for items to export.", EntryType.Event, "FpExporter.DoExportAsync", 0M, "");
                            int i = 0;
                            while (!(_stopExporting))
                            {
                                i += 1;
                                Stopwatch s = new Stopwatch();
                                s.Start();
                                bool okToProceed = false;
                                // The counter is reset to 0 on the reload iteration, which also
                                // satisfies the i % 5 check below, so the "." heartbeat is logged
                                // on reload iterations as well as at i = 5, 10, 15, 20 and 25.
                                if (i % reloadLoopCount == 0)
                                {
                                    i = 0;
                                    okToProceed = await EnsureConfigLoadedAsync(true);
                                    GetConnectorConnections(true);
                                    if (okToProceed)
                                        WriteLog("Reloaded config.", EntryType.Event, GetType().Name + "FpExporter.DoExportAsync", 0M, "");
                                    else
                                        WriteLog("Failed to reload config.", EntryType.Error, "FpExporter.DoExportAsync", 0M, "");
                                }
                                else
                                {
                                    // A non-forced call fetches configuration only when either
                                    // cached part is null, so ordinary iterations make no config
                                    // request.
                                    okToProceed = await EnsureConfigLoadedAsync(false);
                                    GetConnectorConnections(false);
                                }
                                if (okToProceed)
                                {
                                    // Set before the batch runs, so it records the start of the
                                    // last attempted batch rather than a successful one.
                                    LastActivityDateTime = DateTime.UtcNow;
                                    // Neither the batch result nor the weed result is checked; a
                                    // failed batch still goes on to weeding and the normal delay.
                                    var ok = await ExportBatchAsync();
                                    if (weed)
                                    {
                                        var okw = await WeedBatchAsync();
                                    }
                                    // The millisecond count is divided as an integer, truncating
                                    // to whole seconds: 19,500 ms gives 19, so the loop sleeps one
                                    // more second.
                                    double secsTaken = s.ElapsedMilliseconds / 1000;
                                    // Pads each iteration up to 20 seconds; a batch that takes 20
                                    // seconds or longer is followed at once by the next iteration.
                                    if (secsTaken < short_loop_delay_secs)
                                    {
                                        await SleepSecsAsync(short_loop_delay_secs - secsTaken);
                                    }
                                    if (i % 5 == 0) // 20 sec * 5 ~ every 1.7 mins
                                    {
                                        WriteLog(".", EntryType.Event, ".", 0M, "");
                                    }
                                }
                                else
                                {
                                    // The inner loop keeps running when config cannot be loaded
                                    // and retries after 60 seconds.
                                    WriteLog("Unable to load config.", EntryType.Error, "FpExporter.DoExportAsync", 0M, "");
                                    await SleepSecsAsync(long_loop_delay_secs);
                                }
                                s.Stop();

                            }
                        }
                        else
                        {
                            // Falls through to the 60-second outer wait and a full restart of the
                            // startup sequence.
                            WriteLog("No connectors were found.", EntryType.Error, "FpExport.DoExportAsync", 0M, "");
                        }
                    }
                    else
                    {
                        WriteLog("Unable to load config.", EntryType.Error, "FpExport.DoExportAsync", 0M, "");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from a network call, ends the inner loop; it is
                    // logged here and the outer loop restarts after its wait.
                    WriteLog(ex.Message, EntryType.Exception, "FpExporter.DoExportAsync" + systemKey, 0M, "");
                }
                if (_stopExporting)
                {
                    break;
                }
                else
                {
                    await SleepSecsAsync(long_loop_delay_secs);
                };
            }

        }

        /// <summary>
        /// Returns true when the queue is empty; false when the DB check fails, the queue cannot be
        /// fetched or an exception occurs; otherwise whether reporting the outcomes succeeded.
        /// </summary>
        private async Task<bool> ExportBatchAsync()
        {
            try
            {
                List<IFpExportItem> outcomes = new List<IFpExportItem>();
                // The check must return exactly "OK"; any other string skips the batch and logs a
                // DB failure.
                string result = CheckDbConnection();
                if (result == "OK")
                {

                    List<DtoQueueItem> queueItems = await _bigClientRepository.GetItemsToExportAsync(systemKey, _guid.ToString());
                    if (queueItems != null)
                    {
                        if (queueItems.Any())
                        {
                            // Every queue item adds exactly one outcome, either from the export
                            // attempt or as a failure record, so the reported list matches the
                            // fetched queue one for one.
                            foreach (var queueItem in queueItems)
                            {
                                // The queue status integer is cast to ExportOutcomeStatus, and
                                // OperationName fills the argument position that the failure
                                // records below fill with DestName.
                                FpExportItem exportItem = new FpExportItem(queueItem.ItemId, queueItem.ContainerId, queueItem.ParentFormId, queueItem.FormId, queueItem.OperationName, (ExportOutcomeStatus)queueItem.Status, queueItem.AttemptCount, queueItem.ProcessId, queueItem.LogText, queueItem.ExportStateData);

                                IFpContainer ctr = await _bigClientRepository.GetContainerAsync(systemKey, queueItem.ContainerId);
                                if (ctr != null)
                                {
                                    var fullForm = ctr.GetContent<IFpForm>();
                                    // The deserialized form is post-processed with fresh date-time
                                    // and crypto helpers before it is used for export.
                                    fullForm.PostDeserialize(new FpDateTimeProvider(), new FpCryptoCompClient256());
                                    // A direct cast: content that does not implement IFpExportForm
                                    // throws, the catch below returns false, and outcomes already
                                    // gathered in this batch are not reported.
                                    IFpExportForm frmExp = (IFpExportForm)fullForm;
                                    // Math.Truncate drops the fractional part of the decimal id
                                    // for the log text, so 1234.0 is written as 1234.
                                    WriteLog("Exporting " + Math.Truncate(exportItem.ContainerId).ToString() + " to " + exportItem.DestName, EntryType.Event, GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                                    var outcome = await ExportFormToADestination(exportItem, frmExp);
                                    if (outcome.OutcomeStatus == ExportOutcomeStatus.Success)
                                    {
                                        WriteLog("Export Successful", EntryType.Event, GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                                    }
                                    else
                                    {
                                        WriteLog(outcome.LogText, EntryType.Event, GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                                    }
                                    outcomes.Add(outcome);
                                }
                                else
                                {
                                    // A missing container is reported as a failed outcome rather
                                    // than skipped, keeping the item's attempt count and state
                                    // data.
                                    outcomes.Add(new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Could not extract form from Container", exportItem.ExportStateData));
                                    WriteLog("Could not extract form from container", EntryType.Error, GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                                }
                            }
                            return await ReportOutcomesToBig(outcomes);
                        }
                        else
                            return true;
                    }
                    else
                    {
                        WriteLog("Could not get export queue data", EntryType.Error, GetType()?.ToString() + ".ExportBatch" + systemKey, 0M, "");
                        return false;
                    }
                }
                else
                {
                    WriteLog("DB connection failed.", EntryType.Error, "FpExport.ExportBatch", 0M, "");
                }
                return false;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message, EntryType.Exception, "FpExport.ExportBatch: syskey " + systemKey, 0M, "");
                return false;
            }
        }
        /// <summary>
        /// Compares the item's DestName with each assignment Title and uses the first match; every
        /// other path logs a message and returns a Fail item carrying that message.
        /// </summary>
        private async Task<IFpExportItem> ExportFormToADestination(IFpExportItem exportItem, IFpExportForm frmExp)
        {
            string strMessage;
            // Not forced, so this normally uses the configuration cached by the loop.
            bool blnOk = await EnsureConfigLoadedAsync(false);
            if (blnOk)
            {
                if (_fpConfigS.ConnectorAssignmentExports != null)
                {
                    if (_fpConfigS.ConnectorAssignmentExports.Count > 0)
                    {
                        for (int i = 0; !(i > _fpConfigS.ConnectorAssignmentExports.Count - 1); i++)
                        {
                            IFpExportConnectorAssignment objAssignment = _fpConfigS.ConnectorAssignmentExports[i];
                            if (exportItem.DestName == objAssignment.Title)
                            {
                                IFpExportForm frmToExport = GetTargetExportForm(frmExp, exportItem);
                                IFpExportForm mainForm = null;
                                // The container's form is passed as parent only when a sub-form is
                                // being exported; exporting the container's own form passes null
                                // as parent.
                                if (frmToExport != frmExp) mainForm = frmExp;
                                return LoadConnectorAndPerformExport(exportItem, objAssignment, frmToExport, mainForm);
                            }
                        }
                        strMessage = "Unable to match the queued export assignment to the export assignments in config.";
                        WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
                    }
                    else
                    {
                        strMessage = "Unable to load any configured export assignments even though an assignment was defined in the export queue.";
                        WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
                    }
                }
                else
                {
                    strMessage = "Unable to retrieve export connector assignments.";
                    WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
                }
            }
            else
            {
                strMessage = "Could not load configuration data.";
                WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestionation", frmExp.FormId, "");
            }
            return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, strMessage, exportItem.ExportStateData);
        }
        /// <summary>
        /// A FormId of 0, or one equal to the container form's id, means export the whole form;
        /// otherwise the sub-form search runs and returns null when nothing matches.
        /// </summary>
        private IFpExportForm GetTargetExportForm(IFpExportForm frmExp, IFpExportItem exportItem)
        {
            if (frmExp.FormId == exportItem.FormId || exportItem.FormId == 0) return frmExp;
            else
                return FindSubForm(frmExp, exportItem.FormId);
        }

        /// <summary>
        /// Depth-first search through each exportable field's sub-forms, testing each sub-form's id
        /// before descending into it and returning the first match found, or null.
        /// </summary>
        private IFpExportForm FindSubForm(IFpExportForm mainForm, decimal subFormId)
        {
            if (mainForm.ExportableFields != null && mainForm.ExportableFields.Count > 0)
            {
                foreach (IFpExportField field in mainForm.ExportableFields)
                {
                    if (field.ExportableSubForms != null && field.ExportableSubForms.Count > 0)
                    {
                        foreach (IFpExportForm subForm in field.ExportableSubForms)
                        {
                            if (subForm.FormId == subFormId) return subForm;
                            var head = FindSubForm(subForm, subFormId);
                            if (head != null) return head;
                        }
                    }
                }
            }
            return null;
        }

        private IFpExportItem LoadConnectorAndPerformExport(IFpExportItem exportItem, IFpExportConnectorAssignment objAssignment, IFpExportForm frm, IFpExportForm frmParent)
        {
            IFpExportConnector connector = null;
            foreach (var connConn in _connConnections)
            {
            }
            // The connector is initialised with app settings, the assignment's settings and
            // mappings, and this object as its resources, before InitiateExport produces the
            // outcome.
            if (connector != null)
            {
                connector.Initialize(GetAppSettings(), objAssignment.Settings, objAssignment.Mappings, this);
                return connector.InitiateExport(exportItem, objAssignment, frm, frmParent);
            }
            else
            {
                // With no connector, the item becomes a Fail outcome naming the assignment's
                // connector.
                WriteLog("Unable to create " + objAssignment.ConnectorName + " proxy as no connector connection of the same name was found.", EntryType.Error, "FpExport.LoadConnectorAndPerformExport", frm.FormId, "");
                return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Export connector " + objAssignment.ConnectorName + " not found.", exportItem.ExportStateData);
            }
        }

        /// <summary>
        /// The server config's settings take precedence; the client config's list is used only when
        /// the server list is null or empty. Both configs must already be loaded.
        /// </summary>
        private List<IFpSetting> GetAppSettings()
        {
            if (_fpConfigS.AppSettings == null || _fpConfigS.AppSettings.Count == 0)
            {
                return _fpConfig.AppSettings;
            }
            else return _fpConfigS.AppSettings;
        }

        /// <summary>
        /// Must be called after GetConnectorConnections has created the list, since enumerating a
        /// null list throws.
        /// </summary>
        public async Task RegisterConnectorsAsync()
        {
            foreach (var c in _connConnections)
            {
                WriteLog("Found export connector " + c.ConnectorName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0m, "");
            }
            // An empty key skips registration without a log entry; a null key throws.
            if (systemKey.Length > 0)
            {
                bool error = false;
                // Marking must return exactly "OK" before any connector is registered; otherwise
                // the else branch logs and nothing is registered.
                string result = await _bigClientRepository.MarkConnectorsOldAsync(systemKey);
                if (result == "OK")
                {
                    foreach (var c in _connConnections)
                    {
                        WriteLog("Registering connector " + c.ConnectorName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0m, "");

                        string sResult = await RegisterConnectorAsync(c, systemKey);
                        if (sResult == "OK")
                        {
                            WriteLog(c.ConnectorName + " connector registered", EntryType.Event, "FpExport.RegisterConnectorsAsync", 0m, "");
                        }
                        else
                        {
                            // The first failure stops registration of the remaining connectors and
                            // suppresses the orphan deletion below.
                            error = true;
                            WriteLog(c.ConnectorName + " connector failed to register: " + sResult, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0m, "");
                            break;
                        }

                    }

                    if (!error)
                    {
                        // Runs only when every connector registered; its result is not checked.
                        await _bigClientRepository.DeleteOrphanConnectorRecordsAsync(systemKey);
                    }
                }
                else
                {
                    WriteLog("No system keys found. Please check application settings.", EntryType.Event, "FpExport.RegisterConnectorsAsync", 0m, "");
                }
            }

        }
        /// <summary>
        /// Exceptions are turned into their message, so the caller only ever sees a string and
        /// treats anything other than "OK" as failure.
        /// </summary>
        private async Task<string> RegisterConnectorAsync(DtoConnConnection conn, string systemKey)
        {
            try
            {
                string result = await Task.Run(() => { return "OK"; });
                if (result == "OK")
                {
                    return result;
                }
                return "Failed to register connector. " + result;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the list when forced or when the cache is null or empty, and returns whether
        /// the cache now holds any connection; DoExportAsync ignores this value and checks the
        /// field itself.
        /// </summary>
        private bool GetConnectorConnections(bool forceReload)
        {
            if (forceReload || _connConnections == null || _connConnections.Count == 0)
            {
                var tlConns = new List<DtoConnConnection>();
                string result = "OK";
                if (result == "OK") _connConnections = tlConns;
            }
            return (_connConnections != null && _connConnections.Count > 0);
        }

        /// <summary>
        /// Returns the repository's weed result, the DB check's non-"OK" string, or the exception
        /// message; it never throws.
        /// </summary>
        private async Task<string> WeedBatchAsync()
        {
            try
            {
                string result = CheckDbConnection();
                if (result == "OK")
                    result = await _bigClientRepository.Weed(systemKey, _guid.ToString());
                return result;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message, EntryType.Exception, "FpExport.WeedBatchAsync: syskey " + systemKey, 0M, "");
                return ex.Message;
            }
        }

        /// <summary>
        /// Each read returns _fpConfig.Copy() cast to IFpExportConfig, and throws when the client
        /// config has not been loaded.
        /// </summary>
        public IFpExportConfig ExportConfig
        {
            get { return (IFpExportConfig)_fpConfig.Copy(); }
        }

        /// <summary>
        /// Blocks on the repository task through .Result; a faulted task surfaces as an
        /// AggregateException. The other synchronous resource members below block the same way.
        /// </summary>
        public byte[] GetMediaBytes(string filename, string size)
        {
            byte[] bytes = _bigClientRepository.GetMediaBytes(systemKey, filename, size).Result;
            return bytes;
        }

        /// <summary>
        /// The key arrives as base64, so an invalid string throws FormatException; a separate
        /// crypto instance is used rather than the shared _cc.
        /// </summary>
        public byte[] DecryptBytes(byte[] encryptedBytes, string base64Key)
        {
            FpCryptoCompClient256 cc = new FpCryptoCompClient256();
            byte[] key = Convert.FromBase64String(base64Key);
            return cc.DecryptBytes(encryptedBytes, key);
        }

        /// <summary>
        /// Returns null when the container is missing, or when altFormName is given and differs
        /// from the form's alternate name; a null or empty altFormName accepts any form.
        /// </summary>
        public IFpExportForm GetForm(decimal formId, string altFormName)
        {
            var cont = _bigClientRepository.GetContainerAsync(systemKey, formId).Result;
            if (cont == null) return null;
            IFpExportForm form = (IFpExportForm)cont.GetContent<IFpForm>();
            if (string.IsNullOrEmpty(altFormName) || form.ExportFormDef.AltFormName == altFormName)
                return (IFpExportForm)cont.GetContent<IFpForm>();
            else
                return null;


        }

        /// <summary>
        /// Drops excludeId again locally and, when altFormName is non-empty, drops summaries with
        /// another alternate name; returns null only when the repository returns null, and an empty
        /// list when everything is filtered out.
        /// </summary>
        public List<IFpExportFormSummary> FormSummariesByClonedFromId(decimal clonedFromId, decimal excludeId, string altFormName)
        {
            List<DtoFormSummary> formSummaries = _bigClientRepository.GetFormSummariesByClonedFromId(systemKey, clonedFromId, excludeId).Result;
            if (formSummaries == null) return null;
            List<IFpExportFormSummary> exportSummaries = new List<IFpExportFormSummary>();
            foreach (DtoFormSummary dtoForm in formSummaries)
            {
                if (dtoForm.FormId == excludeId)
                    continue;
                if (string.IsNullOrEmpty(altFormName) == false)
                {
                    if (dtoForm.AltFormName != altFormName)
                    {
                        continue;
                    }
                }

                var sum = new FpExportFormSummary()
                {
                    AltFormName = dtoForm.AltFormName,
                    ClonedFromId = dtoForm.ClonedFromId,
                    CompleteLat = dtoForm.CompleteLat,
                    CompleteLon = dtoForm.CompleteLon,
                    CreateDateTime = dtoForm.CreateDateTime,
                    CreateLat = dtoForm.CreateLat,
                    CreateLon = dtoForm.CreateLon,
                    FormId = dtoForm.FormId,
                    FormName = dtoForm.FormName,
                    FormState = dtoForm.FormState,
                    FormTitle = dtoForm.FormTitle,
                    ShareId = dtoForm.ShareId
                };
                exportSummaries.Add(sum);
            }
            return exportSummaries;
        }
        /// <summary>
        /// Same filtering and mapping as FormSummariesByClonedFromId, with the summaries fetched by
        /// share id.
        /// </summary>
        public List<IFpExportFormSummary> FormSummariesByShareId(string shareId, decimal excludeId, string altFormName)
        {
            List<DtoFormSummary> formSummaries = _bigClientRepository.GetFormSummariesByShareId(systemKey, shareId, excludeId).Result;
            if (formSummaries == null) return null;
            List<IFpExportFormSummary> exportSummaries = new List<IFpExportFormSummary>();
            foreach (DtoFormSummary dtoForm in formSummaries)
            {
                if (dtoForm.FormId == excludeId)
                    continue;
                if (string.IsNullOrEmpty(altFormName) == false)
                {
                    if (dtoForm.AltFormName != altFormName)
                    {
                        continue;
                    }
                }
                var sum = new FpExportFormSummary()
                {
                    AltFormName = dtoForm.AltFormName,
                    ClonedFromId = dtoForm.ClonedFromId,
                    CompleteLat = dtoForm.CompleteLat,
                    CompleteLon = dtoForm.CompleteLon,
                    CreateDateTime = dtoForm.CreateDateTime,
                    CreateLat = dtoForm.CreateLat,
                    CreateLon = dtoForm.CreateLon,
                    FormId = dtoForm.FormId,
                    FormName = dtoForm.FormName,
                    FormState = dtoForm.FormState,
                    FormTitle = dtoForm.FormTitle,
                    ShareId = dtoForm.ShareId
                };
                exportSummaries.Add(sum);
            }
            return exportSummaries;
        }

        /// <summary>
        /// Returns the container exactly as the repository sends it, with no deserialization.
        /// </summary>
        public string GetRawContainerString(decimal containerId)
        {
            string cont = _bigClientRepository.GetContainerStringAsync(systemKey, containerId).Result;
            return cont;
        }

        /// <summary>
        /// The source must be an FpForm or the cast throws; a new id is taken from the repository
        /// before the form definition is looked up, so it is requested even when no definition
        /// matches and null is returned.
        /// </summary>
        public IFpExportForm CloneForm(IFpExportForm sourceForm, string altFormName, string targetUser, bool createAccepted)
        {
            var sourceFormAsLocalForm = (FpForm)sourceForm;
            decimal formId = _bigClientRepository.GetDecimalId(systemKey).Result;
            IFpFormDef targetFormDef = null;
            // The first client form definition whose AltFormName matches is used.
            foreach (var formDef in _fpConfig.FormDefs)
            {
                if (formDef.AltFormName == altFormName)
                {
                    targetFormDef = formDef;
                    break;
                }
            }
            if (targetFormDef != null)
            {
                FormState state;
                // createAccepted selects Accepted; otherwise the clone starts as Completed.
                if (createAccepted)
                {
                    state = FormState.Accepted;
                }
                else
                {
                    state = FormState.Completed;
                }
                // "Exporter" is passed as the creating app and the target user fills three user
                // positions.
                IFpForm frm = new FpForm(formId, null, _dtp, _cc, targetFormDef, _fpConfig, state, "Exporter", targetUser, targetUser, targetUser, "", 0, 0, 0, null);
                frm.AutoPopulateOnServer(sourceFormAsLocalForm, 0);
                return (IFpExportForm)frm;

            }
            return null;
        }
        /// <summary>
        /// The form must be an FpForm; it is wrapped in a new container whose ContentId is the
        /// truncated FormId, for example 1234.0 becomes 1234, then serialized with compression and
        /// sent with this instance's id.
        /// </summary>
        public bool QueueForm(IFpExportForm queueForm, string userName)
        {
            FpForm form = (FpForm)queueForm;
            FpContainer container = new FpContainer(_cc, _dtp, null);

            container.SetContent<IFpForm>(form);
            container.ContentId = Math.Truncate(form.FormId);
            string strXml = container.SerializeToString(_cc, true);
            bool WS_result = _bigClientRepository.QueueTask(systemKey, strXml, container.ContentId, userName, userName, _guid.ToString()).Result;
            return WS_result;
        }
        public string SerializeObject(object objectToSerialize, bool compress, bool encrypt)
        {
            if (encrypt == false)
            {
                return objectToSerialize.SerializeToString(_cc, compress);
            }
            else
                return objectToSerialize.SerializeToString(_cc, _cc.MakeObfuscationKey(), compress);
        }

        /// <summary>
        /// Null or empty input and any failure during deserialization both return null, so callers
        /// cannot tell bad input from a failed decrypt.
        /// </summary>
        public object DeserializeToObject(string serialized, bool decompress, bool decrypt)
        {
            if (!string.IsNullOrEmpty(serialized))
            {
                try
                {
                    if (decrypt == false)
                    {
                        return serialized.Deserialize<object>(_cc, decompress);
                    }
                    else
                        return serialized.Deserialize<object>(_cc, _cc.MakeObfuscationKey(), decompress);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// The cast applies before the multiplication, so fractional seconds are dropped: 0.8 waits
        /// 0 ms and 20 waits 20,000 ms.
        /// </summary>
        private async Task SleepSecsAsync(double durationSecs)
        {
            await Task.Delay((int)durationSecs * 1000);
        }

        private string CheckDbConnection()
        {
            return _bigClientRepository.CheckDbConnection(); ;
        }

        /// <summary>
        /// Fetches both configs in one call and replaces both together; returns true only when both
        /// deserialized to non-null values. Exceptions from the fetch or deserialization propagate
        /// to the caller.
        /// </summary>
        private async Task<bool> EnsureConfigLoadedAsync(bool blnReload)
        {
            if (blnReload || _fpConfigS == null || _fpConfig == null)
            {
                var result = await _bigClientRepository.GetActiveConfigAsync(systemKey);
                string compressedConfig = result.ConfigClientCompressed;
                string compressedServerConfig = result.ConfigServerCompressed;
                FpCryptoCompClient256 cc = new FpCryptoCompClient256();
                _fpConfig = compressedConfig.Deserialize<FpConfig>(cc, true);
                _fpConfigS = compressedServerConfig.Deserialize<FpServerConfig>(cc, true);
            }
            return (_fpConfigS != null && _fpConfig != null);
        }

        /// <summary>
        /// Sends the outcomes with this instance's id and returns the repository's boolean
        /// unchanged.
        /// </summary>
        private async Task<bool> ReportOutcomesToBig(List<IFpExportItem> outcomes)
        {

            return await _bigClientRepository.ReportOutcomesAsync(systemKey, outcomes, _guid.ToString());

        }

        /// <summary>
        /// Forwards a LogEventArgs event into WriteLog with an empty flag, the same as the
        /// interface member below.
        /// </summary>
        private void WriteLog_Event(object sender, LogEventArgs e)
        {
            WriteLog(e.LogText, e.EntryType, e.Location, e.FormId, "");
        }
        /// <summary>
        /// Explicit interface member through which connectors log via this instance; the flag is
        /// always empty.
        /// </summary>
        void IFpExportResources.WriteLog(LogEventArgs e)
        {
            WriteLog(e.LogText, e.EntryType, e.Location, e.FormId, "");
        }
        /// <summary>
        /// Builds one log item per call and raises RaiseLogEntryEvent; any exception, including one
        /// thrown by a subscriber, is swallowed so logging cannot break the export loop.
        /// </summary>
        public void WriteLog(string strMessage, EntryType entryType, string strLocation, decimal formId, string flag)
        {
            try
            {
                FpLogItem logItem = new FpLogItem();
                int major = Assembly.GetExecutingAssembly().GetName().Version.Major;
                int minor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
                int build = Assembly.GetExecutingAssembly().GetName().Version.Build;
                int revision = Assembly.GetExecutingAssembly().GetName().Version.Revision;
                // Version parts of the executing assembly joined as major.minor.build.revision.
                logItem.AppBuild = major.ToString() + "." + minor.ToString() + "." + build.ToString() + "." + revision.ToString();
                logItem.AppName = "Exporter";
                logItem.CodePos = strLocation;
                logItem.ContainerId = 0;
                logItem.DeviceId = System.Environment.MachineName;
                logItem.EntryType = entryType;
                logItem.FlagName = "";
                logItem.FlagValue = "";
                logItem.SysKey = systemKey;
                logItem.UserId = "Exporter";
                // Text is the first four guid characters, the system key and the message,
                // separated by spaces.
                logItem.LogText = _guid.ToString().Substring(0, 4) + " " + systemKey + " " + strMessage;
                // formId overwrites the 0 assigned above and is stored as the container id.
                logItem.ContainerId = formId;
                logItem.FlagName = flag;
                LogEventArgs2 eArgs = new LogEventArgs2();
                eArgs.LogItem = logItem;
                OnRaiseLogEntryEvent(eArgs);
            }
            catch (Exception)
            {
                DoNothing();
            }
        }
        /// <summary>
        /// Matches setting names case-insensitively under the current culture and returns the first
        /// match's value, or an empty string when there is no match or the server config is not
        /// loaded.
        /// </summary>
        protected string GetAppSetting(string settingName)
        {
            if (_fpConfigS != null && _fpConfigS.AppSettings.Any())
            {
                foreach (IFpSetting setting in _fpConfigS.AppSettings)
                {
                    if (string.Equals(setting.SettingName, settingName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return setting.SettingValue;
                    }
                }
            }
            return "";
        }
        private void DoNothing()
        {

        }
    }
}
