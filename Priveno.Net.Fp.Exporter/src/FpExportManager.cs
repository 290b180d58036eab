/*
 * Runs one FpExport per system key parsed from a pipe-separated list, and repeats their export
 * work until told to stop. Start arms a 100 ms timer whose handler clears the stop flags and runs
 * MainLoopAsync. The first run registers connectors, which also builds the exporters; later runs
 * only rebuild them. Each round then starts DoExportAsync on every exporter and awaits them until
 * Stop sets _isStopping. Messages from the manager and from its exporters are wrapped as FpLogItem
 * and raised through RaiseLogEntryEvent, and the public methods log exceptions instead of
 * throwing.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using System.Linq;
using Priveno.Net.Fp.Std.Model;


namespace Priveno.Net.Fp.Exporter
{
    [Serializable]
    public class FpExportManager
    {

        /// <summary>
        /// Set true only after every exporter's RegisterConnectorsAsync has completed, so later
        /// runs of MainLoopAsync rebuild exporters without registering again.
        /// </summary>
        private Boolean _isRegistered = false;
        /// <summary>
        /// True until OnTimer clears it, and set true again when MainLoopAsync finishes or fails;
        /// Stop and IsStopped read it.
        /// </summary>
        private Boolean _isStopped = true;
        /// <summary>
        /// Set by Stop and checked after each export round, so a stop only takes effect once the
        /// current round's tasks have been awaited.
        /// </summary>
        private Boolean _isStopping = false;
        /// <summary>
        /// One exporter per parsed system key, in the same order as ParseSystemKeys(_systemKeys);
        /// it is set to null when the main loop ends.
        /// </summary>
        private FpExport[] _exporters;
        // The url of the BIG server's API
        private String _bigBaseUrl;
        // The system keys for the different connectors, in the form systemKey|systemKey|systemKey to a max of three.
        private String _systemKeys;
        // Email address to access the Google directory API
        private String _googleEmail;
        // Private key - allows us to act as the admin to retrieve the group details
        private String _googlePrivateKey;
        // Microsoft Azure AD 365 Client Secret Key.
        private String _microsoftClientSecret;

        /// <summary>
        /// Shared by every exporter CreateExporters builds; UpdateSettings replaces the instance,
        /// so exporters built earlier keep the earlier one.
        /// </summary>
        private FpBigClientProxyServer _proxyServer;

        /// <summary>
        /// Used to run MainLoopAsync on a timer thread instead of the caller's thread.
        /// </summary>
        private System.Timers.Timer _timer;

        public FpExportManager(String bigBaseUrl, String systemKeys, String googleEmail, String googlePrivateKey, String microsoftClientSecret, String proxyServer, String proxyPort, String proxyAccount, String proxyPassword)
        {
                UpdateSettings(bigBaseUrl, systemKeys, googleEmail, googlePrivateKey, microsoftClientSecret, proxyServer, proxyPort, proxyAccount, proxyPassword);

                // Need to seed the id-generation system so that external usages of FP are supported.
                Random rand = new Random();
                // The upper bound of Random.Next is exclusive, so the seed lies between 1000 and
                // 99998.
                int seed = rand.Next(1000, 99999);
                FpIdServer.Initialize(new FpDateTimeProvider(), seed);
        }
        

        public event LogEntryEventHandler RaiseLogEntryEvent;

        protected virtual void OnRaiseLogEntryEvent(LogEventArgs2 e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            LogEntryEventHandler handler = RaiseLogEntryEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Only overwrites fields; exporters see the new values after the next CreateExporters,
        /// which happens on the next run of MainLoopAsync.
        /// </summary>
        public void UpdateSettings(String bigBaseUrl, String systemKeys, String googleEmail, String googlePrivateKey, String microsoftClientSecret, String proxyServer, String proxyPort, String proxyAccount, String proxyPassword)
        {
            _bigBaseUrl = bigBaseUrl;
            _systemKeys = systemKeys;
            _googleEmail = googleEmail;
            _googlePrivateKey = googlePrivateKey;
            _microsoftClientSecret = microsoftClientSecret;

            _proxyServer = new FpBigClientProxyServer();
            _proxyServer.ProxyServer = proxyServer;
            _proxyServer.ProxyPort = proxyPort;
            _proxyServer.ProxyAccount = proxyAccount;
            _proxyServer.ProxyPassword = proxyPassword;

        }

        /// <summary>
        /// The timer fires after 100 ms, and OnTimer stops it on that first tick, so each Start
        /// leads to one run of the main loop.
        /// </summary>
        public void Start()
        {
            try
            {

                _timer = new System.Timers.Timer();
                _timer.Interval = 100;
                _timer.Elapsed += new ElapsedEventHandler(this.OnTimer);
                _timer.Start();


            }
            catch (Exception e)
            {
                WriteLog("Start error: " + e.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Stop only signals the loop and asks each exporter to stop; _isStopped becomes true later
        /// in MainLoopAsync, so callers poll IsStopped to know when it is done.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (_isStopped)
                    WriteLog("Exporting is already stopped.", System.Diagnostics.EventLogEntryType.Information);
                else
                {
                    this._isStopping = true;
                    for (int i = 0; i < _exporters.Count(); i++)
                        _exporters[i].StopExporting();
                }
            }
            catch (Exception e)
            {
                WriteLog("Stop error: " + e.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        public async Task MainLoopAsync()
        {

            try
            {
                // Start up by connecting to the BIG system and registering with it. This allows BIG to recognise the connector and invoke it when required
                // by package definitions.

                // Could get an exception at this point!!!!!
                WriteLog("Starting..", System.Diagnostics.EventLogEntryType.Information);
                WriteLog("BIG URL: " + this._bigBaseUrl, System.Diagnostics.EventLogEntryType.Information);
                WriteLog("SysKeys: " + this._systemKeys, System.Diagnostics.EventLogEntryType.Information);

                // Proxy details are logged only when ProxyRequired reports that a proxy is
                // configured.
                if (_proxyServer.ProxyRequired())
                    WriteLog("Proxy Server: " + this._proxyServer.ProxyServer + " Port " + this._proxyServer.ProxyPort, System.Diagnostics.EventLogEntryType.Information);
                else
                    WriteLog("Proxy Server: Not Specified", System.Diagnostics.EventLogEntryType.Information);

                // After a previous run _exporters is null, so a registered manager has to rebuild
                // them here; an unregistered one builds them inside RegisterConnectorsAsync.
                if (_isRegistered)
                    CreateExporters(_systemKeys);
                else
                    await RegisterConnectorsAsync();

                // The export loop is skipped when a stop was already requested or no keys were
                // parsed.
                if (!_isStopping && _exporters.Count() > 0)
                {
                    Task[] exportTasks = new Task[_exporters.Count()];
                    // Parsed from the same string and separator as in CreateExporters, so
                    // sysKeys[j] names the key of exporter j.
                    String[] sysKeys = ParseSystemKeys(this._systemKeys, '|');

                    // Runs at least one round; in each round all exporters start before any is
                    // awaited, so they run side by side, and an exception is logged before the
                    // next round begins unless stopping.
                    do
                    {
                        try
                        {
                            // Start an asynchronous task to handle exports from each exporting client.

                            for (int j = 0; j < _exporters.Count(); j++)
                            {
                                WriteLog("Starting export process for " + sysKeys[j], System.Diagnostics.EventLogEntryType.Information);
                                exportTasks[j] = _exporters[j].DoExportAsync();
                            }

                            // This is where we would wait for all the threads to return.
                            for (int k = 0; k < _exporters.Count(); k++)
                                await exportTasks[k];

                        }
                        catch (Exception e)
                        {
                            WriteLog("Exception in Test app Main Loop: " + e.Message, System.Diagnostics.EventLogEntryType.Error);
                        }

                    }
                    while (!this._isStopping);
                }

                // Set before cleanup so IsStopped turns true as soon as the loop has ended.
                _isStopped = true;

                for (int k = 0; k < _exporters.Count(); k++)
                {
                    // Detaching the handler ends forwarding of the exporter's log entries through
                    // this manager.
                    _exporters[k].RaiseLogEntryEvent -= new FpExport.LogEntryEventHandler(this.HandleLogEntryEvent);
                    _exporters[k] = null;
                }

                _exporters = null;

                WriteLog("All export processes stopped.", System.Diagnostics.EventLogEntryType.Information);

            }
            catch (Exception e)
            {
                // Keeps IsStopped truthful when the loop ends with an exception.
                _isStopped = true;
                WriteLog("MainLoopAsync error: " + e.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }

        public bool IsStopped
        {
            get { return _isStopped; }
        }

        /// <summary>
        /// Rebuilds the exporters, then registers them one at a time, awaiting each before the
        /// next. If any step throws, _isRegistered stays false, so the next run of MainLoopAsync
        /// tries registration again.
        /// </summary>
        public async Task RegisterConnectorsAsync()
        {
            try
            {

                _isRegistered = false;

                CreateExporters(_systemKeys);

                Task[] regTasks = new Task[_exporters.Count()];
                
                WriteLog("Registering connectors for each system.. ", System.Diagnostics.EventLogEntryType.Information);

                for (int i = 0; i < _exporters.Count(); i++)
                {

                    WriteLog("Registering connectors for exporter " + _exporters[i].InstanceId, System.Diagnostics.EventLogEntryType.Information);

                    regTasks[i] = _exporters[i].RegisterConnectorsAsync();
                    await regTasks[i];

                }

                WriteLog("Connector registrations complete.", System.Diagnostics.EventLogEntryType.Information);

                _isRegistered = true;

            }
            catch (Exception e)
            {
                // Empty when there is no inner exception, so the message then ends with ":"
                // followed by the stack trace.
                String innerMessage = "";
                if (e.InnerException != null)
                    innerMessage = e.InnerException.Message;
                WriteLog("Register Connectors Async error: " + e.Message + ":" + innerMessage + " " + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }

        }

        /// <summary>
        /// Stopping the timer first keeps its repeating 100 ms ticks from starting a second loop.
        /// Clearing both flags keeps an earlier Stop from ending this new run at once.
        /// </summary>
        private async void OnTimer(object sender, ElapsedEventArgs args)
        {
            _timer.Stop();

            this._isStopping = false;
            this._isStopped = false;

            await MainLoopAsync();
        }

        /// <summary>
        /// Replaces _exporters with a new array. Empty entries are dropped, so "A||B" gives two
        /// exporters, for A and B. Each exporter gets the machine name, OS version and shared proxy
        /// settings, and its log events are routed to HandleLogEntryEvent.
        /// </summary>
        private void CreateExporters(String systemKeys)
        {

            String[] keys = ParseSystemKeys(systemKeys, '|');

            int len = keys.Count();

            // Create an instance of FpExport for each system.
            _exporters = new FpExport[len];

            for (int i = 0; i < len; i++)
            {
                _exporters[i] = new FpExport(this._bigBaseUrl, keys[i], this._googleEmail, this._googlePrivateKey,this._microsoftClientSecret, System.Environment.MachineName, System.Environment.OSVersion.VersionString, _proxyServer);
                _exporters[i].RaiseLogEntryEvent += new FpExport.LogEntryEventHandler(this.HandleLogEntryEvent);
                WriteLog("Created export process '" + _exporters[i].InstanceId + "' for '" + keys[i] + "'.", System.Diagnostics.EventLogEntryType.Information);
            }

        }

        /// <summary>
        /// Returns null when keys is null, because the call on a null string throws and the catch
        /// turns that into null.
        /// </summary>
        private String[] ParseSystemKeys(String keys, Char separator)
        {

            try
            {
                char[] sep = { separator };
                return keys.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Exporter log items are passed on unchanged, without the manager's own build and device
        /// fields.
        /// </summary>
        private void HandleLogEntryEvent(object sender, LogEventArgs2 e)
        {
            WriteLog(e.LogItem);
        }


        private void WriteLog(FpLogItem logItem)
        {
            try
            {
                LogEventArgs2 args = new LogEventArgs2();
                args.LogItem = logItem;
                OnRaiseLogEntryEvent(args);
            }
            catch (Exception)
            {
                DoNothing();
            }
        }

        /// <summary>
        /// Stamps each message with the assembly version as major.minor.build.revision and the
        /// machine name, then raises it as an FpLogItem. Exceptions are swallowed so logging never
        /// breaks the calling method.
        /// </summary>
        private void WriteLog(String message, System.Diagnostics.EventLogEntryType logEntryType)
        {

            try
            {
                // Get our application build number.
                Int32 major = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
                Int32 minor = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
                Int32 build = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
                Int32 revision = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision;

                // Any EventLogEntryType without a case below keeps this default value.
                EntryType entryType = default(EntryType);

                switch (logEntryType)
                {
                    case System.Diagnostics.EventLogEntryType.Error:
                        entryType = EntryType.Error;
                        break;
                    // Both audit kinds map to the single EntryType.Audit.
                    case System.Diagnostics.EventLogEntryType.FailureAudit:
                        entryType = EntryType.Audit;
                        break;
                    case System.Diagnostics.EventLogEntryType.SuccessAudit:
                        entryType = EntryType.Audit;
                        break;
                    // Information becomes Event, not an information level.
                    case System.Diagnostics.EventLogEntryType.Information:
                        entryType = EntryType.Event;
                        break;
                    case System.Diagnostics.EventLogEntryType.Warning:
                        entryType = EntryType.Warning;
                        break;
                    default:
                        break;
                }
                FpLogItem logItem = new FpLogItem
                {
                    AppBuild = major.ToString() + "." + minor.ToString() + "." + build.ToString() + "." + revision.ToString(),
                    AppName = "Exporter",
                    CodePos = "FpExportManager",
                    ContainerId = 0,
                    DeviceId = System.Environment.MachineName,
                    EntryType = entryType,
                    FlagName = "",
                    FlagValue = "",
                    SysKey = "",
                    UserId = "",
                    LogText = message
                };

                LogEventArgs2 logEventArgs;

                logEventArgs = new LogEventArgs2();
                logEventArgs.LogItem = logItem;

                OnRaiseLogEntryEvent(logEventArgs);
            }
            catch (Exception)
            {
                DoNothing();
            }

            return;
        }

        private void DoNothing() { }


        /// <summary>
        /// Signature used by RaiseLogEntryEvent.
        /// </summary>
        public delegate void LogEntryEventHandler(object sender, LogEventArgs2 e);

    }
}
