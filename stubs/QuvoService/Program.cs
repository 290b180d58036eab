// Stand-in host: runs the Quvo SOAP service stand-in on 127.0.0.1 (port and data folder from App.config) until Ctrl+C or end of input.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace QuvoService
{
    public static class Program
    {
        public static int Main()
        {
            var settings = ConfigurationManager.AppSettings;
            // A relative data folder is taken from the program's own folder.
            string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["DataFolder"] ?? "quvo-data");
            var quvo = new QuvoServer(int.Parse(settings["Port"]), dataFolder) { Log = Console.Out };
            quvo.Start();
            Console.WriteLine($"Quvo service: WebServiceBaseAddress={quvo.BaseAddress} (job numbers from {quvo.JobsFile})");

            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.WaitOne();
            quvo.Stop();
            return 0;
        }
    }
}
