// A stand-in SMTP server for local runs and tests (real SMTP servers are not available here).
using System;
using System.Threading;

namespace SmtpSink
{
    public static class Program
    {
        /// <summary>
        /// Arguments: the port (2525 when left out) and the mail folder ("mail"). Runs until Ctrl+C
        /// or the end of standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            string folder = args.Length > 1 ? args[1] : "mail";

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };

            using (var sink = new SmtpSink())
            {
                sink.Start(port, folder);
                Console.WriteLine("SmtpSink listening on 127.0.0.1:{0}, writing to {1}", port, System.IO.Path.GetFullPath(folder));

                // Reading standard input to its end lets a caller stop the sink by closing it.
                var reader = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    stop.Set();
                });
                reader.IsBackground = true;
                reader.Start();

                stop.WaitOne();
            }

            Console.WriteLine("SmtpSink stopped");
            return 0;
        }
    }
}
