// Stand-in host: runs the AFIS matcher and Pentip stand-ins on 127.0.0.1 (ports and data folder from App.config) until Ctrl+C or end of input.
using System;
using System.Configuration;
using System.Threading;

namespace AfisServices
{
    public static class Program
    {
        public static int Main()
        {
            var settings = ConfigurationManager.AppSettings;
            // A relative data folder is taken from the program's own folder; empty keeps everything in memory.
            string dataFolder = string.IsNullOrEmpty(settings["DataFolder"]) ? null : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["DataFolder"]);
            var matcher = new AfisMatcher(int.Parse(settings["MatcherPort"]), dataFolder) { Log = Console.Out };
            var pentip = new PentipProxy(int.Parse(settings["PentipPort"]), dataFolder) { Log = Console.Out };
            matcher.Start();
            pentip.Start();
            Console.WriteLine($"AFIS matcher: APIURL=http://127.0.0.1:{matcher.Port}/");
            Console.WriteLine($"Pentip: http_proxy=http://127.0.0.1:{pentip.Port} no_proxy=127.0.0.1,localhost");

            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.WaitOne();
            matcher.Stop();
            pentip.Stop();
            return 0;
        }
    }
}
