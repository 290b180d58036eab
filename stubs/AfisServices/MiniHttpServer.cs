// Stand-in helper: a minimal HTTP/1.1 server on 127.0.0.1 (TcpListener) shared by the AFIS matcher, Pentip and Quvo stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace AfisServices
{
    public class HttpRequestData
    {
        public string Method;
        public string Target;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body;

        public string Header(string name) => Headers.TryGetValue(name, out var value) ? value : null;
    }

    public class HttpReply
    {
        public int Status;
        public string Reason;
        public string ContentType;
        public byte[] Body;
        public string Note;

        public HttpReply(int status, string reason, string contentType, string body, string note = null)
        {
            Status = status;
            Reason = reason;
            ContentType = contentType;
            Body = Encoding.UTF8.GetBytes(body);
            Note = note;
        }
    }

    /// <summary>
    /// Accepts connections on 127.0.0.1 only, reads requests (Content-Length or chunked bodies,
    /// Expect: 100-continue) and keeps connections alive; Port 0 picks a free port, read back after Start.
    /// </summary>
    public abstract class MiniHttpServer
    {
        protected static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Service = "http://tempuri.org/";
        public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// The text of a data-contract member, or null when it is missing or nil.
        /// </summary>
        public static string ValueOf(XElement member)
        {
            return member == null || (bool?)member.Attribute(Xsi + "nil") == true ? null : member.Value;
        }

        /// <summary>
        /// A SOAP 1.1 envelope around the content, as the SOAP stand-ins answer.
        /// </summary>
        protected static HttpReply Envelope(int status, string reason, XElement content, string note)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content));
            return new HttpReply(status, reason, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting), note);
        }

        protected static HttpReply Fault(string message)
        {
            return Envelope(500, "Internal Server Error", new XElement(Soap + "Fault",
                new XElement("faultcode", "s:Client"),
                new XElement("faultstring", new XAttribute(XNamespace.Xml + "lang", "en-US"), message)), "fault: " + message);
        }

        private TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public int Port { get; private set; }
        public TextWriter Log { get; set; }
        protected abstract string Name { get; }

        protected MiniHttpServer(int port)
        {
            Port = port;
        }

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = Name }.Start();
        }

        public void Stop()
        {
            _listener?.Stop();
            lock (_clients)
            {
                foreach (var client in _clients) client.Close();
                _clients.Clear();
            }
        }

        protected abstract HttpReply Handle(HttpRequestData request);

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (_clients) _clients.Add(client);
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var input = new BufferedStream(stream);
                HttpRequestData request;
                while ((request = ReadRequest(input, stream)) != null)
                {
                    HttpReply reply;
                    try { reply = Handle(request); }
                    catch (Exception e) { reply = new HttpReply(500, "Internal Server Error", "text/plain", e.Message, e.Message); }
                    Log?.WriteLine($"{Name}: {request.Method} {request.Target} -> {reply.Status}{(reply.Note == null ? "" : " " + reply.Note)}");
                    var head = $"HTTP/1.1 {reply.Status} {reply.Reason}\r\nContent-Type: {reply.ContentType}\r\nContent-Length: {reply.Body.Length}\r\n\r\n";
                    var headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(reply.Body, 0, reply.Body.Length);
                    if (string.Equals(request.Header("Connection"), "close", StringComparison.OrdinalIgnoreCase)) break;
                }
            }
            catch (Exception) { }
            finally
            {
                lock (_clients) _clients.Remove(client);
                client.Close();
            }
        }

        private static HttpRequestData ReadRequest(Stream input, Stream output)
        {
            string line = ReadLine(input);
            while (line == "") line = ReadLine(input);
            if (line == null) return null;
            var parts = line.Split(' ');
            if (parts.Length != 3) throw new InvalidDataException("Bad request line: " + line);
            var request = new HttpRequestData { Method = parts[0], Target = parts[1] };
            while (!string.IsNullOrEmpty(line = ReadLine(input)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (string.Equals(request.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
            {
                var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                output.Write(cont, 0, cont.Length);
            }
            var body = new MemoryStream();
            if (string.Equals(request.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase))
            {
                int size;
                while ((size = Convert.ToInt32(ReadLine(input).Split(';')[0].Trim(), 16)) > 0)
                {
                    Copy(input, body, size);
                    ReadLine(input);
                }
                while (!string.IsNullOrEmpty(ReadLine(input))) { }
            }
            else if (request.Header("Content-Length") != null)
            {
                Copy(input, body, int.Parse(request.Header("Content-Length")));
            }
            request.Body = body.ToArray();
            return request;
        }

        private static void Copy(Stream input, Stream body, int count)
        {
            var buffer = new byte[8192];
            while (count > 0)
            {
                int read = input.Read(buffer, 0, Math.Min(buffer.Length, count));
                if (read <= 0) throw new EndOfStreamException();
                body.Write(buffer, 0, read);
                count -= read;
            }
        }

        private static string ReadLine(Stream input)
        {
            var line = new StringBuilder();
            int b;
            while ((b = input.ReadByte()) != -1)
            {
                if (b == '\n') return line.ToString().TrimEnd('\r');
                line.Append((char)b);
            }
            return line.Length == 0 ? null : line.ToString();
        }
    }
}
