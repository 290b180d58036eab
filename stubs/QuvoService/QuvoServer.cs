// Stand-in for the Quvo SOAP service (QuvoWCFService.QuvoService.svc) that the QualaTo connector uploads jobs to: UploadQuvoDocument over SOAP 1.1 (BasicHttpBinding), on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AfisServices;

namespace QuvoService
{
    /// <summary>
    /// One accepted job: the id the stand-in gave it and the jobDTO element as it was received.
    /// </summary>
    public class QuvoUpload
    {
        public int Id;
        public XElement Job;

        /// <summary>The text of one of the Job's members, or null when it is missing or nil.</summary>
        public string Member(string name)
        {
            return QuvoServer.ValueOf(Job.Element(QuvoServer.Model + name));
        }
    }

    /// <summary>
    /// Answers "POST /QuvoService.svc" with SOAPAction http://tempuri.org/IQuvoService/UploadQuvoDocument,
    /// as QuvoServiceClient sends it. The job's JobID must be one of the job numbers in jobs.txt in the
    /// data folder (one a line, '#' starts a comment; read on every request); any other gets a SOAP
    /// fault "Invalid job number: N". An accepted job is stored as uploads/ID.xml (the jobDTO element
    /// as received), its Document (the PDF) and WordDocument bytes as documents/ID.pdf and
    /// documents/ID.docx (or .doc), and the reply is ID: one above the highest id stored so far.
    /// </summary>
    public class QuvoServer : MiniHttpServer
    {
        public const string ServicePath = "/QuvoService.svc";
        public const string UploadAction = "http://tempuri.org/IQuvoService/UploadQuvoDocument";
        public static readonly XNamespace Model = "http://schemas.datacontract.org/2004/07/QuvoWCFService.Model";

        private readonly string _uploads;
        private readonly string _documents;
        private readonly object _lock = new object();
        private int _lastId;

        protected override string Name => "Quvo";

        public QuvoServer(int port, string dataFolder) : base(port)
        {
            if (string.IsNullOrEmpty(dataFolder)) throw new ArgumentException("The Quvo stand-in needs a data folder", nameof(dataFolder));
            JobsFile = Path.Combine(dataFolder, "jobs.txt");
            _uploads = Path.Combine(dataFolder, "uploads");
            _documents = Path.Combine(dataFolder, "documents");
            Directory.CreateDirectory(_uploads);
            Directory.CreateDirectory(_documents);
            _lastId = Directory.GetFiles(_uploads, "*.xml").Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var id) ? id : 0).DefaultIfEmpty(0).Max();
        }

        /// <summary>The file of known job numbers.</summary>
        public string JobsFile { get; }

        /// <summary>The address to give the connector as its WebServiceBaseAddress.</summary>
        public string BaseAddress => "http://127.0.0.1:" + Port + ServicePath;

        /// <summary>The folder that the documents of accepted jobs are written to.</summary>
        public string DocumentsFolder => _documents;

        /// <summary>Every job stored so far, in id order, read back from the uploads folder.</summary>
        public List<QuvoUpload> Uploads
        {
            get
            {
                lock (_lock)
                    return Directory.GetFiles(_uploads, "*.xml")
                        .Select(f => XElement.Load(f))
                        .Select(u => new QuvoUpload { Id = (int)u.Attribute("Id"), Job = u.Elements().First() })
                        .OrderBy(u => u.Id).ToList();
            }
        }

        protected override HttpReply Handle(HttpRequestData request)
        {
            string path = request.Target.StartsWith("http://") ? new Uri(request.Target).AbsolutePath : request.Target.Split('?')[0];
            if (request.Method != "POST" || !string.Equals(path, ServicePath, StringComparison.OrdinalIgnoreCase))
                return new HttpReply(404, "Not Found", "text/plain", "No such endpoint: " + request.Method + " " + path);

            string action = (request.Header("SOAPAction") ?? "").Trim('"');
            if (action != UploadAction)
                return Fault("The action '" + action + "' is not supported by this service");

            XElement job;
            try
            {
                job = XDocument.Parse(Encoding.UTF8.GetString(request.Body)).Root.Element(Soap + "Body")
                    .Element(Service + "UploadQuvoDocument").Element(Service + "jobDTO");
            }
            catch (Exception e)
            {
                return Fault("Unreadable UploadQuvoDocument request: " + e.Message);
            }
            if (job == null) return Fault("UploadQuvoDocument without a jobDTO");

            var upload = new QuvoUpload { Job = new XElement(job) };
            string jobNumber = upload.Member("JobID");
            if (!int.TryParse(jobNumber, out int jobId) || !KnownJobs().Contains(jobId))
                return Fault("Invalid job number: " + (jobNumber ?? "(none)"));

            byte[] pdf, word;
            try
            {
                pdf = Bytes(upload.Member("Document"));
                word = Bytes(upload.Member("WordDocument"));
            }
            catch (FormatException)
            {
                return Fault("Job " + jobId + ": Document or WordDocument is not Base64");
            }

            lock (_lock)
            {
                upload.Id = ++_lastId;
                new XElement("Upload", new XAttribute("Id", upload.Id), new XAttribute("Received", DateTime.UtcNow.ToString("o")), upload.Job)
                    .Save(Path.Combine(_uploads, upload.Id + ".xml"));
                if (pdf != null) File.WriteAllBytes(Path.Combine(_documents, upload.Id + ".pdf"), pdf);
                // A .docx is a zip ("PK"); anything else is taken for the older .doc format.
                if (word != null) File.WriteAllBytes(Path.Combine(_documents, upload.Id + (word.Length > 1 && word[0] == 'P' && word[1] == 'K' ? ".docx" : ".doc")), word);
            }
            var reply = new XElement(Service + "UploadQuvoDocumentResponse", new XElement(Service + "UploadQuvoDocumentResult", upload.Id));
            return Envelope(200, "OK", reply, "job " + jobId + " stored as upload " + upload.Id
                + (pdf == null ? "" : ", pdf " + pdf.Length + " bytes") + (word == null ? "" : ", word " + word.Length + " bytes"));
        }

        private HashSet<int> KnownJobs()
        {
            var jobs = new HashSet<int>();
            if (!File.Exists(JobsFile)) return jobs;
            foreach (string line in File.ReadAllLines(JobsFile))
            {
                string text = line.Split('#')[0].Trim();
                if (int.TryParse(text, out int job)) jobs.Add(job);
            }
            return jobs;
        }

        private static byte[] Bytes(string base64)
        {
            return string.IsNullOrEmpty(base64) ? null : Convert.FromBase64String(base64);
        }
    }
}
