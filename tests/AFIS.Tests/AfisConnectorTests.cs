using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AfisServices;
using Priveno.Net.Fp.Tests;
using Xunit;

namespace Priveno.Net.Fp.Exporter.AFISConnector.Tests
{
    /// <summary>
    /// Both stand-ins on free 127.0.0.1 ports for the whole class. The Pentip host is reached through
    /// the standard proxy setting: Mono's default web proxy reads http_proxy and no_proxy once, at the
    /// process's first web request, so they are set here before any; no_proxy keeps the matcher direct.
    /// </summary>
    public class AfisServicesFixture : IDisposable
    {
        public readonly AfisMatcher Matcher = new AfisMatcher(0, null);
        public readonly PentipProxy Pentip = new PentipProxy(0, null);

        public AfisServicesFixture()
        {
            Matcher.Start();
            Pentip.Start();
            // Pentip.Port is read only after Pentip.Start() above, and both variables must be set
            // before the process's first web request, so the proxy takes them up.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Pentip.Port);
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
        }

        public void Dispose()
        {
            Matcher.Stop();
            Pentip.Stop();
        }
    }

    public class AfisConnectorTests : IClassFixture<AfisServicesFixture>
    {
        /// <summary>
        /// Static, so media ids stay distinct across every test in the class. Each form takes the
        /// next one: the first gets 42, the second 43.
        /// </summary>
        private static int _lastMediaId = 41;
        private readonly AfisServicesFixture _services;
        private readonly TestExportResources _resources = new TestExportResources();

        static AfisConnectorTests()
        {
            // Runs once, before the first test instance is built, so FpIdServer is set up before
            // any form is created.
            FpIdServer.Initialize(new FpDateTimeProvider(), 1);
        }

        public AfisConnectorTests(AfisServicesFixture services)
        {
            _services = services;
        }

        [Fact]
        public void NewPersonIsInsertedInPentipWithTheMatchersId()
        {
            // Sixteen random bytes, so the image is new to the matcher. The matcher is shared by
            // the whole class, so an image used twice would be found as a duplicate.
            byte[] image = Guid.NewGuid().ToByteArray();

            IFpExportItem item = Export(EfitForm(image, "Ada", "Lovelace"));

            Assert.Equal(ExportOutcomeStatus.Success, item.OutcomeStatus);
            Assert.Equal("OK", item.LogText);
            // The matcher's id for this image. The next assertions expect the connector to log
            // that id and to store it as the person's AfisId.
            int afisId = _services.Matcher.IdOf(image);
            Assert.True(afisId > 0);
            Assert.Contains(_resources.Log, log => log.LogText == afisId.ToString());
            // Assert.Single with a predicate passes only if exactly one stored person has this
            // AfisId.
            PentipPerson person = Assert.Single(_services.Pentip.People, p => p.AfisId == afisId.ToString());
            Assert.Equal("Ada", person.FirstName);
            Assert.Equal("Lovelace", person.LastName);
            Assert.True(person.PersonId > 0);
        }

        [Fact]
        public void SecondFormWithTheSameImageIsADuplicateAndStoresNoOne()
        {
            byte[] image = Guid.NewGuid().ToByteArray();
            Assert.Equal(ExportOutcomeStatus.Success, Export(EfitForm(image, "Grace", "Hopper")).OutcomeStatus);
            // The count after the first export. The duplicate must leave it unchanged.
            int stored = _services.Pentip.People.Count;

            IFpExportItem item = Export(EfitForm(image, "Grace", "Hopper"));

            Assert.Equal(ExportOutcomeStatus.Fail, item.OutcomeStatus);
            Assert.Equal("Duplicate person found", item.LogText);
            Assert.Equal(stored, _services.Pentip.People.Count);
            // The connector's log records -1 for the duplicate, where a new person gets the
            // matcher's id.
            Assert.Contains(_resources.Log, log => log.LogText == "-1");
        }

        private IFpExportForm EfitForm(byte[] image, string forename, string surname)
        {
            var dtp = new FpDateTimeProvider();
            // The builder takes a field's AltFieldName, which the connector looks fields up by, from the second column.
            var fields = new List<string[]>
            {
                new[] { "Person.Forename", "Person.Forename", "Forename", forename, "false", "true" },
                new[] { "Person.Surname", "Person.Surname", "Surname", surname, "false", "true" },
                new[] { "Person.Fingerprint", "Person.Fingerprint", "Fingerprint", "", "false", "true" }
            };
            IFpForm form = new FpFormBuilder().CreateSimpleForm(fields, "Person", "PER", "Person", "A person", "", 30, FormState.NotCompleted,
                "user", "User One", "user@example.org", dtp, new FpCryptoCompClient256(), "device", "", 0, 0, 0, 0, 0, "", "");
            // Interlocked.Increment returns the new value, so the first form gets media id 42.
            decimal mediaId = Interlocked.Increment(ref _lastMediaId);
            form.Fields.Single(f => f.FieldDef.AltFieldName == "Person.Fingerprint").SetMedia(mediaId, "image/jpeg", "", 0);
            // The form must reach the EFIT state for the test to mean anything, so a refused
            // change fails the test here.
            Assert.True(form.ChangeState(FormState.EFIT, "Fingerprint taken", dtp.GetUtcNow()));
            // The bytes are registered under the media id padded with leading zeros to the width
            // of the format, plus ".jpg". For example, 42 becomes a run of zeros ending in 42.jpg.
            _resources.Media[mediaId.ToString("0000000000000000000000000000") + ".jpg"] = image;
            return (IFpExportForm)form;
        }

        private IFpExportItem Export(IFpExportForm form)
        {
            var assignment = new FpExportConnectorAssignment(1, form.ExportFormDef.FormDefId, "AFISConnector", "AFIS", 5, true);
            var apiUrl = new FpSettingTemplate(SettingType.Text, "APIURL", 200, "", "AFIS API URL");
            assignment.Settings.Add(new FpSetting(apiUrl) { SettingValue = "http://127.0.0.1:" + _services.Matcher.Port + "/" });
            var connector = new AFISConnector();
            // There are no general settings and no mappings. The assignment's APIURL is the only
            // setting, and _resources serves the media and collects the log entries.
            connector.Initialize(new List<IFpSetting>(), assignment.Settings, new List<IFpMapping>(), _resources);
            // The outcome starts as Unknown. The tests read the outcome and LogText that the
            // export sets on the item it returns.
            var item = new FpExportItem(1, 0, 0, form.FormId, "AFIS", ExportOutcomeStatus.Unknown, 0, "", "", "");
            return connector.InitiateExport(item, assignment, form, null);
        }
    }
}
