// Stand-in for the BIG server's REST API (the real server is not available here): the calls the exporter makes, on 127.0.0.1, state in a data folder.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Priveno.Net.Fp;

namespace BigServer
{
    /// <summary>
    /// Answers FpBigClientRepository's calls for every system key that has a folder in the data
    /// folder. Replies are envelopes made by the core's FpCipherData, and so are request bodies.
    /// </summary>
    public class BigServer
    {
        private readonly FpCryptoCompClient256 _cc = new FpCryptoCompClient256();
        private readonly string _dataFolder;
        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        public BigServer(int port, string dataFolder)
        {
            _dataFolder = Path.GetFullPath(dataFolder);
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port + "/api/";

        public void Start()
        {
            FpIdServer.Initialize(new FpDateTimeProvider(), 2);
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
            Log("BIG stand-in listening on " + BaseUrl + ", data in " + _dataFolder);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            // /api/{sysKey}/{controller}/{action}/{arg}
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            string route = parts.Length >= 4 ? parts[2] + "/" + parts[3] : "";
            string arg = parts.Length >= 5 ? Uri.UnescapeDataString(parts[4]) : "";
            int status = 200;
            string note;
            object reply = null;
            try
            {
                string sysKey = parts.Length >= 2 && parts[0] == "api" ? parts[1] : "";
                string folder = Path.Combine(_dataFolder, sysKey);
                if (sysKey == "" || !Directory.Exists(folder))
                {
                    status = 404;
                    note = "unknown system key";
                }
                else if (route != "OAuthSettings/get" && !HasToken(request))
                {
                    status = 401;
                    note = "refused: no valid bearer token";
                }
                else
                {
                    note = Answer(request, folder, route, arg, out reply, ref status);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                note = "error: " + ex.Message;
            }
            Log(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status + " " + note);
            context.Response.StatusCode = status;
            if (status == 200 && reply != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Envelope().GetDtoCipherData(reply, "1")));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        private string Answer(HttpListenerRequest request, string folder, string route, string arg, out object reply, ref int status)
        {
            reply = null;
            switch (request.HttpMethod + " " + route)
            {
                case "GET OAuthSettings/get":
                    reply = Read<DtoOAuthSettings>(folder, "oauth.json");
                    return "OAuth settings (" + ((DtoOAuthSettings)reply).AuthType + ")";
                case "GET Configs/GetActiveConfig":
                    reply = new DtoConfigData
                    {
                        ConfigId = 1,
                        Description = "Active config",
                        ConfigClientCompressed = _cc.CompressString(File.ReadAllText(Path.Combine(folder, "client-config.json"))).ByteToBase64(),
                        ConfigServerCompressed = _cc.CompressString(File.ReadAllText(Path.Combine(folder, "server-config.json"))).ByteToBase64()
                    };
                    return "active config";
                case "GET ExportQueue/GetTaskExportQueueItemsForProcess":
                    return HandOutQueueItems(folder, arg, out reply);
                case "PUT ExportQueue/UpdateTaskExportQueueOutcomes":
                    return RecordOutcomes(folder, arg, Body<List<DtoQueueItem>>(request));
                case "DELETE Weed/Delete":
                    return Weed(folder, request.QueryString["processId"]);
                case "GET Containers/Get":
                    string containerFile = Path.Combine(folder, "containers", arg + ".txt");
                    if (!File.Exists(containerFile))
                    {
                        status = 404;
                        return "no container " + arg;
                    }
                    reply = File.ReadAllText(containerFile);
                    return "container " + arg;
                case "GET ContainerSummaries/GetByClonedFromId":
                    reply = Summaries(folder, f => FpLib.StringToDecimal(f.GetFormProperty(FormProperty.ClonedFromId), 0) == FpLib.StringToDecimal(arg, -1));
                    return ((List<DtoFormSummary>)reply).Count + " summaries cloned from " + arg;
                case "GET ContainerSummaries/GetByShareId":
                    reply = Summaries(folder, f => f.GetFormProperty(FormProperty.ShareId) == arg);
                    return ((List<DtoFormSummary>)reply).Count + " summaries shared as " + arg;
                case "GET Id/Get":
                    reply = FpIdServer.GetDecimalId(1);
                    return "new id " + reply;
                case "GET Media/GetSmall":
                case "GET Media/GetMedium":
                case "GET Media/GetLarge":
                    string mediaFile = Path.Combine(folder, "media", Path.GetFileName(arg));
                    if (!File.Exists(mediaFile))
                    {
                        status = 404;
                        return "no media " + arg;
                    }
                    reply = File.ReadAllBytes(mediaFile).ByteToBase64();
                    return "media " + arg;
                case "GET Templates/GetLastWritten":
                    if (arg == "")
                    {
                        reply = Directory.GetFiles(Path.Combine(folder, "templates")).ToDictionary(Path.GetFileName, TemplateStamp);
                        return ((Dictionary<string, string>)reply).Count + " template stamps";
                    }
                    reply = TemplateStamp(Path.Combine(folder, "templates", Path.GetFileName(arg)));
                    return "stamp of " + arg;
                case "GET Templates/Get":
                    reply = File.ReadAllBytes(Path.Combine(folder, "templates", Path.GetFileName(arg))).ByteToBase64();
                    return "template " + arg;
                case "PUT Tasks/Put":
                    return StoreTask(folder, Body<DtoTaskQueueItem>(request));
                case "PUT ExportConnectors/MarkExportConnectorsAsOld":
                    List<ConnectorRecord> marked = ReadList<ConnectorRecord>(folder, "registrations.json");
                    marked.ForEach(r => r.IsOld = true);
                    Write(folder, "registrations.json", marked);
                    return marked.Count + " connectors marked old";
                case "PUT ExportConnectors/RegisterExportConnector":
                    DtoConnectorRegistration registration = Body<DtoConnectorRegistration>(request);
                    List<ConnectorRecord> records = ReadList<ConnectorRecord>(folder, "registrations.json");
                    records.RemoveAll(r => r.Registration.ConnectorGuidString == registration.ConnectorGuidString);
                    records.Add(new ConnectorRecord { Registration = registration, IsOld = false });
                    Write(folder, "registrations.json", records);
                    return "registered " + registration.ConnectorName + " from " + registration.ConnectorDllName;
                case "PUT ExportConnectors/DeleteOrphanConnectorRecords":
                    List<ConnectorRecord> kept = ReadList<ConnectorRecord>(folder, "registrations.json");
                    int orphans = kept.RemoveAll(r => r.IsOld);
                    Write(folder, "registrations.json", kept);
                    return orphans + " orphan connectors deleted";
                default:
                    status = 404;
                    return "no such call";
            }
        }

        /// <summary>
        /// Items not yet exported, and those awaiting a retry, go to the asking process.
        /// </summary>
        private string HandOutQueueItems(string folder, string processId, out object reply)
        {
            new FormInbox(folder, _cc).QueueAll(Log);
            List<DtoQueueItem> queue = ReadList<DtoQueueItem>(folder, "queue.json");
            List<DtoQueueItem> handed = queue.Where(q => q.Status == (int)ExportStatus.Unexported || q.Status == (int)ExportStatus.AwaitingRetry).ToList();
            foreach (DtoQueueItem item in handed)
            {
                item.Status = (int)ExportStatus.Exporting;
                item.ProcessId = processId;
                item.AttemptCount++;
            }
            Write(folder, "queue.json", queue);
            reply = handed;
            return handed.Count + " items handed to process " + processId;
        }

        private string RecordOutcomes(string folder, string processId, List<DtoQueueItem> outcomes)
        {
            List<DtoQueueItem> queue = ReadList<DtoQueueItem>(folder, "queue.json");
            List<OutcomeRecord> log = ReadList<OutcomeRecord>(folder, "outcomes.json");
            foreach (DtoQueueItem outcome in outcomes)
            {
                DtoQueueItem item = queue.FirstOrDefault(q => q.ItemId == outcome.ItemId && q.ProcessId == processId);
                if (item != null)
                {
                    item.Status = outcome.Status;
                    item.LogText = outcome.LogText;
                    item.ExportStateData = outcome.ExportStateData;
                }
                log.Add(new OutcomeRecord { Time = DateTime.UtcNow, ItemId = outcome.ItemId, ContainerId = outcome.ContainerId, Assignment = outcome.OperationName, Status = ((ExportStatus)outcome.Status).ToString(), AttemptCount = outcome.AttemptCount, LogText = outcome.LogText });
                Log("  outcome of item " + outcome.ItemId + " (" + outcome.OperationName + "): " + (ExportStatus)outcome.Status + ", " + outcome.LogText);
            }
            Write(folder, "queue.json", queue);
            Write(folder, "outcomes.json", log);
            return outcomes.Count + " outcomes recorded";
        }

        private string Weed(string folder, string processId)
        {
            List<DtoQueueItem> queue = ReadList<DtoQueueItem>(folder, "queue.json");
            int weeded = queue.RemoveAll(q => q.ProcessId == processId && q.Status == (int)ExportStatus.Processed);
            Write(folder, "queue.json", queue);
            return weeded + " processed items weeded";
        }

        /// <summary>
        /// A task becomes a new container, queued for its user.
        /// </summary>
        private string StoreTask(string folder, DtoTaskQueueItem task)
        {
            string id = Math.Truncate(task.ContainerId).ToString();
            Directory.CreateDirectory(Path.Combine(folder, "containers"));
            File.WriteAllText(Path.Combine(folder, "containers", id + ".txt"), task.Container);
            List<DtoTaskQueueItem> tasks = ReadList<DtoTaskQueueItem>(folder, "tasks.json");
            task.Container = null;
            tasks.Add(task);
            Write(folder, "tasks.json", tasks);
            return "task " + id + " stored for " + task.UserName + " (" + task.TaskState + ")";
        }

        private List<DtoFormSummary> Summaries(string folder, Func<IFpForm, bool> match)
        {
            List<DtoFormSummary> result = new List<DtoFormSummary>();
            string containers = Path.Combine(folder, "containers");
            if (!Directory.Exists(containers))
            {
                return result;
            }
            foreach (string file in Directory.GetFiles(containers, "*.txt"))
            {
                IFpForm form = FormInbox.ReadForm(File.ReadAllText(file), _cc);
                if (match(form))
                {
                    result.Add(new DtoFormSummary
                    {
                        FormId = form.FormId,
                        ClonedFromId = FpLib.StringToDecimal(form.GetFormProperty(FormProperty.ClonedFromId), 0),
                        ShareId = form.GetFormProperty(FormProperty.ShareId),
                        FormName = form.FormDef.FormName,
                        AltFormName = form.FormDef.AltFormName,
                        FormTitle = form.Title,
                        FormState = form.FormState.ToString(),
                        CreateDateTime = form.CreateDateTimeLocal.DateTime,
                        CreateLat = FpLib.StringToDouble(form.GetFormProperty(FormProperty.CreateLatitude), 0),
                        CreateLon = FpLib.StringToDouble(form.GetFormProperty(FormProperty.CreateLongitude), 0),
                        CompleteLat = FpLib.StringToDouble(form.GetFormProperty(FormProperty.LockLatitude), 0),
                        CompleteLon = FpLib.StringToDouble(form.GetFormProperty(FormProperty.LockLongitude), 0)
                    });
                }
            }
            return result;
        }

        private static string TemplateStamp(string path)
        {
            return new FpDateTime(File.GetLastWriteTimeUtc(path)).ToString();
        }

        /// <summary>
        /// The bearer token must be a JWT carrying the "oid" claim the client reads.
        /// </summary>
        private static bool HasToken(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Bearer "))
            {
                return false;
            }
            try
            {
                return new JwtSecurityTokenHandler().ReadJwtToken(header.Substring(7)).Claims.Any(c => c.Type == "oid");
            }
            catch (Exception)
            {
                return false;
            }
        }

        private FpCipherData Envelope()
        {
            return new FpCipherData(new FpDateTimeProvider(), _cc, 300, _cc.MakeObfuscationKey());
        }

        private T Body<T>(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return Envelope().GetPayload<T>(JsonConvert.DeserializeObject<DtoCipherData>(reader.ReadToEnd()));
            }
        }

        internal static T Read<T>(string folder, string file)
        {
            string path = Path.Combine(folder, file);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
        }

        internal static List<T> ReadList<T>(string folder, string file)
        {
            return Read<List<T>>(folder, file) ?? new List<T>();
        }

        internal static void Write(string folder, string file, object value)
        {
            File.WriteAllText(Path.Combine(folder, file), JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        private static void Log(string message)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + message);
        }
    }

    public class ConnectorRecord
    {
        public DtoConnectorRegistration Registration { get; set; }
        public bool IsOld { get; set; }
    }

    public class OutcomeRecord
    {
        public DateTime Time { get; set; }
        public decimal ItemId { get; set; }
        public decimal ContainerId { get; set; }
        public string Assignment { get; set; }
        public string Status { get; set; }
        public int AttemptCount { get; set; }
        public string LogText { get; set; }
    }
}
