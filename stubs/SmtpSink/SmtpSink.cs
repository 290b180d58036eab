// A stand-in SMTP server for local runs and tests (real SMTP servers are not available here).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using netDumbster.smtp;

namespace SmtpSink
{
    /// <summary>
    /// Accepts mail on 127.0.0.1 through netDumbster and writes each message, as received, to one
    /// .eml file in a folder.
    /// </summary>
    public class SmtpSink: IDisposable
    {
        private SimpleSmtpServer _server;
        private string _folder;
        private int _count;

        public void Start(int port, string folder)
        {
            _folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(_folder);

            // netDumbster listens on every address unless told otherwise.
            _server = Configuration.Configure()
                .WithAddress(IPAddress.Loopback)
                .WithPort(port)
                .Build();
            _server.MessageReceived += OnMessageReceived;
        }

        public void Stop()
        {
            if (_server != null)
            {
                _server.MessageReceived -= OnMessageReceived;
                _server.Stop();
                _server.Dispose();
                _server = null;
            }
        }

        /// <summary>
        /// Runs before the server answers the DATA command, so the file exists by the time the
        /// client's send returns.
        /// </summary>
        private void OnMessageReceived(object sender, MessageReceivedArgs e)
        {
            SmtpMessage message = e.Message;
            DateTime now = DateTime.Now;
            int number = Interlocked.Increment(ref _count);
            string path = Path.Combine(_folder, now.ToString("yyyyMMdd-HHmmss-fff") + "-" + number + ".eml");

            // The data is the message as the client sent it, after a Received header that
            // netDumbster puts first.
            File.WriteAllText(path, message.Data, new UTF8Encoding(false));

            string to = string.Join(", ", message.ToAddresses.Select(a => a.ToString()));
            Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss} from {1} to {2} subject \"{3}\" -> {4}",
                now, message.FromAddress, to, message.Subject, path);

            // The file is the record, so the server's in-memory copy is not kept.
            ((SimpleSmtpServer)sender).ClearReceivedEmail();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
