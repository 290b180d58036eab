// Stand-in for Aspose.Words (paid licence, not available here): only the members this project calls, on DocumentFormat.OpenXml.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Aspose.Words
{
    /// <summary>
    /// Formats other than .docx are made by LibreOffice (soffice, Debian package libreoffice-writer)
    /// and, for TIFF, Ghostscript (gs, Debian package ghostscript) from LibreOffice's PDF.
    /// </summary>
    internal static class ExternalTools
    {
        private const int TimeoutMilliseconds = 300000;

        internal static void Save(Document doc, string fileName, SaveFormat saveFormat)
        {
            string target = Path.GetFullPath(fileName);
            string dir = CreateTempDirectory();
            try
            {
                string docx = Path.Combine(dir, "document.docx");
                doc.SaveDocx(docx);
                string converted = ConvertWithLibreOffice(dir, docx, saveFormat == SaveFormat.Doc ? "doc" : "pdf");
                if (saveFormat == SaveFormat.Tiff)
                {
                    Run("gs", "ghostscript", dir, "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=tiffg4 -r200 -sOutputFile="
                        + Quote(target) + " " + Quote(converted));
                    if (!File.Exists(target))
                        throw new InvalidOperationException("Ghostscript did not write " + target + ".");
                }
                else
                {
                    File.Copy(converted, target, true);
                }
            }
            finally
            {
                DeleteTempDirectory(dir);
            }
        }

        /// <summary>A binary Word file (.doc, .dot) read as .docx.</summary>
        internal static byte[] ConvertToDocx(string fileName)
        {
            string dir = CreateTempDirectory();
            try
            {
                string input = Path.Combine(dir, "template" + Path.GetExtension(fileName));
                File.Copy(fileName, input);
                return File.ReadAllBytes(ConvertWithLibreOffice(dir, input, "docx"));
            }
            finally
            {
                DeleteTempDirectory(dir);
            }
        }

        private static string ConvertWithLibreOffice(string dir, string input, string format)
        {
            // A profile of its own, so a LibreOffice already running elsewhere does not take the job.
            string profile = new Uri(Path.Combine(dir, "profile")).AbsoluteUri;
            Run("soffice", "libreoffice-writer", dir, "--headless --norestore -env:UserInstallation=" + profile
                + " --convert-to " + format + " --outdir " + Quote(dir) + " " + Quote(input));
            string output = Path.Combine(dir, Path.GetFileNameWithoutExtension(input) + "." + format);
            if (!File.Exists(output))
                throw new InvalidOperationException("LibreOffice did not convert " + Path.GetFileName(input) + " to " + format + ".");
            return output;
        }

        private static void Run(string tool, string debianPackage, string dir, string arguments)
        {
            string path = Find(tool);
            if (path == null)
            {
                throw new InvalidOperationException("Cannot convert the document: the program '" + tool
                    + "' was not found on the PATH (Debian package " + debianPackage + ").");
            }
            ProcessStartInfo info = new ProcessStartInfo(path, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true,
                WorkingDirectory = dir
            };
            using (Process process = Process.Start(info))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                Task<string> error = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(TimeoutMilliseconds))
                {
                    process.Kill();
                    throw new InvalidOperationException(tool + " did not finish within " + TimeoutMilliseconds / 1000 + " seconds.");
                }
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(tool + " failed with exit code " + process.ExitCode + ": "
                        + error.Result.Trim() + " " + output.Result.Trim());
                }
            }
        }

        private static string Find(string tool)
        {
            foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
            {
                foreach (string name in new[] { tool, tool + ".exe" })
                {
                    string candidate = dir.Length == 0 ? null : Path.Combine(dir, name);
                    if (candidate != null && File.Exists(candidate))
                        return candidate;
                }
            }
            return null;
        }

        private static string Quote(string argument)
        {
            return "\"" + argument + "\"";
        }

        private static string CreateTempDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "aspose-words-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static void DeleteTempDirectory(string dir)
        {
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
