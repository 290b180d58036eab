using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Threading;

namespace Priveno.Net.Fp.Exporter
{
    /// <summary>
    /// Starts the exporter with the nine settings of the exe's config, prints each log entry it
    /// raises, and stops it on Ctrl+C or at the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            FpExportManager manager = new FpExportManager(settings["BigBaseUrl"], settings["SystemKeys"], settings["GoogleEmail"], settings["GooglePrivateKey"],
                settings["MicrosoftClientSecret"], settings["ProxyServer"], settings["ProxyPort"], settings["ProxyAccount"], settings["ProxyPassword"]);
            manager.RaiseLogEntryEvent += (sender, e) => Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + e.LogItem.EntryType + " " + e.LogItem.LogText);

            ManualResetEvent stopRequested = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopRequested.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stopRequested.Set(); }) { IsBackground = true }.Start();

            manager.Start();
            stopRequested.WaitOne();
            manager.Stop();
            while (!manager.IsStopped)
            {
                Thread.Sleep(200);
            }
        }
    }
}
