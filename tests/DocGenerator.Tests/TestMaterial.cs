using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Priveno.Net.Fp.Exporter.DocGeneration.Tests
{
    /// <summary>Forms built by the core's FpFormBuilder, as a BIG task describes them.</summary>
    public static class Forms
    {
        public const string SubFormName = "VisitLog";

        static Forms()
        {
            FpIdServer.Initialize(new FpDateTimeProvider(), 1);
        }

        /// <summary>
        /// A "Visit" form: text, Yes/No, embedded image, an empty text field and a sub-form field
        /// with one sub-form (built in the same state as the form).
        /// </summary>
        public static IFpExportForm Visit(string photoBase64)
        {
            ApiNewTaskDetails subTask = new ApiNewTaskDetails
            {
                TaskName = SubFormName,
                TaskDescription = "Calls made",
                Fields = new List<ApiField> { new ApiField { Type = "Text", DictName = "Log.Entry", FieldName = "Entry", Text = "First call" } }
            };
            ApiNewTaskDetails task = new ApiNewTaskDetails
            {
                TaskName = "Visit",
                TaskDescription = "A visit",
                Fields = new List<ApiField>
                {
                    new ApiField { Type = "Text", DictName = "Visit.Visitor", FieldName = "Visitor", Text = "Grace Hopper" },
                    new ApiField { Type = "YesNo", DictName = "Visit.Consent", FieldName = "Consent", Text = "1" },
                    new ApiField { Type = "ImageEmbedded", DictName = "Visit.Photo", FieldName = "Photo", ImageType = "png", ImageBase64 = photoBase64 },
                    new ApiField { Type = "Text", DictName = "Visit.Town", FieldName = "Town", Text = "" },
                    new ApiField { Type = "SubForm", DictName = "Visit.Visits", FieldName = "Visits", SubTask = subTask }
                }
            };
            IFpForm form = new FpFormBuilder().CreateSimpleForm(task, FpIdServer.GetRandomDecimalId(), FormState.Completed,
                "user", "User One", "user@example.org", new FpDateTimeProvider(), new FpCryptoCompClient256(), "device", 0, 0, 0);
            return (IFpExportForm)form;
        }

        /// <summary>A 40 x 20 PNG (landscape), made with System.Drawing.</summary>
        public static byte[] Png()
        {
            using (Bitmap bitmap = new Bitmap(40, 20))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }

    /// <summary>Writes .docx templates and reads saved documents, with DocumentFormat.OpenXml only.</summary>
    public static class Docx
    {
        /// <summary>One paragraph per entry; each entry is the texts of its runs.</summary>
        public static void Write(string path, params string[][] paragraphs)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = doc.AddMainDocumentPart();
                W.Body body = new W.Body();
                foreach (string[] runs in paragraphs)
                {
                    W.Paragraph p = new W.Paragraph();
                    for (int i = 0; i < runs.Length; i++)
                    {
                        W.Run run = new W.Run();
                        // Every other run bold, as Word splits runs where the formatting changes.
                        if (i % 2 == 1)
                            run.AppendChild(new W.RunProperties(new W.Bold()));
                        run.AppendChild(new W.Text(runs[i]) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
                        p.AppendChild(run);
                    }
                    body.AppendChild(p);
                }
                body.AppendChild(new W.SectionProperties());
                main.Document = new W.Document(body);
            }
        }

        /// <summary>The text of each body paragraph, as read back from the saved package.</summary>
        public static List<string> Paragraphs(string path)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Open(path, false))
            {
                return doc.MainDocumentPart.Document.Body.Elements<W.Paragraph>()
                    .Select(p => string.Concat(p.Descendants<W.Text>().Select(t => t.Text))).ToList();
            }
        }
    }

    /// <summary>A fresh folder under the temp folder, deleted on Dispose.</summary>
    public sealed class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DocGeneratorTests-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
