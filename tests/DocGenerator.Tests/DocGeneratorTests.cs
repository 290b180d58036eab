using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Words;
using Aspose.Words.Replacing;
using DocumentFormat.OpenXml.Packaging;
using Priveno.Net.Fp.Tests;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Priveno.Net.Fp.Exporter.DocGeneration.Tests
{
    /// <summary>
    /// The template filling that DocGenerator.CreateDocument does after its licence check (its
    /// private EditDocument, then RemoveUnusedPlaceholders), run once on a template made here and a
    /// form built by the core; the result is saved as .docx and read back with OpenXml.
    /// </summary>
    public sealed class FilledTemplate : IDisposable
    {
        public readonly TempFolder Folder = new TempFolder();
        public readonly byte[] Png = Forms.Png();
        public readonly TestExportResources Resources = new TestExportResources();
        public readonly List<string> AfterFilling;
        public readonly List<string> Saved;
        public readonly string SavedPath;

        public FilledTemplate()
        {
            Docx.Write(Folder.File("Visit.docx"),
                new[] { "Form: {!FORMNAME!}" },
                // Split as Word splits a placeholder that was typed over formatting changes.
                new[] { "Visitor: {!", "Visi", "tor|FT", "XT!}" },
                new[] { "Consent: {!Consent|FTXT!}" },
                new[] { "Photo: {!Photo|EMBD|100!}" },
                new[] { "Town: {!Town|FTXT!}" },
                new[] { "Visits: {!Visits|SFRM!}" },
                new[] { "Notes: none, {!Remarks|FTXT!}" });
            // The sub-form's own template, which CreateDocument would open for it once past the licence check.
            Docx.Write(Folder.File(Forms.SubFormName + ".docx"), new[] { "Sub-form body {!Entry|FTXT!}" });

            IFpExportForm form = Forms.Visit(Convert.ToBase64String(Png));
            Document doc = new Document(Folder.File("Visit.docx"));

            // As DocGenerator.EditDocument, with abandoned sub-forms exported, so the Completed
            // sub-form is handed to DocGenerator.CreateDocument.
            ReplaceEvaluator evaluator = new ReplaceEvaluator(new DocumentBuilder(doc), form, Resources, Folder.Path, true, null, "Ja,Nein", "");
            doc.Range.Replace(new Regex(@"{!(.*?)!}"), "", new FindReplaceOptions { Direction = FindReplaceDirection.Backward, ReplacingCallback = evaluator });
            AfterFilling = doc.GetChildNodes(NodeType.Paragraph, true).Select(p => p.ToString(SaveFormat.Text).TrimEnd('\r', '\n')).ToList();

            // As DocGenerator.RemoveUnusedPlaceholders.
            doc.Range.Replace(new Regex(@"( |, |){!(.*?)!}"), "", new FindReplaceOptions { Direction = FindReplaceDirection.Backward, ReplacingCallback = new ReplaceEvaluatorUnused(new DocumentBuilder(doc)) });

            SavedPath = Folder.File("Visit-filled.docx");
            doc.Save(SavedPath, SaveFormat.Docx);
            Saved = Docx.Paragraphs(SavedPath);
        }

        public void Dispose() => Folder.Dispose();
    }

    public class TemplateFillingTests : IClassFixture<FilledTemplate>
    {
        private readonly FilledTemplate _filled;

        public TemplateFillingTests(FilledTemplate filled)
        {
            _filled = filled;
        }

        [Fact]
        public void SavedDocumentHoldsTheFormValuesAndNoPlaceholders()
        {
            Assert.Equal(new[]
            {
                "Form: Visit",              // form property, via GetFormProperty("FORMNAME")
                "Visitor: Grace Hopper",    // field text, placeholder split over four runs
                "Consent: Ja",              // Yes/No field, "Yes" translated by "Ja,Nein"
                "Photo: ",                  // the image goes here, in a paragraph of its own ...
                "",                         // ... before the placeholder's, left empty
                "Town:",                    // empty field: marker, then blanked with the space before it
                "Visits:",                  // sub-form refused (below), then blanked
                "Notes: none"               // unknown field, blanked with the ", " before it
            }, _filled.Saved);
        }

        [Fact]
        public void EmbeddedImageIsSavedAsAnInlineDrawingOfThePngSizedToTheFlag()
        {
            using (WordprocessingDocument saved = WordprocessingDocument.Open(_filled.SavedPath, false))
            {
                MainDocumentPart main = saved.MainDocumentPart;
                W.Paragraph photo = main.Document.Body.Elements<W.Paragraph>().Single(p => p.InnerText.StartsWith("Photo:"));
                DW.Inline inline = Assert.Single(photo.Descendants<DW.Inline>());
                // {!Photo|EMBD|100!} on a 40 x 20 image: 100 pt wide, 50 pt high, in EMU.
                Assert.Equal(100L * 12700, inline.Extent.Cx.Value);
                Assert.Equal(50L * 12700, inline.Extent.Cy.Value);

                A.Blip blip = Assert.Single(photo.Descendants<A.Blip>());
                ImagePart image = (ImagePart)main.GetPartById(blip.Embed.Value);
                Assert.Equal("image/png", image.ContentType);
                using (Stream stream = image.GetStream())
                using (Image png = Image.FromStream(stream))
                    Assert.Equal(new Size(40, 20), png.Size);
            }
        }

        [Fact]
        public void SubFormIsRefusedAtTheLicenceCheckAndItsPlaceholderLeftForTheUnusedPass()
        {
            // DocGenerator.CreateDocument for the sub-form throws at License.SetLicense; the
            // evaluator swallows it and skips the match, so the placeholder stays as written (not
            // even the removal marker) and nothing of the sub-form's template is inserted.
            Assert.Contains("Visits: {!Visits|SFRM!}", _filled.AfterFilling);
            Assert.DoesNotContain(_filled.AfterFilling, p => p.Contains("Sub-form body") || p.Contains("First call"));
            Assert.Contains("Visits:", _filled.Saved);
        }

        [Fact]
        public void FillingLeavesRemovalMarkersAndUnknownPlaceholdersThatTheUnusedPassBlanks()
        {
            Assert.Contains("Town: {!UNUSED_FOR_REMOVAL|XXXX!}", _filled.AfterFilling);
            Assert.Contains("{!UNUSED_FOR_REMOVAL|XXXX!}", _filled.AfterFilling);
            Assert.Contains("Notes: none, {!Remarks|FTXT!}", _filled.AfterFilling);
            Assert.DoesNotContain(_filled.Saved, p => p.Contains("{!") || p.Contains("!}"));
        }
    }

    public class CreateDocumentLicenceTests
    {
        [Fact]
        public void CreateDocumentIsRefusedAtTheLicenceCheckAndProducesNoDocument()
        {
            using (TempFolder folder = new TempFolder())
            {
                string template = folder.File("Visit.docx");
                Docx.Write(template, new[] { "Form: {!FORMNAME!}" });
                byte[] before = File.ReadAllBytes(template);
                IFpExportForm form = Forms.Visit(Convert.ToBase64String(Forms.Png()));
                TestExportResources resources = new TestExportResources();

                InvalidOperationException refused = Assert.Throws<InvalidOperationException>(() =>
                    new DocGenerator().CreateDocument(resources, form, "Visit", folder.Path, true, true, null, "Ja,Nein", "", false));

                Assert.Contains("No Aspose.Words licence is available", refused.Message);
                Assert.Contains("Aspose.Words.lic", refused.Message);
                // Refused before anything else: no resource asked for, no file written, template untouched.
                Assert.Equal(0, resources.Calls);
                Assert.Equal(new[] { template }, Directory.GetFiles(folder.Path));
                Assert.Equal(before, File.ReadAllBytes(template));
            }
        }
    }
}
