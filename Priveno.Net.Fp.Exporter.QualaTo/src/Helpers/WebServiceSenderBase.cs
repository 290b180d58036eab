/*
 * Builds a job record from form mappings, attaches a PDF and/or Word file as base64, and uploads
 * it through a WCF client over a basic HTTP binding. SendDataToWebService drives the flow: derived
 * classes supply the job through ProcessMappingsDerived and the layout number through
 * GetDocTypeIDDerived. GetBinding sizes the timeout and message quotas for the call. Separate
 * helpers record an HttpResponseMessage outcome into the ResponseCode, StatusCode and DocSent
 * properties, and build URIs from the base address given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Priveno.Net.Fp.Exporter.QualaTo.TelbefenService;
using Priveno.Net.Fp.Exporter.QualaTo.Model;
using Job = Priveno.Net.Fp.Exporter.QualaTo.TelbefenService.Job;
using Operative = Priveno.Net.Fp.Exporter.QualaTo.TelbefenService.Operative;

namespace Priveno.Net.Fp.Exporter.QualaTo.Helpers
{
    /// <summary>
    /// Subclasses decide how form mappings become a job and which document type id is sent; this
    /// base owns transport setup, file packing and response state.
    /// </summary>
    internal abstract class WebServiceSenderBase
    {
        private readonly bool DEBUG_WEBSERVICE_ENDPOINT = false;
        private const string DEBUG_LOCAL_OUTPUT_FOLDER = @"c:\temp\cogoutput";
        private const string DEBUG_LOCAL_TEMPLATES_FOLDER = @"c:\temp\cogtemplates";
        private string MstrEndpointBaseURI = "";
        private string MstrResponse = "";
        private string MstrStatusCode = "";

        /// <summary>
        /// Backing field for DocSent; protected so derived classes can read or set it directly.
        /// </summary>
        protected bool MblnDocSent = false;

        //FIXED ENDPOINT DETAIL
        private const int TIMEOUT_MINS = 1;
        protected WebServiceSenderBase(string strEndpointBaseUri)
        {
            EndpointBaseURI = strEndpointBaseUri;
            // Puts ResponseCode and StatusCode at "NotUsed" and DocSent at false, so they have
            // defined values before any response is evaluated.
            ResetHttpResponse();
        }

        public string EndpointBaseURI
        {
            get { return MstrEndpointBaseURI; }
            private set { MstrEndpointBaseURI = value; }
        }
        public string ResponseCode
        {
            get { return MstrResponse; }
            private set { MstrResponse = value; }
        }

        public string StatusCode
        {
            get { return MstrStatusCode; }
            private set { MstrStatusCode = value; }
        }

        public bool DocSent
        {
            get { return MblnDocSent; }
            private set { MblnDocSent = value; }
        }

        /// <summary>
        /// Returns "OK" when the service reports a positive result and an empty string otherwise;
        /// on any failure it throws instead of returning.
        /// </summary>
        public string SendDataToWebService(IFpExportForm frm, IEnumerable<IFpMapping> _mapping, List<string>lstFiles, PrivenoConfig privenoConfig, int intSendTimeout)
        {
            string strErrorMessage = "";
            int result = 0;
            string strJobID = "";
            try
            {
                //get the mappings
                Job objJob = ProcessMappingsDerived(frm, _mapping);

                // The job is built from the mappings first so its JobID can be captured before
                // later steps that may throw.
                strJobID = objJob.JobID.ToString();
                objJob.DocIsCompleted = privenoConfig.docIsCompleted;
                objJob.DocIsPublised = privenoConfig.docIsPublished;
                objJob.PdfIsCompleted = privenoConfig.pdfIsCompleted;
                objJob.PdfIsPublished = privenoConfig.pdfIsPublished;
                objJob.DocumentPath = privenoConfig.DocumentPath;
                objJob.TemplatesPath = privenoConfig.TemplatesPath;
                string strEndpointAddress = privenoConfig.EndPointUrl;
                

                //INTEGRATION WEBSERVICE
                EndpointAddress objWebServiceAddress = null;
                BasicHttpBinding objWebServiceBinding = null;

                // When set, output and template paths and the endpoint are replaced with local
                // ones, overriding the values just copied from the config.
                if (DEBUG_WEBSERVICE_ENDPOINT)
                {
                    objJob.DocumentPath = DEBUG_LOCAL_OUTPUT_FOLDER;
                    objJob.TemplatesPath = DEBUG_LOCAL_TEMPLATES_FOLDER; 
                    strEndpointAddress = "http://localhost:8733/Design_Time_Addresses/QuvoWCFService/QuvoService/QuvoWCFService.QuvoService.svc";
                }


                //set up the communications with the webservice
                GetBinding(strEndpointAddress, intSendTimeout, out objWebServiceBinding, out objWebServiceAddress);

                //check if a .PDF document exists and the quvo config is wanting to use it
                if (privenoConfig.pdfIsCompleted)
                {
                    //Get the documents from the temp working directory
                    var documentPath = GetDocByType(lstFiles, new List<string>(new[] { ".pdf" }));
                    if (!string.IsNullOrEmpty(documentPath))
                    {
                        objJob.Document = FileToBase64(documentPath);
                        if (!string.IsNullOrEmpty(objJob.Document))
                        {
                            objJob.PdfIsCompleted = privenoConfig.pdfIsCompleted;
                            objJob.PdfIsPublished = privenoConfig.pdfIsPublished;
                        }

                    }
                }

                //check if a .DOC document exists and the quvo config is wanting to use it
                if (privenoConfig.docIsCompleted)
                {
                    //Get the documents from the temp working directory
                    var documentPath = GetDocByType(lstFiles, new List<string>(new[] { ".doc", ".docx" }));
                    if (!string.IsNullOrEmpty(documentPath))
                    {
                        objJob.WordDocument = FileToBase64(documentPath);
                        if (!string.IsNullOrEmpty(objJob.WordDocument))
                        {
                            objJob.DocIsCompleted = privenoConfig.docIsCompleted;
                            objJob.DocIsPublised = privenoConfig.docIsPublished;
                        }
                    }
                }
                objJob.FileName = privenoConfig.FileName;

                //get the DocType (this is implmented in the derived classes)
                int intTypeId = 1;
                // The out parameter forces the override to assign a value, so the initial 1 never
                // reaches DocType.
                GetDocTypeIDDerived(out intTypeId);
                objJob.DocType = intTypeId; //used to distinguish between layouts if necessary

                //send data to the webservice
                using (QuvoServiceClient client = new QuvoServiceClient(objWebServiceBinding, objWebServiceAddress))
                {
                    result = client.UploadQuvoDocument(objJob);
                }

                if (result > 0)
                {
                    strErrorMessage = "OK";
                }
            }
            catch (Exception exc)
            {
                strErrorMessage = strJobID;
                // Only the message text is carried into the new exception, so callers see neither
                // the original exception type nor the job id.
                throw new Exception(exc.Message);
            }
            return strErrorMessage;
        }

        protected abstract Job ProcessMappingsDerived(IFpExportForm frm, IEnumerable<IFpMapping> _mappings);
        
        protected void ResetHttpResponse()
        {
            ResponseCode = "NotUsed";
            StatusCode = "NotUsed";
            DocSent = false;
        }

        protected void EvaluateHttpResponse(HttpResponseMessage objResponse)
        {
            // Keeps the whole response text, the status name (for example "NotFound"), and whether
            // the status is in the 2xx range.
            ResponseCode = objResponse.ToString();
            StatusCode = objResponse.StatusCode.ToString();
            DocSent = objResponse.IsSuccessStatusCode;
        }


        /// <summary>
        /// Returns an empty string when the file does not exist or has zero bytes; read errors
        /// propagate to the caller.
        /// </summary>
        protected string FileToBase64(string strFileName)
        {
            string result = "";
            try
            {
                if (System.IO.File.Exists(strFileName))
                {
                    byte[] fileBytes = System.IO.File.ReadAllBytes(strFileName);
                    if (fileBytes != null && fileBytes.Any()) result = Convert.ToBase64String(fileBytes);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Returns the first file whose text from the last '.' onward is in the list, or null when
        /// none match; the match is case-sensitive, so "report.PDF" does not match ".pdf", and
        /// names without a dot are skipped.
        /// </summary>
        protected string GetDocByType(List<string> lstFileNames, List<string> strExtns)
        {
            //filtered list only contains what is being asked for, if any is null just return null
            var filteredList = lstFileNames.Where(file => file.LastIndexOf('.') >= 0 && strExtns.Contains(file.Substring(file.LastIndexOf('.')))).FirstOrDefault();
            return filteredList;
        }

        protected abstract void GetDocTypeIDDerived(out int intID);

        /// <summary>
        /// Starts from a fixed default operative and replaces only the name with the form's User
        /// property when a form is given.
        /// </summary>
        protected void GetLoggedInOperative(IFpExportForm frm, out Operative objOperative)
        {
            objOperative = new Operative { OperativeID = 99999, OperativeName = "Fred Bloggs" };

            try
            {
                if (frm != null)
                {
                    objOperative.OperativeName = frm.GetFormProperty(FormProperty.User);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Appends each value to EndpointBaseURI, adding "/" before each one only when routing is
        /// requested; with base "B" and values {"a","b"} it yields "B/a/b", or "Bab" without
        /// routing.
        /// </summary>
        protected string UriBuilder(string[] strValues, bool blnIncludeRouting)
        {
            string result = EndpointBaseURI;
            foreach (string str in strValues)
            {
                if (blnIncludeRouting) result = result + "/";
                result = result + str;
            }
            return result;
        }

        protected void WriteLog(string strMessage, EntryType intEntryType, string strLocation, Decimal decFormId)
        {
        }

        /// <summary>
        /// Builds the binding and address used by the upload client; both out values stay null if
        /// the method throws.
        /// </summary>
        private void GetBinding(string strEndpointAddress, int intTimeoutMins, out BasicHttpBinding objBinding, out EndpointAddress objAddr)
        {
            objBinding = null;
            objAddr = null;
            try
            {
                // An empty or null address stops the send here, before any document is read.
                if(string.IsNullOrEmpty(strEndpointAddress)) throw new ArgumentNullException("The webservice endpoint must be provided");

                int intTime = TIMEOUT_MINS;
                // The timeout is the larger of the one-minute floor and the requested minutes: a
                // request of 5 gives 5 minutes, 0 or a negative value gives 1.
                if (intTimeoutMins > intTime) intTime = intTimeoutMins;
                bool blnIsHttps = strEndpointAddress.ToLower().StartsWith("https");
                //set up the binding
                objBinding = new BasicHttpBinding();
                objBinding.SendTimeout = new TimeSpan(0, intTime, 0);
                if (blnIsHttps)
                {
                    objBinding.Security.Mode = BasicHttpSecurityMode.Transport;
                }
                // Limits are raised to their maximum so large base64 documents inside a single
                // message are not rejected by the default size and quota limits.
                objBinding.MaxBufferPoolSize = Int32.MaxValue;
                objBinding.MaxBufferSize = Int32.MaxValue;
                objBinding.MaxReceivedMessageSize = Int32.MaxValue;
                objBinding.ReaderQuotas.MaxDepth = 2000000;
                objBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                objBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                objBinding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                objBinding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;

                //set up the endpoint
                objAddr = new EndpointAddress(strEndpointAddress);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
