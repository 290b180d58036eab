// Stand-in for the Pentip SOAP service (records-service.example/PentipService.svc), reached as an HTTP forward proxy: InsertNichePerson, UpdateNichePerson.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace AfisServices
{
    public class PentipPerson
    {
        public int PersonId;
        public string FirstName;
        public string LastName;
        public string AfisId;
    }

    /// <summary>
    /// Clients set http_proxy=http://127.0.0.1:Port and send "POST http://records-service.example/PentipService.svc"
    /// as SOAP 1.1 (BasicHttpBinding). InsertNichePerson stores the PersonDTO with a new PersonId,
    /// UpdateNichePerson replaces the stored one with that PersonId (so it records the AfisId); both
    /// answer the PersonDTO as stored. Other operations get a SOAP fault, other hosts a 502. People
    /// are kept in memory and, with a data folder, in pentip-people.xml there.
    /// </summary>
    public class PentipProxy : MiniHttpServer
    {
        public const string ServiceHost = "records-service.example";
        public const string ServicePath = "/PentipService.svc";
        private static readonly XNamespace Model = "http://schemas.datacontract.org/2004/07/WCFPentip.PrivenoPentipWS.Model";
        private const string ActionPrefix = "http://tempuri.org/IPentipService/";

        // PersonId -> the PersonDTO's members, in the order the data contract writes them.
        private readonly SortedDictionary<int, XElement[]> _people = new SortedDictionary<int, XElement[]>();
        private readonly string _dataFile;

        protected override string Name => "Pentip";

        public PentipProxy(int port, string dataFolder) : base(port)
        {
            if (string.IsNullOrEmpty(dataFolder)) return;
            Directory.CreateDirectory(dataFolder);
            _dataFile = Path.Combine(dataFolder, "pentip-people.xml");
            if (!File.Exists(_dataFile)) return;
            foreach (var person in XDocument.Load(_dataFile).Root.Elements("Person"))
                _people[(int)person.Element(Model + "PersonId")] = person.Elements().ToArray();
        }

        public List<PentipPerson> People
        {
            get
            {
                lock (_people)
                    return _people.Select(p => new PentipPerson
                    {
                        PersonId = p.Key,
                        FirstName = Member(p.Value, "FirstName"),
                        LastName = Member(p.Value, "LastName"),
                        AfisId = Member(p.Value, "AfisId")
                    }).ToList();
            }
        }

        protected override HttpReply Handle(HttpRequestData request)
        {
            var uri = request.Target.StartsWith("http://") ? new Uri(request.Target) : new Uri("http://" + request.Header("Host") + request.Target);
            if (!string.Equals(uri.Host, ServiceHost, StringComparison.OrdinalIgnoreCase))
                return new HttpReply(502, "Bad Gateway", "text/plain", "This proxy serves only " + ServiceHost, "not " + ServiceHost);
            if (uri.AbsolutePath != ServicePath || request.Method != "POST")
                return new HttpReply(404, "Not Found", "text/plain", "No such endpoint: " + request.Method + " " + uri.AbsolutePath);

            string action = (request.Header("SOAPAction") ?? "").Trim('"');
            string operation = action.StartsWith(ActionPrefix) ? action.Substring(ActionPrefix.Length) : action;
            XElement call;
            try
            {
                call = XDocument.Parse(Encoding.UTF8.GetString(request.Body)).Root.Element(Soap + "Body").Elements().First();
            }
            catch (Exception e)
            {
                return Fault("Unreadable SOAP request: " + e.Message);
            }
            if (call.Name != Service + operation)
                return Fault("SOAPAction " + action + " does not match body element " + call.Name.LocalName);

            var person = call.Element(Service + "person");
            if ((operation != "InsertNichePerson" && operation != "UpdateNichePerson") || person == null)
                return Fault("Unknown operation: " + action);

            var members = person.Elements().Select(e => new XElement(e)).ToArray();
            var personId = members.FirstOrDefault(e => e.Name == Model + "PersonId");
            if (personId == null) return Fault("PersonDTO without PersonId");
            lock (_people)
            {
                if (operation == "InsertNichePerson")
                {
                    personId.Value = (_people.Count == 0 ? 1 : _people.Keys.Max() + 1).ToString();
                }
                else if (!_people.ContainsKey((int)personId))
                {
                    return Fault("No person with PersonId " + (int)personId);
                }
                _people[(int)personId] = members;
                Save();
            }
            var reply = new XElement(Service + operation + "Response",
                new XElement(Service + operation + "Result",
                    new XAttribute(XNamespace.Xmlns + "a", Model), new XAttribute(XNamespace.Xmlns + "i", Xsi), members));
            return Envelope(200, "OK", reply, "PersonId " + (int)personId + ", AfisId " + (Member(members, "AfisId") ?? "none"));
        }

        private static string Member(XElement[] members, string name)
        {
            return ValueOf(members.FirstOrDefault(e => e.Name == Model + name));
        }

        private void Save()
        {
            if (_dataFile == null) return;
            new XElement("People", new XAttribute(XNamespace.Xmlns + "a", Model), new XAttribute(XNamespace.Xmlns + "i", Xsi), _people.Values.Select(p => new XElement("Person", p))).Save(_dataFile);
        }
    }
}
