/*
 * Starts the sink on a free loopback port and waits for its readiness line. Exposes the port,
 * folder and stored .eml files to tests, and on disposal shuts the process down and deletes the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace SendMailer.Tests
{
    /// <summary>
    /// The SMTP sink stand-in (stubs/SmtpSink, on the SDK's runtime) run as its own process on a
    /// free 127.0.0.1 port, writing to a temporary folder.
    /// </summary>
    public sealed class SmtpSinkProcess : IDisposable
    {
        private readonly Process _process;

        public SmtpSinkProcess()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Folder = Path.Combine(Path.GetTempPath(), "smtp-sink-" + Guid.NewGuid().ToString("N"));

            string binDir = AppDomain.CurrentDomain.BaseDirectory;
            // The bin directory's parent names the build configuration, e.g. bin/Debug/net10.0/
            // gives Debug, so the sink comes from the matching build.
            string configuration = new DirectoryInfo(binDir).Parent.Name;
            string dll = Path.GetFullPath(Path.Combine(binDir, "../../../../../stubs/SmtpSink/bin", configuration, "net10.0/SmtpSink.dll"));
            _process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Port + " \"" + Folder + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            string line;
            // Blocks until a line containing 'listening' appears or the output ends, so the
            // constructor returns only once the sink reports it is listening.
            while ((line = _process.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
            {
            }
        }

        public int Port { get; }

        public string Folder { get; }

        /// <summary>
        /// Empty when the sink has not created the folder yet.
        /// </summary>
        public string[] Messages => Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.eml") : new string[0];

        public void Dispose()
        {
            // Standard input is closed first; the process then gets 10 seconds to exit before it
            // is killed.
            _process.StandardInput.Close();
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
