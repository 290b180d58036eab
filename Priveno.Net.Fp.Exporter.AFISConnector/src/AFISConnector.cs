/*
 * Sends a form's fingerprint image to an AFIS web API and, when the API accepts it, records the
 * person through a SOAP service. Only forms in the EFIT state take that path. ExportItemAsync
 * reads the image through ExportResources, posts it as base64 JSON together with the system key,
 * and reads back a two-element string list: an identifier (or "-1") and a status. If the status is
 * "OK" and the identifier is not "-1", a person is inserted and then updated with that identifier
 * as AfisId. GetRequiredSettings registers the two settings the export reads, and GetSaveFolder
 * builds an output folder path from app settings.
 */
using System;
using System.Collections.Generic;
using Priveno.Net.Fp.Exporter;
using System.ServiceModel;
using System.Net.Http;
using System.Net.Http.Headers;
using Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro;

namespace Priveno.Net.Fp.Exporter.AFISConnector
{
    [Serializable]
    public class AFISConnector : FpExportConnectorBase
    {
        public override Guid ConnectorId => Guid.Empty;
        public override string ConnectorName => "AFISConnector";
        public override string ConnectorDescription => "AFIS Recognition export connector";
        public override bool CanAddMappingsAtDesignTime => true;

        /// <summary>
        /// Every path sets OutcomeStatus and LogText and returns the same exportItem. Exceptions
        /// thrown inside the try become Fail with the exception message, but the SOAP client is
        /// built before the try.
        /// </summary>
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form)
        {

            if (form.FormState == FormState.EFIT)
            {
                EndpointAddress endpoint = new EndpointAddress("http://records-service.example/PentipService.svc");
                BasicHttpBinding binding = new BasicHttpBinding();
                // Both limits are raised to int.MaxValue, so large SOAP messages are not rejected
                // by the binding's default size limits.
                binding.MaxReceivedMessageSize = 2147483647;
                binding.MaxBufferSize = 2147483647;
                PentipServiceClient objPentipService = new PentipServiceClient(binding, endpoint);

                try
                {
                    HttpClient client = new HttpClient(new HttpClientHandler());
                    // If exportAssignment is not an IFpExportConnectorAssignment, the cast throws
                    // and the catch turns it into a Fail.
                    client.BaseAddress = new Uri(GetAssignmentSetting((IFpExportConnectorAssignment)exportAssignment, "APIURL"));
                    Dictionary<string, string> temp = new Dictionary<string, string>();
                    temp.Add("syskey", this.ExportResources.systemKey);
                    // The media file name is MediaId, left-padded with zeros to the format's fixed
                    // width, plus ".jpg". For example, MediaId 42 becomes a run of zeros ending in
                    // "42.jpg".
                    temp.Add("mediaBase64", Convert.ToBase64String(ExportResources.GetMediaBytes(form.FindExportableField("Person.Fingerprint").MediaId.ToString("0000000000000000000000000000") + ".jpg", "M")));

                    // The route uses the same zero-padded MediaId, and .Result blocks until the
                    // POST completes.
                    HttpResponseMessage response = client.PostAsJsonAsync<Dictionary<string, string>>("/api/registration/" + form.FindExportableField("Person.Fingerprint").MediaId.ToString("0000000000000000000000000000"), temp).Result;
                    // A non-success HTTP status throws here, so the catch reports it as a Fail.
                    response.EnsureSuccessStatusCode();
                    var responseMessage = response.Content.ReadAsAsync<List<string>>().Result;
                    // Quotes are stripped from the first element, and it is logged as an event
                    // before any branch is taken.
                    string errorString = responseMessage[0].Replace("\"", "");
                    WriteLog(errorString, EntryType.Event, "Exporter AFIS", form.FormId);
                    if (responseMessage[1] == "OK")
                    {
                        if (errorString != "-1")
                        {
                            PersonDTO objNiche = new PersonDTO();
                            objNiche.FirstName = form.FindExportableField("Person.Forename").TextValue;
                            objNiche.LastName = form.FindExportableField("Person.Surname").TextValue;
                            // The inserted record is returned and then updated, so AfisId is
                            // attached to the stored person rather than to the request object.
                            PersonDTO objResult = objPentipService.InsertNichePerson(objNiche);
                            objResult.AfisId = (errorString);
                            objPentipService.UpdateNichePerson(objResult);

                            exportItem.OutcomeStatus = ExportOutcomeStatus.Success;
                            exportItem.LogText = "OK";
                            return exportItem;


                        }
                        else if (errorString == "-1")
                        {
                            // Per its log text, "-1" is treated as a duplicate person.
                            exportItem.OutcomeStatus = ExportOutcomeStatus.Fail;
                            exportItem.LogText = "Duplicate person found";
                            return exportItem;
                        }
                        else
                        {
                            exportItem.OutcomeStatus = ExportOutcomeStatus.Fail;
                            exportItem.LogText = "Error";
                            return exportItem;
                        }
                    }
                    else
                    {
                        exportItem.OutcomeStatus = ExportOutcomeStatus.Fail;
                        // Any status other than "OK" is passed through as the log text.
                        exportItem.LogText = responseMessage[1].ToString();
                        return exportItem;
                    }
                }
                catch (Exception er)
                {
                    exportItem.OutcomeStatus = ExportOutcomeStatus.Fail;
                    exportItem.LogText = er.Message;
                    return exportItem;
                }
                
            }
            else
            {
                // Forms not in the EFIT state are marked Success without contacting either
                // service.
                exportItem.OutcomeStatus = ExportOutcomeStatus.Success;
                exportItem.LogText = "OK";
                return exportItem;
            }
        }

        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {

            return _baseRequiredMappings;
        }

        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            // Both settings are registered as required, and APIURL supplies the HTTP base address.
            AddRequiredSetting("AFISBlobStorage", "Connection string for AFIS Blob storage", ExportSettingType.File, "", true, false);
            AddRequiredSetting("APIURL", "AFIS API URL", ExportSettingType.File, "", true, false);
            return _baseRequiredSettings;
        }
        /// <summary>
        /// Builds OutputFolder\FormState\FormId, creating each level when blnCreateFolderStructure
        /// is true. An exception at the FormId level is swallowed, so the returned path can still
        /// include the FormId even if that folder was not created.
        /// </summary>
        protected string GetSaveFolder(IFpExportForm frm, bool blnCreateFolderStructure)
        {
            string tmpOutputFolder = GetAppSetting("OutputFolder");
            string tmpExportFolder = System.IO.Path.Combine(tmpOutputFolder, frm.FormState.ToString());

            CheckDirectoryExists(tmpExportFolder, blnCreateFolderStructure);
            try
            {
                tmpExportFolder = System.IO.Path.Combine(tmpExportFolder, DecimalToString(frm.FormId));
                CheckDirectoryExists(tmpExportFolder, blnCreateFolderStructure);
            }
            catch (Exception)
            {
            }
            return tmpExportFolder;
        }
        private string DecimalToString(decimal decValue)
        {
            // Truncates toward zero before formatting, so 123.9 gives "123" and -5.5 gives "-5".
            return decimal.Truncate(decValue).ToString();
        }
        private bool CheckDirectoryExists(string strPath, bool blnCreate)
        {
            bool blnExists = System.IO.Directory.Exists(strPath);
            // The folder is created only if it is missing and blnCreate is set. Existence is then
            // checked again, so the result reflects the real state of the disk.
            if (!blnExists & blnCreate)
            {
                System.IO.Directory.CreateDirectory(strPath);
                blnExists = System.IO.Directory.Exists(strPath);
            }
            return blnExists;
        }
    }
}
