// Stand-in for the BIG server (not available here): starts the REST API replacement on 127.0.0.1.
using System;
using System.Configuration;
using System.IO;
using System.Threading;

namespace BigServer
{
    public static class Program
    {
        /// <summary>
        /// Port and data folder come from the config; a first argument names another data folder.
        /// A relative folder is taken from the program's own folder.
        /// Runs until Ctrl+C or the end of input.
        /// </summary>
        public static void Main(string[] args)
        {
            string dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["DataFolder"]);
            BigServer server = new BigServer(int.Parse(ConfigurationManager.AppSettings["Port"]), dataFolder);
            server.Start();

            ManualResetEvent stopRequested = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopRequested.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stopRequested.Set(); }) { IsBackground = true }.Start();
            stopRequested.WaitOne();
            server.Stop();
        }
    }
}
