/*
 * Copies sample data into a fresh temporary root, serves it from a local server, and drives one
 * full exporter run against it so tests can inspect what the run left behind. BigSandbox copies
 * the "data/demo" folder from the test output folder, rewrites the export paths in its server
 * config to point under the root, and creates a BigServer on a free port that reads from the
 * root's "data" folder. ExporterRun builds on it: it edits the config, starts a QuvoServer, and
 * writes inbox, queue, container and registration files. It also clones the config files into a
 * second system key. Only then does it start the server and an FpExportManager for both keys. The
 * constructor blocks until outcomes.json shows enough outcomes or time runs out, then stops the
 * manager. Dispose stops both servers and deletes the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Priveno.Net.Fp;
using Priveno.Net.Fp.Exporter;

namespace Exporter.Tests
{
    /// <summary>
    /// A copy of the BIG stand-in's sample data in a temporary folder, with its paths pointed there,
    /// served by the stand-in on a free port.
    /// </summary>
    public class BigSandbox : IDisposable
    {
        /// <summary>
        /// The server is created but not started, so callers can arrange files first and then call
        /// Server.Start.
        /// </summary>
        public BigSandbox()
        {
            // A GUID in "N" format (32 hex digits, no dashes) gives each sandbox its own folder,
            // so parallel tests do not share data.
            Root = Path.Combine(Path.GetTempPath(), "exporter-tests-" + Guid.NewGuid().ToString("N"));
            // The sample data must exist under the test output folder; Directory.GetFiles throws
            // if "data/demo" is missing.
            CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "demo"), Folder("demo"));
            string serverConfig = Path.Combine(Folder("demo"), "server-config.json");
            // This is a plain text replacement, so every JSON string that begins with "exports/
            // becomes absolute under Root. For example, "exports/templates" becomes Root +
            // "/exports/templates", always joined with a forward slash.
            File.WriteAllText(serverConfig, File.ReadAllText(serverConfig).Replace("\"exports/", "\"" + Root + "/exports/"));
            // Root/data is the parent of every system key folder that Folder returns, so one
            // server serves all keys.
            Server = new BigServer.BigServer(FreePort(), Path.Combine(Root, "data"));
        }

        public string Root { get; }

        public BigServer.BigServer Server { get; }

        /// <summary>
        /// For example, Folder("demo") is Root/data/demo; the folder is not created here.
        /// </summary>
        public string Folder(string sysKey) => Path.Combine(Root, "data", sysKey);

        /// <summary>
        /// Read throws if the file is missing. Write replaces the whole file, and a name with a
        /// subfolder, such as "inbox/…", needs that subfolder to exist already.
        /// </summary>
        public T Read<T>(string file, string sysKey = "demo") => JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(Folder(sysKey), file)));

        public void Write(string file, object value, string sysKey = "demo") => File.WriteAllText(Path.Combine(Folder(sysKey), file), JsonConvert.SerializeObject(value));

        public IFpForm ReadContainerForm(decimal containerId)
        {
            // Container files are named by the whole-number part of the id, so 12345.678 reads
            // "12345.txt", the same name QueueSubFormOfAVisit writes.
            return BigServer.FormInbox.ReadForm(File.ReadAllText(Path.Combine(Folder("demo"), "containers", Math.Truncate(containerId) + ".txt")), new FpCryptoCompClient256());
        }

        public void Dispose()
        {
            // The server is stopped before the folder it serves is deleted.
            Server.Stop();
            Directory.Delete(Root, true);
        }

        private static int FreePort()
        {
            // Binding port 0 lets the OS pick an unused loopback port, which is read back from
            // LocalEndpoint; the listener is then closed so BigServer can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void CopyFolder(string from, string to)
        {
            // File.Copy is called without overwrite, which is fine because the destination lies
            // under a newly named root.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }

    /// <summary>
    /// One run of the exporter, as the program starts it, against the BIG stand-in (and the Quvo
    /// stand-in for QualaTo): two system keys, the sample form for each connector's assignment, a
    /// form whose assignment names a connector that is not installed, a queued sub-form and one that
    /// its container does not hold, an orphan connector record and
    /// a stale template. The run ends once the unmatched form has come back for a second attempt.
    /// </summary>
    public class ExporterRun : IDisposable
    {
        /// <summary>
        /// The whole run happens here, and tests only read Outcomes, Log and the sandbox
        /// afterwards. Every file is written before Big.Server.Start and Manager.Start, so the
        /// first poll already sees the arranged data.
        /// </summary>
        public ExporterRun()
        {
            Big = new BigSandbox();
            string demo = Big.Folder("demo");
            Directory.CreateDirectory(Path.Combine(Big.Root, "exports", "example"));
            Directory.CreateDirectory(Path.Combine(Big.Root, "exports", "templates"));
            // Writes the text "old" under a .docx name in the templates folder that the rewritten
            // config paths point to.
            File.WriteAllText(Path.Combine(Big.Root, "exports", "templates", "Stale.docx"), "old");

            FpServerConfig config = File.ReadAllText(Path.Combine(demo, "server-config.json")).Deserialize<FpServerConfig>();
            // The "Missing export" assignment added here is the one the inbox request below
            // targets, and the wait condition counts its outcomes.
            FpExportConnectorAssignment missing = new FpExportConnectorAssignment(9, 0, "MissingConnector", "Missing export", 1, true);
            missing.ExportConnectorRegistration = new FpExportConnectorRegistration("MissingConnector", "Not installed", "MissingConnector.dll", ConnectorType.Export);
            config.ConnectorAssignmentExports.Add(missing);
            Directory.CreateDirectory(Path.Combine(Big.Root, "quvo"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "quvo-data", "jobs.txt"), Path.Combine(Big.Root, "quvo", "jobs.txt"));
            // Port 0 lets the QuvoServer choose its port, and it gets a private folder under Root
            // holding the jobs.txt copied from the output folder.
            Quvo = new QuvoService.QuvoServer(0, Path.Combine(Big.Root, "quvo"));
            Quvo.Start();
            // Single throws unless the sample config has exactly one "QualaTo export" assignment
            // with exactly one WebServiceBaseAddress setting. Its value is only known once Quvo
            // has started, which is why Quvo starts before the config is saved.
            config.ConnectorAssignmentExports.Single(a => a.Title == "QualaTo export").Settings.Single(s => s.SettingName == "WebServiceBaseAddress").SettingValue = Quvo.BaseAddress;
            // The config is saved before the "second" key copies server-config.json, so both keys
            // get the added assignment and the Quvo address.
            File.WriteAllText(Path.Combine(demo, "server-config.json"), JsonConvert.SerializeObject(config));
            Big.Write("inbox/03-missing.json", new BigServer.FormRequest { Assignment = "Missing export", FormName = "Visit", Fields = { { "Name", "Nobody" } } });
            // Also sets SubFormContainerId and writes queue.json.
            SubForm = QueueSubFormOfAVisit();
            // Replaces registrations.json with a single record whose connector name matches no
            // assignment, under a new GUID.
            Big.Write("registrations.json", new[] { new BigServer.ConnectorRecord { Registration = new DtoConnectorRegistration { ConnectorName = "RetiredConnector", ConnectorGuidString = Guid.NewGuid().ToString() } } });

            Directory.CreateDirectory(Big.Folder("second"));
            // The "second" key gets only the three config files and an empty templates folder,
            // with no inbox, queue or containers.
            foreach (string file in new[] { "oauth.json", "client-config.json", "server-config.json" })
            {
                File.Copy(Path.Combine(demo, file), Path.Combine(Big.Folder("second"), file));
            }
            Directory.CreateDirectory(Path.Combine(Big.Folder("second"), "templates"));

            Big.Server.Start();
            // The two system keys are separated by a pipe; the trailing empty strings fill the
            // constructor's remaining parameters.
            Manager = new FpExportManager(Big.Server.BaseUrl, "demo|second", "exporter@demo.example", "local-key", "local-secret", "", "", "", "");
            // Entries are added under a lock on Log, so code reading Log while the manager runs
            // should take the same lock.
            Manager.RaiseLogEntryEvent += (sender, e) => { lock (Log) { Log.Add(e.LogItem.LogText); } };
            Manager.Start();

            // Waits up to 150 s for at least two "Missing export" outcomes and at least 12 in all.
            // WaitFor does not fail on timeout, so tests then see whatever outcomes were recorded.
            WaitFor(() => Outcomes.Count(o => o.Assignment == "Missing export") >= 2 && Outcomes.Count >= 12, 150);
            Manager.Stop();
            // Waits up to 90 s for the manager to report it has stopped; this wait also returns
            // silently on timeout.
            WaitFor(() => Manager.IsStopped, 90);
        }

        public BigSandbox Big { get; }

        public FpExportManager Manager { get; }

        public QuvoService.QuvoServer Quvo { get; }

        /// <summary>
        /// The sub-form of a visit, queued on its own for the Example assignment.
        /// </summary>
        public IFpForm SubForm { get; }

        /// <summary>
        /// Set inside QueueSubFormOfAVisit, which is why the setter is private.
        /// </summary>
        public decimal SubFormContainerId { get; private set; }

        public List<string> Log { get; } = new List<string>();

        /// <summary>
        /// Re-reads outcomes.json on each access, returning a new list each time and an empty one
        /// before the file exists.
        /// </summary>
        public List<BigServer.OutcomeRecord> Outcomes => File.Exists(Path.Combine(Big.Folder("demo"), "outcomes.json"))
            ? Big.Read<List<BigServer.OutcomeRecord>>("outcomes.json") : new List<BigServer.OutcomeRecord>();

        public void Dispose()
        {
            // Big.Dispose deletes Root, which also removes Quvo's folder, so Quvo is stopped
            // first.
            Quvo.Stop();
            Big.Dispose();
        }

        /// <summary>
        /// Builds a completed Visit form holding one Call sub-form and stores the form in a
        /// container file. It then queues that sub-form plus a second item whose form id is new.
        /// </summary>
        private IFpForm QueueSubFormOfAVisit()
        {
            FpCryptoCompClient256 cc = new FpCryptoCompClient256();
            FpDateTimeProvider dtp = new FpDateTimeProvider();
            // Re-initialises the shared id server before any id below is drawn with
            // GetDecimalId(1).
            FpIdServer.Initialize(dtp, 7);
            ApiNewTaskDetails calls = new ApiNewTaskDetails { TaskName = "Call", TaskDescription = "A call", Fields = new List<ApiField> { new ApiField { DictName = "Call.Caller", FieldName = "Caller", Prompt = "Caller", Text = "Ada" } } };
            ApiNewTaskDetails visit = new ApiNewTaskDetails { TaskName = "Visit", TaskDescription = "A visit", Fields = new List<ApiField> { new ApiField { Type = "SubForm", DictName = "Visit.Calls", FieldName = "Calls", SubTask = calls } } };
            IFpForm form = new FpFormBuilder().CreateSimpleForm(visit, FpIdServer.GetDecimalId(1), FormState.Completed, "user", "user", "user@demo.example", dtp, cc, "device", 0, 0, 0);
            FpContainer container = new FpContainer(cc, dtp, null);
            // The content id is the whole-number part of the form id, matching the file naming
            // ReadContainerForm uses.
            container.ContentId = Math.Truncate(form.FormId);
            container.SetContent(form);
            Directory.CreateDirectory(Path.Combine(Big.Folder("demo"), "containers"));
            File.WriteAllText(Path.Combine(Big.Folder("demo"), "containers", container.ContentId + ".txt"), container.SerializeToString(cc, true));
            // The form has one field with one sub-form, so both Single calls yield the Call
            // sub-form.
            IFpForm subForm = form.Fields.Single().SubForms.Single();
            SubFormContainerId = container.ContentId;
            // A second item names a sub-form that the container does not hold.
            Big.Write("queue.json", new[]
            {
                new DtoQueueItem { ItemId = FpIdServer.GetDecimalId(1), ContainerId = container.ContentId, ParentFormId = form.FormId, FormId = subForm.FormId, OperationName = "Example export" },
                new DtoQueueItem { ItemId = FpIdServer.GetDecimalId(1), ContainerId = container.ContentId, ParentFormId = form.FormId, FormId = FpIdServer.GetDecimalId(1), OperationName = "Example export" }
            });
            return subForm;
        }

        /// <summary>
        /// Polls every 250 ms until the condition holds or the deadline passes, about 600 checks
        /// for 150 s, and does not report which of the two ended it.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int seconds)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < until)
            {
                Thread.Sleep(250);
            }
        }
    }
}
