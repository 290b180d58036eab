/*
 * Starts the exporter in two ways and checks that each stops. The first test runs the built
 * executable under mono with redirected input and output. It reads output up to the start line,
 * closes standard input to end the run, and checks the exit code and logged lines. The second test
 * starts an FpExportManager with no system keys and waits for it to stop on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Priveno.Net.Fp.Exporter;
using Xunit;

namespace Exporter.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartsFromItsConfigPrintsItsLogAndStopsAtTheEndOfInput()
        {
            // Needs mono on the PATH; the program runs in the test output folder and takes its
            // configuration from there.
            Process program = Process.Start(new ProcessStartInfo("mono", "Priveno.Net.Fp.Exporter.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            StringBuilder output = new StringBuilder();
            string line;
            // The line containing "Starting export process" is consumed but not appended, so it is
            // missing from output.
            while ((line = program.StandardOutput.ReadLine()) != null && !line.Contains("Starting export process"))
            {
                output.AppendLine(line);
            }

            // Closing standard input is the end of input that the program stops on.
            program.StandardInput.Close();
            output.Append(program.StandardOutput.ReadToEnd());

            Assert.True(program.WaitForExit(60000));
            Assert.Equal(0, program.ExitCode);
            // The expected address and system keys come from the configuration in the output
            // folder.
            Assert.Contains(" Event BIG URL: http://127.0.0.1:5080/api/", output.ToString());
            Assert.Contains(" Event SysKeys: demo", output.ToString());
            Assert.EndsWith(" Event All export processes stopped.", output.ToString().TrimEnd());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void WithoutSystemKeysTheLoopEndsOnItsOwn(string systemKeys)
        {
            FpExportManager manager = new FpExportManager("", systemKeys, "", "", "", "", "", "", "");
            List<string> log = new List<string>();
            manager.RaiseLogEntryEvent += (sender, e) => { lock (log) { log.Add(e.LogItem.LogText); } };
            manager.Start();

            // Each wait allows 10 s: first for the "Starting.." entry, then for the manager to
            // stop without Stop being called.
            Assert.True(SpinWait.SpinUntil(() => { lock (log) { return log.Contains("Starting.."); } }, 10000));
            Assert.True(SpinWait.SpinUntil(() => manager.IsStopped, 10000));
        }
    }
}
