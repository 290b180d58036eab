/*
 * Tests the QualaTo connector against an in-process QuvoServer and an SMTP sink, both shared by
 * every test in the class through the fixture. Each test builds an issued Surveillance Log form.
 * It then creates an assignment with settings and field mappings, initializes a new QualaTo
 * connector, and calls InitiateExport once. Assertions check the returned item, the jobs the
 * QuvoServer recorded in Uploads, or the mail that reached the sink. Because both services are
 * shared, tests compare the upload count with the count taken at their start, and they find mail
 * by the exporting user's address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using QuvoService;
using SendMailer.Tests;
using Priveno.Net.Fp.Tests;
using Xunit;

namespace Priveno.Net.Fp.Exporter.QualaTo.Tests
{
    /// <summary>
    /// The Quvo stand-in, in process on a free 127.0.0.1 port with a temporary data folder that knows
    /// jobs 1001 to 1003, and the SMTP sink stand-in, for the whole class.
    /// </summary>
    public class QualaToServicesFixture : IDisposable
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "quvo-tests-" + Guid.NewGuid().ToString("N"));
        public readonly QuvoServer Quvo;
        public readonly SmtpSinkProcess Sink = new SmtpSinkProcess();

        public QualaToServicesFixture()
        {
            Directory.CreateDirectory(DataFolder);
            // The first line is a comment, followed by three job numbers. The tests use 1002 and
            // 1003 as listed jobs and 4242 as an unlisted one.
            File.WriteAllLines(Path.Combine(DataFolder, "jobs.txt"), new[] { "# known jobs", "1001", "1002", "1003" });
            // Port 0 lets the server choose a port; tests reach it through Quvo.BaseAddress.
            Quvo = new QuvoServer(0, DataFolder);
            Quvo.Start();
        }

        public void Dispose()
        {
            // The server is stopped before its data folder is deleted.
            Quvo.Stop();
            Sink.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }

    public class QualaToConnectorTests : IClassFixture<QualaToServicesFixture>
    {
        private readonly QualaToServicesFixture _services;
        private readonly TestExportResources _resources = new TestExportResources();

        /// <summary>
        /// Runs once for the class, before any form here is built.
        /// </summary>
        static QualaToConnectorTests()
        {
            FpIdServer.Initialize(new FpDateTimeProvider(), 1);
        }

        public QualaToConnectorTests(QualaToServicesFixture services)
        {
            _services = services;
        }

        [Fact]
        public void IssuedSurveillanceLogIsSentToQuvoAsAJobBuiltThroughTheMappings()
        {
            // Uploads accumulates across the class's tests, so success is measured as exactly one
            // more upload than before.
            int before = _services.Quvo.Uploads.Count;

            IFpExportItem item = Export(SurveillanceLog("1002", "officer@example.org"));

            Assert.Equal(ExportOutcomeStatus.Success, item.OutcomeStatus);
            Assert.Equal("OK", item.LogText);
            QuvoUpload upload = _services.Quvo.Uploads.Last();
            Assert.Equal(before + 1, _services.Quvo.Uploads.Count);
            Assert.True(upload.Id > 0);
            Assert.Equal("1002", upload.Member("JobID"));
            // The form's value has surrounding spaces, and the expected member value is trimmed.
            Assert.Equal("John Smith", upload.Member("SubjectsName"));
            Assert.Equal("2026-03-14T09:30:00", upload.Member("LogDate"));
            Assert.Equal("Blue jacket", upload.Member("SubjectsClothing"));
            // The form holds "Yes" and "No"; the job is expected to carry "true" and "false".
            Assert.Equal("true", upload.Member("DirectVisual"));
            Assert.Equal("false", upload.Member("SubjectSighted"));
            // Expects three "label : value" lines, each ending in a line feed; "\r\n" is
            // normalized so the check holds with either line ending.
            Assert.Equal("Distance Subject Walked : 200 m\nID Confirmed : Yes\nMethod of Identificaton : Facial\n", upload.Member("Witness").Replace("\r\n", "\n"));
            Assert.Equal("User One", upload.Member("OperativesName"));
            // Expects the operatives in this order: the exporting user's name from the form, then
            // the SecondOperative value.
            var operatives = upload.Job.Element(QuvoServer.Model + "Operatives").Elements().Select(o => (string)o.Element(QuvoServer.Model + "OperativeName")).ToList();
            Assert.Equal(new[] { "User One", "Jane Doe" }, operatives);
            Assert.Equal("1", upload.Member("DocType"));
            Assert.Equal("SurveillanceLog", upload.Member("FileName"));
            // Documents are not generated (CreateDocuments is false), so the job goes without one.
            Assert.Null(upload.Member("Document"));
            Assert.False(File.Exists(Path.Combine(_services.Quvo.DocumentsFolder, upload.Id + ".pdf")));
        }

        [Fact]
        public void UnknownJobNumberFailsTheExportAndMailsTheExportingUser()
        {
            int before = _services.Quvo.Uploads.Count;

            IFpExportItem item = Export(SurveillanceLog("4242", "field.officer@example.org"));

            Assert.Equal(ExportOutcomeStatus.Fail, item.OutcomeStatus);
            // The log text is expected to carry the rejected job number.
            Assert.Equal("Invalid Job Number : 4242", item.LogText);
            Assert.Equal(before, _services.Quvo.Uploads.Count);
            // The connector sends the mail in the background, after the export has returned.
            string eml = WaitForMail(m => m.Contains("field.officer@example.org"), 30);
            Assert.NotNull(eml);
            Assert.Contains("Subject: You have entered an invalid job number", eml);
            Assert.Contains("Your Form Surveillance Log contains an invalid CoG reference number : 4242", eml);
        }

        [Fact]
        public void EndpointNamedNeitherSurveillanceLogNorUploadSendsNothingAndFailsTheExport()
        {
            int before = _services.Quvo.Uploads.Count;

            IFpExportItem item = Export(SurveillanceLog("1003", "officer@example.org"), "api/saveitem");

            Assert.Equal(ExportOutcomeStatus.Fail, item.OutcomeStatus);
            // Expects the item to be failed with the rejected endpoint named in its log text, and
            // no upload to be recorded.
            Assert.Equal("Unknown EndPointMethodUrl (api/saveitem), nothing was sent", item.LogText);
            Assert.Equal(before, _services.Quvo.Uploads.Count);
        }

        private static IFpExportForm SurveillanceLog(string jobNumber, string userEmail)
        {
            var dtp = new FpDateTimeProvider();
            // The job number must be the form's first field: the invalid-job-number texts read it
            // from ExportableFields[0].
            var values = new[]
            {
                new[] { "JobNumber", jobNumber },
                new[] { "SubjectName", " John Smith " },
                new[] { "LogDate", "2026-03-14T09:30:00" },
                new[] { "Clothing", "Blue jacket" },
                new[] { "DirectVisual", "Yes" },
                new[] { "SubjectSighted", "No" },
                new[] { "DistanceWalked", "200 m" },
                new[] { "IdConfirmed", "Yes" },
                new[] { "IdMethod", "Facial" },
                new[] { "SecondOperative", "Jane Doe" }
            };
            // Each field becomes six strings: the name three times, the value, then "false" and
            // "true", in the order CreateSimpleForm's list overload takes them.
            var fields = values.Select(v => new[] { v[0], v[0], v[0], v[1], "false", "true" }).ToList();
            // The form is created NotCompleted and must accept the change to Issued; the assertion
            // fails the test if ChangeState returns false.
            IFpForm form = new FpFormBuilder().CreateSimpleForm(fields, "Surveillance Log", "SURV", "Surveillance Log", "", "", 30, FormState.NotCompleted,
                "user.one", "User One", userEmail, dtp, new FpCryptoCompClient256(), "device", "", 0, 0, 0, 0, 0, "", "");
            Assert.True(form.ChangeState(FormState.Issued, "", dtp.GetUtcNow()));
            return (IFpExportForm)form;
        }

        private IFpExportItem Export(IFpExportForm form, string endPointMethodUrl = "SurveillanceLog")
        {
            // The assignment uses the form's own definition id, so it belongs to that form.
            var assignment = new FpExportConnectorAssignment(13, form.ExportFormDef.FormDefId, "QualaTo", "QualaTo export", 1, true);
            foreach (var setting in new Dictionary<string, string>
            {
                { "CreateDocuments", "false" },
                { "WebServiceBaseAddress", _services.Quvo.BaseAddress },
                { "EndPointMethodUrl", endPointMethodUrl },
                { "DocumentsPath", "/srv/quvo/documents" },
                { "TemplatesPath", "/srv/quvo/templates" },
                { "WordDocumentCompleted", "false" },
                { "WordDocumentPublished", "false" },
                { "PDFDocumentCompleted", "false" },
                { "PDFDocumentPublished", "false" },
                { "SavedFileName", "SurveillanceLog" },
                { "SendToCogTimeoutMins", "2" }
            })
            {
                assignment.Settings.Add(Setting(setting.Key, setting.Value));
            }
            foreach (var mapping in new Dictionary<string, string>
            {
                { "JobNumber", "JobId" },
                { "SubjectName", "SubjectsName" },
                { "LogDate", "LogEntryDate" },
                { "Clothing", "SubjectsClothing" },
                { "DirectVisual", "DirectVisual" },
                { "SubjectSighted", "SubjectSighted" },
                { "DistanceWalked", "DistanceWalked" },
                { "IdConfirmed", "IDConfirmed" },
                { "IdMethod", "MethodOfIdentification" },
                { "SecondOperative", "OperativesNames" }
            })
            {
                // Each local name is the field name plus "|FTXT"; for example, "JobNumber|FTXT"
                // maps to "JobId".
                assignment.Mappings.Add(new FpMapping { LocalName = mapping.Key + "|FTXT", RemoteName = mapping.Value });
            }
            // These SMTP settings point at the sink's port, which is where the invalid-job mail is
            // expected.
            var appSettings = new List<IFpSetting>
            {
                Setting("SMTPServerAddress", "127.0.0.1"),
                Setting("SMTPPort", _services.Sink.Port.ToString()),
                Setting("SMTPEnableSSL", "No"),
                Setting("SMTPUserName", ""),
                Setting("SMTPPassword", ""),
                Setting("SMTPAddressOfSender", "exporter@example.org"),
                Setting("SMTPSenderName", "Exporter")
            };

            var connector = new QualaTo();
            // A new connector is built for each export, and Initialize must succeed before
            // InitiateExport.
            Assert.True(connector.Initialize(appSettings, assignment.Settings, assignment.Mappings, _resources));
            var item = new FpExportItem(1, 0, 0, form.FormId, "QualaTo", ExportOutcomeStatus.Unknown, 0, "", "", "");
            return connector.InitiateExport(item, assignment, form, null);
        }

        private static FpSetting Setting(string name, string value)
        {
            return new FpSetting(new FpSettingTemplate(SettingType.Text, name, 200)) { SettingValue = value };
        }

        private string WaitForMail(Func<string, bool> match, int seconds)
        {
            // Messages holds file paths; each poll reads every message and returns the first
            // matching text, or null once the time is up.
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                string eml = _services.Sink.Messages.Select(File.ReadAllText).FirstOrDefault(match);
                if (eml != null) return eml;
                Thread.Sleep(250);
            }
            return null;
        }
    }
}
