/*
 * Integration tests that inspect the results of one shared exporter run rather than running the
 * exporter themselves. xUnit builds the ExporterRun fixture once for the class, and each test
 * reads what it captured: its log lines, the outcomes BigServer recorded, the JSON files BigServer
 * wrote, and the export files on disk. Several tests pick outcomes by assignment name and
 * sometimes by container id, because one assignment can produce outcomes for more than one
 * container. Only the last test builds its own FpExport against the same server, to call the
 * resource interface that connectors receive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Priveno.Net.Fp;
using Priveno.Net.Fp.Exporter;
using Xunit;

namespace Exporter.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit share a single ExporterRun across every test in this class, so all
    /// of these tests see the same run.
    /// </summary>
    public class ExporterTests : IClassFixture<ExporterRun>
    {
        private readonly ExporterRun _run;

        public ExporterTests(ExporterRun run)
        {
            _run = run;
        }

        [Fact]
        public void StartsAnExporterPerSystemKeyAndStops()
        {
            Assert.True(_run.Manager.IsStopped);
            // The run must log one created export process for each system key, here 'demo' and
            // 'second'.
            Assert.Contains(_run.Log, l => l.StartsWith("Created export process") && l.EndsWith("for 'demo'."));
            Assert.Contains(_run.Log, l => l.StartsWith("Created export process") && l.EndsWith("for 'second'."));
            Assert.Contains("All export processes stopped.", _run.Log);
            // The 'second' system keeps its own registrations file, read with that key, and it
            // also holds six connector records.
            Assert.Equal(6, _run.Big.Read<List<BigServer.ConnectorRecord>>("registrations.json", "second").Count);
        }

        [Fact]
        public void RegistersTheConnectorsBesideItAndDropsOrphans()
        {
            // Read is called without a system key here, unlike the 'second' read above.
            List<BigServer.ConnectorRecord> records = _run.Big.Read<List<BigServer.ConnectorRecord>>("registrations.json");

            // The names are sorted before the comparison, so the order in which connectors were
            // registered does not matter.
            Assert.Equal(new[] { "AFISConnector", "DocBookendConnector", "DocConnector", "ExampleConnector", "QualaTo", "TaskingConnector" }, records.Select(r => r.Registration.ConnectorName).OrderBy(n => n));
            // No record may be flagged old, so orphaned registrations are removed rather than kept
            // with the flag set.
            Assert.All(records, r => Assert.False(r.IsOld));
            DtoConnectorRegistration example = records.Single(r => r.Registration.ConnectorName == "ExampleConnector").Registration;
            Assert.Equal("ExampleConnector.dll", example.ConnectorDllName);
            Assert.Equal("FolderPath", example.RequiredSettings.Single().SettingName);
            Assert.Equal("TargetName1", example.RequiredMappings.First().TargetName);
            // Both document connectors require a mandatory DocumentTemplates setting and a SavePdf
            // setting, and they declare no mappings at all (null, not an empty list).
            foreach (string documents in new[] { "DocConnector", "DocBookendConnector" })
            {
                DtoConnectorRegistration registration = records.Single(r => r.Registration.ConnectorName == documents).Registration;
                Assert.Contains(registration.RequiredSettings, r => r.SettingName == "DocumentTemplates" && r.IsMandatory);
                Assert.Contains(registration.RequiredSettings, r => r.SettingName == "SavePdf");
                Assert.Null(registration.RequiredMappings);
            }
        }

        [Fact]
        public void ExportsAQueuedFormThroughItsAssignmentsConnectorAndReportsTheOutcome()
        {
            // The sub-form's container also runs under "Example export", so it is excluded here to
            // leave exactly one outcome.
            BigServer.OutcomeRecord outcome = _run.Outcomes.Single(o => o.Assignment == "Example export" && o.ContainerId != _run.SubFormContainerId);
            // The export file is named after the container form's FormId and written under
            // exports/example.
            string file = Path.Combine(_run.Big.Root, "exports", "example", _run.Big.ReadContainerForm(outcome.ContainerId).FormId + ".txt");

            Assert.Equal("Processed", outcome.Status);
            Assert.Equal("OK", outcome.LogText);
            Assert.Contains("Content of form Visit", File.ReadAllText(file));
            // The "\r\n" is part of the expected text, so the exported line endings are checked
            // exactly.
            Assert.Contains("Name: Ada Lovelace\r\n", File.ReadAllText(file));
        }

        [Fact]
        public void ExportsAQueuedSubFormOnItsOwnAndFailsOneItsContainerDoesNotHold()
        {
            // The same sub-form container produces two outcomes, and they are compared below in
            // the order they were recorded.
            List<BigServer.OutcomeRecord> outcomes = _run.Outcomes.Where(o => o.ContainerId == _run.SubFormContainerId).ToList();
            string file = Path.Combine(_run.Big.Root, "exports", "example", _run.SubForm.FormId + ".txt");

            // The second export fails because the form it asks for is not inside the container's
            // form, and the failure is reported only through LogText.
            Assert.Equal(new[] { "OK", "Export process could not find the form to export within the container's form." }, outcomes.Select(o => o.LogText));
            // Even the failed export is "Processed" rather than "AwaitingRetry", so a missing form
            // is not retried.
            Assert.All(outcomes, o => Assert.Equal("Processed", o.Status));
            Assert.Contains("Content of form Call", File.ReadAllText(file));
            Assert.Contains("Caller: Ada\r\n", File.ReadAllText(file));
        }

        [Fact]
        public void RetryableOutcomeGoesBackToTheQueueAndIsTriedAgain()
        {
            List<BigServer.OutcomeRecord> missing = _run.Outcomes.Where(o => o.Assignment == "Missing export").ToList();

            // The count is a lower bound only, because retries go on for as long as the run lasts.
            Assert.True(missing.Count >= 2);
            Assert.All(missing, o => Assert.Equal("AwaitingRetry", o.Status));
            Assert.Equal("Export connector MissingConnector not found.", missing[0].LogText);
            // AttemptCount goes up by one on each return to the queue, giving 1 and then 2 for the
            // first two tries.
            Assert.Equal(new[] { 1, 2 }, missing.Take(2).Select(o => o.AttemptCount));
        }

        [Fact]
        public void WeedsProcessedItemsAndKeepsThoseAwaitingRetry()
        {
            List<DtoQueueItem> queue = _run.Big.Read<List<DtoQueueItem>>("queue.json");

            // After weeding, only the item that is still awaiting retry is left in queue.json.
            Assert.Equal(new[] { "Missing export" }, queue.Select(q => q.OperationName));
        }

        [Fact]
        public void KeepsTheTemplateFolderInStepWithBig()
        {
            string templates = Path.Combine(_run.Big.Root, "exports", "templates");

            // The template must match the demo system's copy byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(_run.Big.Folder("demo"), "templates", "Visit.docx")), File.ReadAllBytes(Path.Combine(templates, "Visit.docx")));
            // Stale.docx is not in BIG's template folder, so syncing must delete it locally.
            Assert.False(File.Exists(Path.Combine(templates, "Stale.docx")));
        }

        /// <summary>
        /// The theory runs once for each document connector assignment.
        /// </summary>
        [Theory]
        [InlineData("Doc export")]
        [InlineData("DocBookend export")]
        public void DocumentConnectorsStopAtTheLicenceCheckAndBigRecordsIt(string assignment)
        {
            BigServer.OutcomeRecord outcome = _run.Outcomes.Single(o => o.Assignment == assignment);

            Assert.Equal("Processed", outcome.Status);
            Assert.Contains("licence", outcome.LogText);
            // This check covers every outcome of the run: no template or missing-form message
            // appears, which shows the licence check stopped the export before those steps.
            Assert.DoesNotContain(_run.Outcomes, o => o.LogText.Contains("Template") || o.LogText.Contains("Form not passed"));
        }

        [Fact]
        public void QualaToSendsAKnownJobToQuvoAndBigRecordsBothOutcomes()
        {
            List<BigServer.OutcomeRecord> outcomes = _run.Outcomes.Where(o => o.Assignment == "QualaTo export").ToList();

            // The first job is known and succeeds. The second, 4242, is rejected, yet it is still
            // marked Processed.
            Assert.Equal(new[] { "OK", "Invalid Job Number : 4242" }, outcomes.Select(o => o.LogText));
            Assert.All(outcomes, o => Assert.Equal("Processed", o.Status));
            // Exactly one upload is recorded, the one for the known job 1001.
            Assert.Equal("1001", Assert.Single(_run.Quvo.Uploads).Member("JobID"));
        }

        [Fact]
        public void TaskingClonesTheCompletedFormIntoATaskQueuedAtBig()
        {
            BigServer.OutcomeRecord outcome = _run.Outcomes.Single(o => o.Assignment == "Tasking export");
            // Exactly one task may be queued in tasks.json.
            DtoTaskQueueItem task = _run.Big.Read<List<DtoTaskQueueItem>>("tasks.json").Single();
            IFpForm source = _run.Big.ReadContainerForm(outcome.ContainerId);
            IFpForm clone = _run.Big.ReadContainerForm(task.ContainerId);

            Assert.Equal("Processed", outcome.Status);
            Assert.Equal("field.worker@demo.example", task.UserName);
            Assert.Equal("Saved", task.TaskState);
            Assert.Equal("Task", clone.FormDef.AltFormName);
            // The clone stores its source's id as a string property, which is converted back to
            // decimal to compare with the source FormId.
            Assert.Equal(source.FormId, FpLib.StringToDecimal(clone.GetFormProperty(FormProperty.ClonedFromId), 0));
            Assert.Equal("Charles Babbage", clone.Fields.Single(f => f.FieldDef.AltFieldName == "Name").TextValue);
        }
    
        [Fact]
        public void GivesConnectorsFormsSummariesMediaSerialisationAndTheLog()
        {
            // The exporter is built against the same server base URL and the "demo" key, and then
            // used only through its resource interface.
            FpExport exporter = new FpExport(_run.Big.Server.BaseUrl, "demo", "exporter@demo.example", "local-key", "local-secret", "device", "os", new FpBigClientProxyServer());
            IFpExportResources resources = exporter;
            List<string> log = new List<string>();
            // Log text reaches connectors through RaiseLogEntryEvent, which is why the entries are
            // captured here.
            exporter.RaiseLogEntryEvent += (sender, e) => log.Add(e.LogItem.LogText);
            decimal sourceId = _run.Big.ReadContainerForm(_run.Outcomes.Single(o => o.Assignment == "Tasking export").ContainerId).FormId;

            Assert.Equal(sourceId, resources.GetForm(sourceId, "Visit").FormId);
            // Asking for the source id under a different form name ("Task") returns null rather
            // than the form.
            Assert.Null(resources.GetForm(sourceId, "Task"));
            // The clone is found through its ClonedFromId link when searched by the name "Task".
            IFpExportFormSummary clone = Assert.Single(resources.FormSummariesByClonedFromId(sourceId, 0, "Task"));
            // With the clone's own id as the second argument and an empty name, the search returns
            // nothing.
            Assert.Empty(resources.FormSummariesByClonedFromId(sourceId, clone.FormId, ""));
            Assert.Equal(File.ReadAllBytes(Path.Combine(_run.Big.Folder("demo"), "media", "0000000000000000000000000042.jpg")), resources.GetMediaBytes("0000000000000000000000000042.jpg", "M"));
            // A media name with no file on the server gives null rather than an exception.
            Assert.Null(resources.GetMediaBytes("0000000000000000000000000043.jpg", "M"));

            var connector = new SerialisingConnector();
            connector.Initialize(null, null, null, resources);
            string sealedText = connector.Seal(new Dictionary<string, string> { { "Town", "London" } });
            // Text sealed by the connector base with both flags true opens back to a JObject
            // holding the original entry.
            Assert.Equal("London", ((JObject)connector.Open(sealedText))["Town"].ToString());
            // Opening the same text with the second flag false gives null, so both sides must use
            // the same flags.
            Assert.Null(resources.DeserializeToObject(sealedText, true, false));

            resources.WriteLog(new LogEventArgs { LogText = "from a connector", EntryType = EntryType.Event });
            // EndsWith is used because the logged text may carry more than the connector wrote.
            Assert.Contains(log, l => l.EndsWith("from a connector"));
        }

        /// <summary>
        /// A connector that seals and opens objects through the connector base, as a connector's
        /// export would.
        /// </summary>
        private class SerialisingConnector : FpExportConnectorBase
        {
            public override Guid ConnectorId => Guid.Empty;
            public override string ConnectorName => "Serialising";
            public override string ConnectorDescription => "";
            public override bool CanAddMappingsAtDesignTime => false;
            public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form) => exportItem;
            public override List<IFpExportSettingTemplate> GetRequiredSettings() => null;
            public override List<IFpExportMappingTemplate> GetRequiredMappings() => null;
            /// <summary>
            /// Seal and Open expose the base's protected SerializeObject and DeserializeToObject so
            /// the test can call them.
            /// </summary>
            public string Seal(object value) => SerializeObject(value, true, true);
            public object Open(string text) => DeserializeToObject(text, true, true);
        }
    }
}
