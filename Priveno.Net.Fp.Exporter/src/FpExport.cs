/*
 * Runs a long-lived export worker for one system key, plus helper services that export connectors
 * call back into. DoExportAsync loads the client and server config, synchronises templates, finds
 * connector assemblies, and then loops. On each pass it pulls queued items, hands each one to the
 * connector whose assignment title matches, reports the outcomes in one call, and weeds. The
 * config fields, the connector assembly list and the instance guid are shared state. They are
 * filled by DoExportAsync and read by the export path and the resource methods. Config must
 * therefore be loaded before GetAppSetting, GetAppSettings or ExportConfig can return anything
 * useful. StopExporting sets a flag that the loops check between passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Priveno.Net.Fp.Std.Model;
using System.Reflection;

namespace Priveno.Net.Fp.Exporter
{
	/// <summary>
	/// Deriving from MarshalByRefObject means that when this instance is handed to code in another
	/// AppDomain, that code gets a proxy to it rather than a copy. The instance is handed to each
	/// connector as its IFpExportResources in LoadConnectorAndPerformExport.
	/// </summary>
	[Serializable]
   public class FpExport : MarshalByRefObject, IFpExportResources
   {
      public delegate void LogEntryEventHandler(object sender, LogEventArgs2 e);

      /// <summary>
      /// Every log line built by WriteLog leaves this class only through this event, so with no
      /// subscriber the log output is dropped.
      /// </summary>
      public event LogEntryEventHandler RaiseLogEntryEvent;
      protected virtual void OnRaiseLogEntryEvent(LogEventArgs2 e)
      {
         // The delegate is copied to a local first, so an unsubscribe between the null check and
         // the call cannot turn the invoke into a null dereference.
         LogEntryEventHandler handler = RaiseLogEntryEvent;
         handler?.Invoke(this, e);
      }

      private string _systemKey = "";
      public string systemKey { get { return _systemKey; }  set { _systemKey = value; } }

      private string _userName = "";

      private IFpTemplateSynchroniser _templateSynchroniser;

      private IFpBigClientRepository _bigClientRepository;

      private IFpServerConfig _fpConfigS;
      private IFpConfig _fpConfig;

      /// <summary>
      /// Created once per instance, this id is sent with queue fetches, outcome reports, weeding
      /// and queued tasks. Its first four characters prefix every log line.
      /// </summary>
      private Guid _guid;

      private IFpDateTimeProvider _dtp;

      private IFpCryptoCompClientProvider _cc;

      /// <summary>
      /// Set only by StopExporting. The inner loop reads it at the top of each pass, so a stop
      /// takes effect after the current pass and its sleep have finished.
      /// </summary>
      private bool _stopExporting = false;

      /// <summary>
      /// Filled during DoExportAsync setup. LoadConnectorAndPerformExport scans this list, so
      /// exporting depends on setup having run first.
      /// </summary>
      private List<FpAssemblyDetails> _exportConnectorAssemblies;

      /// <summary>
      /// Used as the target length of one inner-loop pass and as the pause after an outer-loop
      /// failure or exit.
      /// </summary>
      private const double short_loop_delay_secs = 20;
      /// <summary>
      /// Used as the pause after a pass in which config or template loading failed.
      /// </summary>
      private const double long_loop_delay_secs = 60;
      private const double config_reload_interval_secs = 600;

      private const bool enable_weeding = true;

      /// <summary>
      /// Only the repository, id, time provider and crypto client are built here. Config and
      /// templates are fetched later, by DoExportAsync.
      /// </summary>
      public FpExport(string bigUrlBase, string systemKey, string googleEmail, string googlePrivateKey, string microsoftClientSecret, string deviceId, string osVersion, FpBigClientProxyServer proxyServer)
      {
         _bigClientRepository = new FpBigClientRepository(bigUrlBase, googleEmail, googlePrivateKey,microsoftClientSecret, deviceId, osVersion, proxyServer);
         _systemKey = systemKey;
         _guid = Guid.NewGuid();
         _dtp = new FpDateTimeProvider();
         _cc = new FpCryptoCompClient256();
      }

      /// <summary>
      /// Runs until StopExporting is called. Each outer pass redoes the full setup, and any
      /// exception from setup or from the inner loop is caught below. The method then pauses 20 s
      /// and starts setup again, including a fresh template synchroniser and a new assembly scan.
      /// </summary>
      public async Task DoExportAsync()
      {
         while (true)
         {
            try
            {
               WriteLog("Starting Instance " + InstanceId + ".", EntryType.Event, "FpExport.DoExportAsync", 0, "");
               WriteLog("Loading config.. ", EntryType.Event, "FpExport.DoExportAsync", 0, "");
               // Passing true forces a fresh fetch even when config is already held from an
               // earlier outer pass.
               Boolean isConfigLoaded = await EnsureConfigLoadedAsync(true);
               if (isConfigLoaded)
               {
                  WriteLog("Config loaded.", EntryType.Event, "FpExport.DoExportAsync", 0, "");
                  WriteLog("System name: " + _fpConfig.SystemName, EntryType.Event, "FpExport.DoExportAsync", 0, "");
                  // The token id is used here only for the log line that follows.
                  String tokenId = await _bigClientRepository.GetTokenId(_systemKey);
                  WriteLog("Jwt Token Id: " + tokenId , EntryType.Event, "FpExport.DoExportAsync", 0, "");
                  // This local is true, so the weeding step in the inner loop runs on every
                  // successful pass.
                  Boolean blnEnableWeeding = true;
                  if (blnEnableWeeding)
                  {
                     WriteLog("Weeding is enabled.", EntryType.Event, "FpExport.DoExportAsync", 0, "");
                  }
                  String strLocation = Assembly.GetExecutingAssembly().Location;
                  String strFolderPath = Path.GetDirectoryName(strLocation);
                  WriteLog("Executing folder is " + strFolderPath, EntryType.Event, "FpExport.DoExportAsync", 0, "");

                  // GetAppSetting reads the server config, so this must come after config loading.
                  // With no server config, or no matching setting, the folder is an empty string.
                  String templatesFolder = GetAppSetting("TemplateFolder");
                  WriteLog("Templates folder is " + templatesFolder, EntryType.Event, "FpExport.DoExportAsync", 0, "");

                  _templateSynchroniser = new FpTemplateSynchroniser(_bigClientRepository, templatesFolder, this);
                  WriteLog("Loaded templates synchroniser.", EntryType.Event, "FpExport.DoExportAsync", 0, "");

                  // Tries up to three times with 5 s pauses. If every attempt fails, the outer
                  // loop logs the failure and retries after its own pause.
                  Boolean isTemplatesLoaded = await EnsureTemplatesLoadedAsync();
                  if (isTemplatesLoaded)
                  {
                     WriteLog("Loading connector assemblies..", EntryType.Event, "FpExport.DoExportAsync", 0, "");
                     // Only DLLs in the executing folder that FindAssemblies matches for the
                     // connector interface name are kept. An empty result skips the inner loop
                     // entirely.
                     _exportConnectorAssemblies = FpAssemblyServices.FindAssemblies(strFolderPath, "Priveno.Net.Fp.IFpExportConnector", "*.dll");

                     if (_exportConnectorAssemblies != null && _exportConnectorAssemblies.Count > 0)
                     {
                        for (var j = 0; j <= _exportConnectorAssemblies.Count - 1; j++)
                        {
                           WriteLog("Found assembly " + _exportConnectorAssemblies[j].AssemblyName, EntryType.Event, "FpExport.StartExporting", 0, "");
                        }

                        // The config reload interval will determine how many short-loop cycles will elapse between config-reload attempts.
                        int reloadLoopCount = 30;

                        WriteLog("Waiting for items to export.", EntryType.Event, "FpExporter.DoExportAsync", 0, "");
                        // the inner loop waits long enough to allow the export queue to drain before attempting to reload config or do any new exporting.
                        int i = 0;
                        while (true)
                        {
                           // The counter is advanced before any check, so with reloadLoopCount 30
                           // the full reload happens on pass 30, then 60, and so on. It is reset
                           // to 0 on each reload pass.
                           i += 1;
                           if (_stopExporting)
                           {
                              break;
                           }

                           // The stopwatch times config checks, export and weeding, so the sleep
                           // below pads the pass to about 20 s.
                           System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
                           s.Start();

                           // if a reload cycle has come up, ensure that config  and templates are still in sync.
                           Boolean okToProceed;
                           // A reload pass forces a fresh config fetch and re-syncs templates.
                           // Other passes call EnsureConfigLoadedAsync(false), which fetches only
                           // when either config field is null.
                           if (i % reloadLoopCount == 0)
                           {
                              i = 0;
                              okToProceed = await EnsureConfigLoadedAsync(true);
                              if (okToProceed)
                              {
                                 WriteLog("Reloaded config.", EntryType.Event, this.GetType().Name + "FpExporter.DoExportAsync", 0, "");
                              }
                              else
                              {
                                 WriteLog("Failed to reload config.", EntryType.Error, "FpExporter.DoExportAsync", 0, "");
                              }

                              // Templates are re-synced only when the config reload succeeded. A
                              // template failure also sets okToProceed false and ends up in the
                              // "Unable to load config" branch below.
                              if (okToProceed)
                              {
                                 okToProceed = await EnsureTemplatesLoadedAsync();
                              }
                           }
                           else
                           {
                              okToProceed = await EnsureConfigLoadedAsync(false);
                           }

                           if (okToProceed)
                           {
                              // The time is recorded in UTC at the start of every pass that is
                              // cleared to export, before the export work runs.
                              LastActivityDateTime = DateTime.UtcNow;

                              // check the export queue and export anything that is found.
                              await ExportBatchAsync();

                              // process the weeding function to remove old forms that are no longer required.
                              if (blnEnableWeeding)
                              {
                                 // WeedBatchAsync catches its own exceptions and returns a
                                 // message. Like ExportBatchAsync, it cannot break the loop by
                                 // throwing.
                                 await WeedBatchAsync();
                              }

                              // ElapsedMilliseconds is a long, so the division drops the fraction
                              // before the value becomes a double. For example, 12,500 ms becomes
                              // 12, so the sleep is 8 s. A pass of 20 s or more gets no sleep.
                              double secsTaken = s.ElapsedMilliseconds / 1000;
                              if (secsTaken < short_loop_delay_secs)
                              {
                                 // tie this export process to an arbitrary cycle time so the load on big is more even and we don't hammer it too hard.
                                 await SleepSecsAsync(short_loop_delay_secs - secsTaken);
                              }
                              // Writes a heartbeat dot on passes 5, 10, 15, 20 and 25. On each
                              // reload pass the counter has just been reset to 0, so a dot is
                              // written there too.
                              if (i % 5 == 0)
                              {
                                 WriteLog(".", EntryType.Event, ".", 0, "");
                              }
                           }
                           else
                           {
                              // After a failed config or template load, the loop waits 60 s and
                              // tries again. It does not leave the inner loop.
                              WriteLog("Unable to load config.", EntryType.Error, "FpExporter.DoExportAsync", 0, "");
                              await SleepSecsAsync(long_loop_delay_secs);
                           }
                        }
                     }
                     else
                     {
                        WriteLog("No connectors were found.", EntryType.Error, "FpExport.DoExportAsync", 0, "");
                     }
                  }
                  else
                  {
                     WriteLog("Unable to sync templates.", EntryType.Error, "FpExport.DoExportAsync", 0, "");
                  }
               }
               else
               {
                  WriteLog("Unable to load config.", EntryType.Error, "FpExport.DoExportAsync", 0, "");
               }
            }
            catch (Exception ex)
            {
               // The system key is appended to the location text so that logs from several
               // instances can be told apart.
               WriteLog(ex.Message, EntryType.Exception, "FpExporter.DoExportAsync" + _systemKey, 0, "");
            }
            // cleanly break out of export loop
            if (_stopExporting)
            {
               break;
            }

            // pause for a bit. this will allow the connection to drop so it doesn't time out at large
            await SleepSecsAsync(short_loop_delay_secs);

            // return to the top of the loop and see if reload is required.
         }
      }

      /// <summary>
      /// Only raises the flag, and does not wait. DoExportAsync finishes its current pass before it
      /// notices.
      /// </summary>
      public void StopExporting()
      {
         try
         {
            WriteLog("Stopping Instance: " + InstanceId + "...", EntryType.Event, "FpExport.StopExporting", 0, "");
            _stopExporting = true;
         }
         catch (Exception)
         {
            DoNothing();
         }
      }

      /// <summary>
      /// Returns false when the DB check fails, when the queue cannot be read, or when an exception
      /// escapes the per-item handling. Returns true for an empty queue. Otherwise it returns the
      /// result of reporting the batch outcomes.
      /// </summary>
      private async Task<bool> ExportBatchAsync()
      {
         try
         {
            List<IFpExportItem> outcomes = new List<IFpExportItem>();

            // The repository's check must return exactly "OK". Any other text is treated as a
            // failed connection.
            String dbConnCheck = CheckDbConnection();
            if (dbConnCheck == "OK")
            {
               // The instance guid is sent along with the system key when the queue is requested.
               List<DtoQueueItem> queueItems = await _bigClientRepository.GetItemsToExportAsync(_systemKey, _guid.ToString());

               if (queueItems != null)
               {
                  if (queueItems.Any())
                  {
                     foreach (var queueItem in queueItems)
                     {
                        // The queue's status number is cast straight to ExportOutcomeStatus. The
                        // operation name fills the same constructor slot that later copies fill
                        // from DestName. DestName is the value matched against assignment titles.
                        FpExportItem exportItem = new FpExportItem(queueItem.ItemId, queueItem.ContainerId, queueItem.ParentFormId, queueItem.FormId, queueItem.OperationName, (ExportOutcomeStatus)queueItem.Status, queueItem.AttemptCount, queueItem.ProcessId, queueItem.LogText,  queueItem.ExportStateData);
                        // The container is fetched by the queue item's ContainerId, not its
                        // FormId. A sub-form is located inside the container's form later on.
                        IFpContainer ctr = await _bigClientRepository.GetContainerAsync(_systemKey, queueItem.ContainerId);
                        if (ctr != null)
                        {
                           IFpForm fullForm = ctr.GetContent<IFpForm>();
                           // Fresh time and crypto providers are given to the deserialised form
                           // before it is used for export.
                           fullForm.PostDeserialize(new FpDateTimeProvider(), new FpCryptoCompClient256());

                           // A form that is not an IFpExportForm throws here. The outer catch then
                           // returns false, and nothing in the batch is reported.
                           IFpExportForm frmExp = (IFpExportForm)fullForm;

                           // Math.Truncate drops any fractional part of the decimal id for the log
                           // text, so 1234.0 prints as 1234.
                           WriteLog("Exporting " + Math.Truncate(exportItem.ContainerId).ToString() + " to " + exportItem.DestName, EntryType.Event, this.GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");

                           IFpExportItem outcome;
                           try
                           {
                              outcome = await ExportFormToADestination(exportItem, frmExp);
                           }
                           catch (Exception exItem)
                           {
                              outcome = new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Errored, exportItem.AttemptCount, exportItem.ProcessId, exItem.Message, exportItem.ExportStateData);
                           }

                           // Only Success is logged as success. Fail, Errored and any other status
                           // log the outcome's own text.
                           if (outcome.OutcomeStatus == ExportOutcomeStatus.Success)
                           {
                              WriteLog("Export Successful", EntryType.Event, this.GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                           }
                           else
                           {
                              WriteLog(outcome.LogText, EntryType.Event, this.GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                           }
                           // Outcomes are collected for the whole batch and reported in one call
                           // after the loop. An exception from an item's export is recorded as an
                           // Errored outcome for that item. Any other exception skips that report for
                           // every item in the batch.
                           outcomes.Add(outcome);
                        }
                        else
                        {
                           // A missing container is reported as Fail, while a config or
                           // connector mismatch further down is reported as Errored.
                           outcomes.Add(new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Could not extract form from Container", exportItem.ExportStateData));
                           WriteLog("Could not extract form from container", EntryType.Error, this.GetType()?.ToString() + ".ExportBatch", exportItem.ContainerId, "");
                        }

                     }

                     // Reached only for a non-empty queue. All collected outcomes, including Fail
                     // and Errored ones, are sent in one call.
                     return await ReportOutcomesToBig(outcomes);

                  }
                  else
                  {
                     return true;
                  }
               }
               else
               {
                  // A null queue, unlike an empty list, is treated as a failure to read the queue.
                  WriteLog("Could not get export queue data", EntryType.Error, this.GetType()?.ToString() + ".ExportBatch" + _systemKey, 0, "");
                  return false;
               }

            }
            else
            {
               WriteLog("DB connection failed.", EntryType.Error, "FpExport.ExportBatch", 0, "");
               return false;
            }
         }
         catch (Exception ex)
         {
            WriteLog(ex.Message, EntryType.Exception, "FpExport.ExportBatch: syskey " + _systemKey, 0, "");
            return false;
         }

      }

      /// <summary>
      /// Calls EnsureConfigLoadedAsync(false), which fetches config only if a field is null. It
      /// then scans the server config's export assignments in order, and the first one whose Title
      /// equals the item's DestName is used. With no match, an empty list, a null list or missing
      /// config, it logs and returns an Errored copy of the item.
      /// </summary>
      private async Task<IFpExportItem> ExportFormToADestination(IFpExportItem exportItem, IFpExportForm frmExp)
      {
         var strMessage = "";
         if (await EnsureConfigLoadedAsync(false))
         {
            if (_fpConfigS.ConnectorAssignmentExports != null)
            {
               if (_fpConfigS.ConnectorAssignmentExports.Count > 0)
               {
                  for (var i = 0; i <= _fpConfigS.ConnectorAssignmentExports.Count - 1; i++)
                  {
                     IFpExportConnectorAssignment objAssignment = _fpConfigS.ConnectorAssignmentExports[i];
                     if (exportItem.DestName == objAssignment.Title)
                     {
                        // A FormId of 0, or one equal to the container form's id, targets the
                        // whole container form. Any other id is searched for among its sub-forms.
                        IFpExportForm frmToExport = GetTargetExportForm(frmExp, exportItem);
                        if (frmToExport == null)
                        {
                           strMessage = "Export process could not find the form to export within the container's form.";
                           WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
                           return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, strMessage, exportItem.ExportStateData);
                        }
                        // mainForm stays null when the container's own form is exported. When a
                        // sub-form is exported, the container's form is passed alongside it as its
                        // parent.
                        IFpExportForm mainForm = null;
                        if (frmToExport != frmExp)
                        {
                           mainForm = frmExp;
                        }

                        // The connector's outcome is returned unchanged, and no other assignment
                        // is tried after the first title match.
                        return LoadConnectorAndPerformExport(exportItem, objAssignment, frmToExport, mainForm);
                     }
                  }

                  strMessage = "Export process was unable to match the export assignment in the queue to the export assignments in config.";
                  WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
               }
               else
               {
                  strMessage =
                      "Export process was unable to load any configured export assignments " +
                      "even though an assignment was defined in the export queue.";

                  WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
               }
            }
            else
            {
               strMessage = "Export process was unable to retrieve export connector assignments.";
               WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestination", frmExp.FormId, "");
            }
         }
         else
         {
            strMessage = "Export process could not load configuration data.";
            WriteLog(strMessage, EntryType.Error, "FpExport.ExportFormToADestionation", frmExp.FormId, "");
         }

         // Every path that falls through to here returns Errored, keeping the attempt count and
         // state data from the queue item.
         return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Errored, exportItem.AttemptCount, exportItem.ProcessId, strMessage, exportItem.ExportStateData);
      }

      /// <summary>
      /// For example, a queue FormId of 0 exports the top form. A FormId of 57 that differs from
      /// the top form's id triggers a search of its sub-forms for id 57.
      /// </summary>
      private IFpExportForm GetTargetExportForm(IFpExportForm frmExp, IFpExportItem exportItem)
      {
         if (frmExp.FormId == exportItem.FormId || exportItem.FormId == 0)
            return frmExp;
         else
            return FindSubForm(frmExp, exportItem.FormId);
      }

      /// <summary>
      /// This is a depth-first search through the exportable fields' sub-forms at every nesting
      /// level, and the first match wins. It returns null when no form has the id.
      /// ExportFormToADestination then records the item as Fail.
      /// </summary>
      private IFpExportForm FindSubForm(IFpExportForm mainForm, decimal subFormId)
      {
         if (mainForm.ExportableFields != null && mainForm.ExportableFields.Count > 0)
         {
            foreach (var fld in mainForm.ExportableFields)
            {
               if (fld.ExportableSubForms != null && fld.ExportableSubForms.Count > 0)
               {
                  foreach (var frmSub in fld.ExportableSubForms)
                  {
                     // Each sub-form is checked before its own children are searched, so a direct
                     // child with the id wins over any deeper descendant.
                     if (frmSub.FormId == subFormId)
                        return frmSub;

                     var frmTry = FindSubForm(frmSub, subFormId);
                     if (frmTry != null)
                        return frmTry;
                  }
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Finds the assembly for the assignment, creates the connector, initialises it with
      /// settings, mappings and this instance as resources, and runs the export.
      /// </summary>
      private IFpExportItem LoadConnectorAndPerformExport(IFpExportItem exportItem, IFpExportConnectorAssignment objAssignment, IFpExportForm frm, IFpExportForm frmParent)
      {
         IFpExportConnector connector = null;

         String loadType = "";
         for (var j = 0; j <= _exportConnectorAssemblies.Count - 1; j++)
         {
            // A match on assembly name loads the assembly's single connector through
            // CreateInstanceWithinAppDomain. A match on file name asks the assembly for the
            // connector class by name. Within one assembly the name check is made first. Across
            // assemblies, the first assembly that matches either way wins.
            if (_exportConnectorAssemblies[j].AssemblyName == objAssignment.ConnectorName)
            {
               loadType = "single-connector";
               connector = (IFpExportConnector)_exportConnectorAssemblies[j].CreateInstanceWithinAppDomain();
               break;
            }

            if (_exportConnectorAssemblies[j].FileName == objAssignment.ExportConnectorRegistration.DllName)
            {
               loadType = "multi-connector";
               connector = (IFpExportConnector)_exportConnectorAssemblies[j].CreateInstance(objAssignment.ConnectorName);
               break;
            }
         }

         if (connector != null)
         {
            // App settings come from the server config, or from the client config when the server
            // list is empty. Per-assignment settings and mappings come from the assignment itself.
            connector.Initialize(GetAppSettings(), objAssignment.Settings, objAssignment.Mappings, this);

            IFpExportItem outcome = connector.InitiateExport(exportItem, objAssignment, frm, frmParent);
            return outcome;
         }
         else
         {
            // loadType is empty only when no assembly matched at all. In that case nothing is
            // logged here, and only the returned Errored outcome carries the "not found" text.
            if (!string.IsNullOrEmpty(loadType))
               WriteLog("Null object obtained attempting to create instance of (" + loadType + ") " + objAssignment.ConnectorName + ". Problem with assembly code or config-mismatch?", EntryType.Error, "FpExport.LoadConnectorAndPerformExport", frm.FormId, "");
            return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Errored, exportItem.AttemptCount, exportItem.ProcessId, "Export connector " + objAssignment.ConnectorName + " not found.", exportItem.ExportStateData);
         }
      }

      /// <summary>
      /// A null or empty server list falls back to the client config's list. The fallback list is
      /// returned as is, even if it is null.
      /// </summary>
      private List<IFpSetting> GetAppSettings()
      {
         if (_fpConfigS.AppSettings == null || _fpConfigS.AppSettings.Count == 0)
         {
            return _fpConfig.AppSettings;
         }
         else
            return _fpConfigS.AppSettings;
      }

      /// <summary>
      /// Returns the DB check text when that check does not return "OK", otherwise the repository's
      /// weed result. When an exception occurs, it returns the exception message, so the result is
      /// always a string.
      /// </summary>
      private async Task<String> WeedBatchAsync()
      {
         try
         {
            String result = CheckDbConnection();
            if (result == "OK")
               result = await _bigClientRepository.Weed(_systemKey, _guid.ToString());

            return result;
         }
         catch (Exception ex)
         {
            WriteLog(ex.Message, EntryType.Exception, "FpExport.WeedBatchAsync: syskey " + _systemKey, 0, "");
            return ex.Message;
         }
      }

      #region *** EXPORT RESOURCES ***

      /// <summary>
      /// Gives connectors the result of _fpConfig.Copy() rather than the field itself. The getter
      /// throws when no client config has been loaded.
      /// </summary>
      public IFpExportConfig ExportConfig
      {
         get
         {
            return (IFpExportConfig)_fpConfig.Copy();
         }
      }

      /// <summary>
      /// This and the other synchronous resource members block on the repository task with .Result
      /// until the server call completes.
      /// </summary>
      public byte[] GetMediaBytes(string filename, string size)
      {
         return _bigClientRepository.GetMediaBytes(_systemKey, filename, size).Result;
      }

      public byte[] DecryptBytes(byte[] encryptedBytes, string base64Key)
      {
         FpCryptoCompClient256 cryptoCompClient256 = new FpCryptoCompClient256();
         // Convert.FromBase64String throws FormatException for text that is not valid Base64, and
         // that exception reaches the caller.
         byte[] key = Convert.FromBase64String(base64Key);
         return cryptoCompClient256.DecryptBytes(encryptedBytes, key);
      }

      /// <summary>
      /// Returns null when no container is found. It also returns null when altFormName is given
      /// and the form definition's AltFormName differs. An empty altFormName accepts any form.
      /// </summary>
      public IFpExportForm GetForm(decimal formId, string altFormName)
      {
         IFpContainer container = _bigClientRepository.GetContainerAsync(_systemKey, formId).Result;

         if (container == null) return null;

         IFpExportForm frm = (IFpExportForm)container.GetContent<IFpForm>();

         if (string.IsNullOrEmpty(altFormName) || frm.ExportFormDef.AltFormName == altFormName)
            return (IFpExportForm)container.GetContent<IFpForm>();
         else
            return null;
      }

      /// <summary>
      /// The excluded id is passed to the server and also skipped locally. The altFormName filter
      /// applies only when it is non-empty. A null server result gives null, and an empty one gives
      /// an empty list.
      /// </summary>
      public List<IFpExportFormSummary> FormSummariesByClonedFromId(decimal clonedFromId, decimal excludeId, string altFormName)
      {
         List<DtoFormSummary> summaries = _bigClientRepository.GetFormSummariesByClonedFromId(_systemKey, clonedFromId, excludeId).Result;
         if (summaries == null) return null;

         List<IFpExportFormSummary> data = new List<IFpExportFormSummary>();
         foreach (var summary in summaries)
         {
            // An excluded form is dropped here even if the server returned it.
            if (summary.FormId == excludeId) continue;

            if (!string.IsNullOrEmpty(altFormName) && summary.AltFormName != altFormName) continue;

            IFpExportFormSummary summ = new FpExportFormSummary()
            {
               AltFormName = summary.AltFormName,
               ClonedFromId = summary.ClonedFromId,
               CompleteLat = summary.CompleteLat,
               CompleteLon = summary.CompleteLon,
               CreateDateTime = summary.CreateDateTime,
               CreateLat = summary.CreateLat,
               CreateLon = summary.CreateLon,
               FormId = summary.FormId,
               FormName = summary.FormName,
               FormState = summary.FormState,
               FormTitle = summary.FormTitle,
               ShareId = summary.ShareId
            };

            data.Add(summ);
         }

         return data;
      }

      /// <summary>
      /// Works like FormSummariesByClonedFromId, but selects summaries by share id. The same
      /// exclusion, alt-name filter, and null or empty handling apply.
      /// </summary>
      public List<IFpExportFormSummary> FormSummariesByShareId(string shareId, decimal excludeId, string altFormName)
      {
         List<DtoFormSummary> summaries = _bigClientRepository.GetFormSummariesByShareId(_systemKey, shareId, excludeId).Result;
         if (summaries == null) return null;

         List<IFpExportFormSummary> data = new List<IFpExportFormSummary>();
         foreach (var summary in summaries)
         {
            if (summary.FormId == excludeId) continue;

            if (!string.IsNullOrEmpty(altFormName) && summary.AltFormName != altFormName) continue;

            IFpExportFormSummary summ = new FpExportFormSummary()
            {
               AltFormName = summary.AltFormName,
               ClonedFromId = summary.ClonedFromId,
               CompleteLat = summary.CompleteLat,
               CompleteLon = summary.CompleteLon,
               CreateDateTime = summary.CreateDateTime,
               CreateLat = summary.CreateLat,
               CreateLon = summary.CreateLon,
               FormId = summary.FormId,
               FormName = summary.FormName,
               FormState = summary.FormState,
               FormTitle = summary.FormTitle,
               ShareId = summary.ShareId
            };

            data.Add(summ);
         }

         return data;
      }

      /// <summary>
      /// Returns the container as the repository's raw string, without deserialising it.
      /// </summary>
      public string GetRawContainerString(decimal containerId)
      {
         return _bigClientRepository.GetContainerStringAsync(_systemKey, containerId).Result;
      }

      /// <summary>
      /// Builds a new form from the first client form definition whose AltFormName matches, filled
      /// from the source form. Returns null when no definition matches.
      /// </summary>
      public IFpExportForm CloneForm(IFpExportForm sourceForm, string altFormName, string targetUser, bool createAccepted)
      {
         // The cast requires the concrete FpForm type. Any other IFpExportForm implementation
         // throws InvalidCastException.
         FpForm fSource = (FpForm)sourceForm;

         // The new id is requested before the definition lookup, so an id is fetched even when the
         // method returns null.
         decimal newFormId = _bigClientRepository.GetDecimalId(_systemKey).Result;

         IFpFormDef def = null;
         foreach (var def1 in _fpConfig.FormDefs)
         {
            if (def1.AltFormName == altFormName)
            {
               def = def1;
               break;
            }
         }

         if (def != null)
         {
            // createAccepted true gives the new form the Accepted state, and false gives it
            // Uploaded.
            FormState state;
            if (createAccepted)
            {
               state = FormState.Accepted;
            }
            else
            {
               state = FormState.Uploaded;
            }

            FpForm fNew = new FpForm(newFormId, null, _dtp, _cc, def, _fpConfig, state, "Exporter", targetUser, targetUser, targetUser, "", 0, 0, 0, null);
            // The new form is populated from the source form by AutoPopulateOnServer, with 0 as
            // its second argument.
            fNew.AutoPopulateOnServer((IFpForm)fSource, 0);

            return fNew;
         }
         else
            return null;
      }


      /// <summary>
      /// Wraps the form in a container, serialises it, and queues it on the server under this
      /// instance's guid. Returns the repository's boolean result.
      /// </summary>
      public bool QueueForm(IFpExportForm queueForm, string userName)
      {
         FpForm frm = (FpForm)queueForm;

         FpContainer container = new FpContainer(_cc, _dtp, null);
         container.SetContent((IFpForm)frm);
         // Any fraction is dropped, so a form id of 1234.7 gives a content id of 1234.
         container.ContentId = Math.Truncate(frm.FormId);

         // The second argument is the compress flag, as it is in SerializeObject, so the queued
         // JSON is compressed.
         string json = container.SerializeToString(_cc, true);

         bool result = _bigClientRepository.QueueTask(_systemKey, json, container.ContentId, userName, userName, _guid.ToString()).Result;
         return result;
      }

      public string SerializeObject(object objectToSerialize, bool compress, bool encrypt)
      {
         if (!encrypt)
         {
            return objectToSerialize.SerializeToString(_cc, compress);
         }
         else
            return objectToSerialize.SerializeToString(_cc, _cc.MakeObfuscationKey(), compress);
      }

      /// <summary>
      /// Null or empty input gives null, and so does any exception during deserialisation. A caller
      /// therefore cannot tell a failure from an empty input. The decrypt path uses the same key
      /// source as SerializeObject.
      /// </summary>
      public object DeserializeToObject(string serialized, bool decompress, bool decrypt)
      {
         if (!string.IsNullOrEmpty(serialized))
         {
            try
            {
               if (!decrypt)
               {
                  return serialized.Deserialize<Object>(_cc, decompress);
               }
               else
                  return serialized.Deserialize<Object>(_cc, _cc.MakeObfuscationKey(), decompress);
            }
            catch (Exception)
            {
               return null;
            }
         }
         else
            return null;
      }

      /// <summary>
      /// Stays the same for the life of the instance, because _guid is set only in the constructor.
      /// </summary>
      public string InstanceId
      {
         get { return _guid.ToString(); }
      }

      public DateTime LastActivityDateTime { get; set;} 

      /// <summary>
      /// Passes the request straight to the repository under this instance's system key.
      /// </summary>
      public async Task<String> VerifyHmacAsync(string sha, int keyVersion, string hmacToCheck)
      {
         return await _bigClientRepository.VerifyHmacAsync(_systemKey, sha, keyVersion, hmacToCheck);
      }

      #endregion
      #region *** REGISTER CONNECTORS ***
      /// <summary>
      /// Registration runs in a fixed order. It marks all of this system key's connectors old,
      /// registers each found assembly through RegisterAppDomainConnectorsAsync, and stops at the
      /// first failure. Orphan connector records are deleted only if every assembly registered.
      /// </summary>
      public async Task RegisterConnectorsAsync()
      {
         String strLocation = Assembly.GetExecutingAssembly().Location;
         String strFolderPath = Path.GetDirectoryName(strLocation);
         WriteLog("Executing folder: " + strFolderPath, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");

         // Uses the same folder and interface-name search as DoExportAsync, so both see the same
         // set of connector DLLs.
         List<FpAssemblyDetails> exportConnectorAssemblies = FpAssemblyServices.FindAssemblies(strFolderPath, "Priveno.Net.Fp.IFpExportConnector", "*.dll");

         if (exportConnectorAssemblies != null && exportConnectorAssemblies.Count > 0)
         {
            for (var j = 0; j <= exportConnectorAssemblies.Count - 1; j++)
            {
               WriteLog("Found export connector assembly " + j.ToString() + ", " + exportConnectorAssemblies[j].AssemblyName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
            }

            // connectors are registered on a per-system basis. for each system key (instance)
            // mark all connectors production=off. this forces installations to re-register connectors to
            // introduce/refresh connectors. when a connector is registered, it is marked production=on
            // this should prevent configured connectors that are no longer in-use from continuing to exist
            // and available. any connectors stored against the configured systemkeys will not know what to do if they
            // exist in the config, but not in config connectors list
            //
            // any connectors that are left off will have to be dealt with ona  case by case basis at server level - for now.

            if (_systemKey.Length > 0)
            {
               Boolean error = false;
               String strMessage = "";

               // If marking does not return "OK", nothing is registered and no message is logged.
               Task<String> t = _bigClientRepository.MarkConnectorsOldAsync(_systemKey); 
               {
                  strMessage = await t;
                  if (strMessage == "OK")
                  {
                     for (var j = 0; j <= exportConnectorAssemblies.Count - 1; j++)
                     {
                        WriteLog("Registering assembly " + exportConnectorAssemblies[j].AssemblyName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");

                        // Each assembly is registered as a single connector, created through
                        // CreateInstanceWithinAppDomain.
                        String result = await RegisterAppDomainConnectorsAsync(exportConnectorAssemblies[j], _systemKey);

                        if (result == "OK")
                        {
                           WriteLog(exportConnectorAssemblies[j].AssemblyName + " assembly registered", EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
                        }
                        else
                        {
                           // The error flag both stops the loop and blocks the orphan deletion
                           // below. Connectors already registered in this run keep their
                           // registration.
                           error = true;
                           WriteLog(exportConnectorAssemblies[j].AssemblyName + " assembly failed to register: " + result, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
                           break;
                        }

                     }

                     if (!error)
                     {
                        await _bigClientRepository.DeleteOrphanConnectorRecordsAsync(_systemKey);
                     }
                  }
               }
            }
            else
            {
               // Logged when the system key is empty.
               WriteLog("No system keys found. Please check application settings.", EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
            }
         }
         else
         {
            WriteLog("No export connector assemblies found. Please make sure they are installed and try again.", EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
         }

      }
      
      /// <summary>
      /// Registers the one connector returned by CreateInstance. Returns "OK", a failure message,
      /// or the text of a caught exception.
      /// </summary>
      private async Task<String> RegisterConnectorAsync(FpAssemblyDetails assy, string systemKey)
      {
         try
         {
            IFpExportConnector objConnector = (IFpExportConnector)assy.CreateInstance();
            if (objConnector != null)
            {
               String result = await _bigClientRepository.RegisterConnectorAsync(systemKey, assy.FileName, objConnector);
               if (result == "OK")
               {
                  return result;
               }
               else
                  return "Failed to register connector. " + result;
            }
            else
               return "Could not instantiate connector " + assy.ClassName;
         }
         catch (Exception ex)
         {
            return ex.Message;
         }
      }

      /// <summary>
      /// Registers every connector the assembly creates, in order, and stops at the first one the
      /// server rejects. An instance that is not an IFpExportConnector makes Cast throw during
      /// ToArray. That exception is returned as an "Exception registering connectors" message.
      /// </summary>
      private async Task<String> RegisterConnectorsAsync(FpAssemblyDetails assy, string systemKey)
      {
         try
         {
            IFpExportConnector[] connectors = assy.CreateInstances().Cast<IFpExportConnector>().ToArray();
            if (connectors != null && connectors.Length > 0)
            {

               foreach (IFpExportConnector objConnector in connectors)
               {
                  String result = await _bigClientRepository.RegisterConnectorAsync(systemKey, assy.FileName, objConnector);
                  
                  // Connectors registered before the failing one keep their registration, and the
                  // rest are not attempted.
                  if (result != "OK")
                  {
                     return "Failed to register connector " + objConnector.ConnectorName + ": " + result;
                  }

                  WriteLog("Registered connector " + objConnector.ConnectorName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");
               }

               return "OK";
            }
            else
               return "Failed to instantiate connectors from assembly " + assy.AssemblyName;
         }
         catch (Exception ex)
         {
            return "Exception registering connectors: " + ex.Message;
         }
      }

      /// <summary>
      /// Creates a single connector through CreateInstanceWithinAppDomain and registers it under
      /// the assembly's file name. Returns "OK", a failure message, or the text of a caught
      /// exception.
      /// </summary>
      private async Task<String> RegisterAppDomainConnectorsAsync(FpAssemblyDetails assy, string systemKey)
      {
         try
         {
            IFpExportConnector connectors = (IFpExportConnector)assy.CreateInstanceWithinAppDomain();
            if (connectors != null)
            {
               String result = await _bigClientRepository.RegisterConnectorAsync(systemKey, assy.FileName, connectors);
               if (result != "OK")
               {
                  return "Failed to register connector " + connectors.ConnectorName + ": " + result;
               }

               WriteLog("Registered connector " + connectors.ConnectorName, EntryType.Event, "FpExport.RegisterConnectorsAsync", 0, "");

               return "OK";
            }
            else
               return "Failed to instantiate connectors from assembly " + assy.AssemblyName;
         }
         catch (Exception ex)
         {
            return "Exception registering connectors: " + ex.Message;
         }
      }
      #endregion

      #region *** HELPERS ***
      private async Task SleepSecsAsync(double durationSecs)
      {
         // The fraction is cut before multiplying, so 7.9 s sleeps 7 s and 0.5 s sleeps 0 ms.
         await Task.Delay(((int)durationSecs) * 1000);
      }

      private String CheckDbConnection()
      {
         return _bigClientRepository.CheckDbConnection();
      }

      /// <summary>
      /// With blnReload false, a fetch happens only when either config field is null. Both configs
      /// are compressed text, deserialised with decompress set to true. Exceptions from the fetch
      /// or deserialisation propagate to the caller.
      /// </summary>
      private async Task<Boolean> EnsureConfigLoadedAsync(Boolean blnReload)
      {
         if (blnReload ||
             _fpConfigS == null ||
             _fpConfig == null)
         {
            DtoConfigData result = await _bigClientRepository.GetActiveConfigAsync(_systemKey);
            String compressedConfig = result.ConfigClientCompressed;
            String compressedServerConfig = result.ConfigServerCompressed;

            FpCryptoCompClient256 cc = new FpCryptoCompClient256();
            _fpConfig = compressedConfig.Deserialize<FpConfig>(cc, true);
            _fpConfigS = compressedServerConfig.Deserialize<FpServerConfig>(cc, true);
         }

         // True only when both the client and the server config are present.
         return _fpConfigS != null && _fpConfig != null;
      }

      /// <summary>
      /// Makes three attempts at most, pausing 5 s after each failure, including the last. A full
      /// failure therefore costs three sync attempts and 15 s of waiting.
      /// </summary>
      private async Task<Boolean> EnsureTemplatesLoadedAsync()
      {
         Boolean isSuccessful = false;
         for (var i = 0; i < 3; i++)
         {
            isSuccessful = await _templateSynchroniser.SynchroniseTemplates(_systemKey);
            if (isSuccessful)
            {
               break;
            }

            await SleepSecsAsync(5);
         }

         return isSuccessful;
      }

      /// <summary>
      /// Sends the whole batch with this instance's guid, and returns the repository's success
      /// flag.
      /// </summary>
      private async Task<Boolean> ReportOutcomesToBig(List<IFpExportItem> outcomes)
      {
         return await _bigClientRepository.ReportOutcomesAsync(_systemKey, outcomes, _guid.ToString());
      }
      #endregion
      #region *** LOGGING ***
      /// <summary>
      /// Matches the signature of a handler for LogEventArgs, so log events from other objects can
      /// be forwarded into WriteLog with an empty flag.
      /// </summary>
      private void WriteLog_Event(object sender, LogEventArgs e)
      {
         WriteLog(e.LogText, e.EntryType, e.Location, e.FormId, "");
      }

      /// <summary>
      /// Connectors log through their resources object, and this forwards those entries into the
      /// same log event with an empty flag.
      /// </summary>
      void IFpExportResources.WriteLog(LogEventArgs e)
      {
         WriteLog(e.LogText, e.EntryType, e.Location, e.FormId, "");
      }

      /// <summary>
      /// Builds a log item and raises RaiseLogEntryEvent with it. Any exception, including one
      /// thrown by a subscriber, is swallowed, so logging never interrupts the export loop.
      /// </summary>
      public void WriteLog(String strMessage, EntryType entryType, String strLocation, decimal formId, String flag)
      {
         try
         {
            FpLogItem objData = new FpLogItem();

            int iAppMajor = Assembly.GetExecutingAssembly().GetName().Version.Major;
            int iAppMinor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
            int iAppBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
            int iAppRev = Assembly.GetExecutingAssembly().GetName().Version.Revision;
            // The build string joins the four assembly version parts, for example 2.1.0.0.
            objData.AppBuild = iAppMajor.ToString() + "." + iAppMinor.ToString() + "." + iAppBuild.ToString() + "." + iAppRev.ToString();
            objData.AppName = "Exporter";
            objData.CodePos = strLocation;
            objData.ContainerId = 0;
            objData.DeviceId = Environment.MachineName;
            objData.EntryType = entryType;
            objData.FlagName = "";
            objData.FlagValue = "";
            objData.SysKey = _systemKey;
            objData.UserId = _userName;
            // The log text starts with the first four characters of the instance guid and the
            // system key, followed by the message.
            objData.LogText = _guid.ToString().Substring(0, 4) + " " + _systemKey + " " + strMessage;

            // These overwrite the defaults set above. The form id is stored in the ContainerId
            // slot, and the caller's flag in FlagName.
            objData.ContainerId = formId;
            objData.FlagName = flag;


            LogEventArgs2 args = new LogEventArgs2();
            args.LogItem = objData;
            OnRaiseLogEntryEvent(args);
         }
         catch (Exception)
         {
            DoNothing();
         }
      }

      /// <summary>
      /// Matches setting names without regard to case, using the current culture. Returns an empty
      /// string when the server config is missing or no setting matches.
      /// </summary>
      protected string GetAppSetting(string settingName)
      {
         if (_fpConfigS != null && _fpConfigS.AppSettings.Any())
         {
            foreach (var appSetting in _fpConfigS.AppSettings)
            {
               if (String.Equals(appSetting.SettingName, settingName, System.StringComparison.CurrentCultureIgnoreCase))
               {
                  return appSetting.SettingValue;
               }
            }
         }

         return "";
      }

      private void DoNothing()
      {
      }
      #endregion
   }
}
