/*
 * Sends GET, PUT and DELETE requests to a remote web API. Each URL is the base URL plus a system
 * key and a controller path, and payloads travel inside encrypted cipher containers that
 * _cipherData builds and opens. Authenticated requests carry a bearer token from either a Google
 * service account or a Microsoft confidential client. The choice between them depends on OAuth
 * settings, which are fetched once without a token, cached, and then used to build the matching
 * client lazily. Every request creates its own HttpClient, routed through the configured proxy or
 * the system proxy. Non-success statuses mostly come back as null, empty, 0, false or a status
 * name, while token and transport exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Identity.Client;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Proxy settings for the repository's full constructor. ProxyPassword holds Base64 of
    /// encrypted text, which GetProxyPassword decrypts before use. Account and password are
    /// optional, and only server and port decide whether the explicit proxy is used.
    /// </summary>
    [Serializable]
    public class FpBigClientProxyServer : MarshalByRefObject
    {
        public string ProxyServer { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyAccount { get; set; }
        public string ProxyPassword { get; set; }
        /// <summary>
        /// True only when both ProxyServer and ProxyPort are non-empty. For example, a server with
        /// an empty port gives false, and the repository then checks the system proxy instead.
        /// </summary>
        public bool ProxyRequired()
        {
            return !string.IsNullOrEmpty(ProxyServer) && !string.IsNullOrEmpty(ProxyPort);
        }
    }


    /// <summary>
    /// Implements IFpBigClientRepository, and derives from MarshalByRefObject so instances can be
    /// called across application domain boundaries.
    /// </summary>
    [Serializable]
    public class FpBigClientRepository : MarshalByRefObject, IFpBigClientRepository
    {
        #region constructor
        /// <summary>
        /// Sets up only the cipher helper and TLS 1.2. The URL base, credentials and proxy settings
        /// stay unset, so ProxyRequired falls back to the system proxy.
        /// </summary>
        public FpBigClientRepository()
        {
            IFpDateTimeProvider dateTimeProvider = new FpDateTimeProvider();
            IFpCryptoCompClientProvider cryptoProvider = new FpCryptoCompClient256();
            // The cipher helper gets a 300-second time window and a key from the crypto provider.
            // Every encrypt and decrypt in this class goes through it.
            _cipherData = new FpCipherData(dateTimeProvider, cryptoProvider, time_window_secs, cryptoProvider.MakeObfuscationKey());
            // ServicePointManager.SecurityProtocol is process-wide, so this affects every HTTP
            // connection in the application domain, not just this repository's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }


        #endregion constructor

        #region BigClient constructor

        /// <summary>
        /// Stores the settings later used for URL building, token acquisition and proxy routing.
        /// The Google email and key are used only when the server reports Google auth, and the
        /// Microsoft secret only for any other auth type.
        /// </summary>
        public FpBigClientRepository(string urlBase, string googleEmail, string googlePrivateKey, string microsoftClientSecret, string deviceId, string osVersion, FpBigClientProxyServer proxyServer)
        {
            // Makes the base end with a slash so each method can append sysKey directly, e.g.
            // "base/api" becomes "base/api/". urlBase must be non-empty: for "" Substring gets
            // start -1 and throws.
            if (urlBase.Substring(urlBase.Length - 1, 1) != "/")
            {
                urlBase = urlBase + "/";
            }
            _urlBase = urlBase;
            _googleEmail = googleEmail;
            _googlePrivateKey = googlePrivateKey;
            _microsoftClientSecret = microsoftClientSecret;
            _deviceId = deviceId;
            _osVersion = osVersion;

            _proxyServer = proxyServer;

            IFpDateTimeProvider dateTimeProvider = new FpDateTimeProvider();
            IFpCryptoCompClientProvider cryptoProvider = new FpCryptoCompClient256();
            _cipherData = new FpCipherData(dateTimeProvider, cryptoProvider, time_window_secs, cryptoProvider.MakeObfuscationKey());
            // Must follow the _proxyServer assignment. The password is decrypted once and kept in
            // _proxyPassword, so later changes to proxyServer.ProxyPassword are not seen.
            _proxyPassword = GetProxyPassword();
        }

        /// <summary>
        /// Returns the decrypted proxy password, or an empty string when no proxy is required or
        /// none is stored. ProxyRequired attaches credentials only if both the account and this
        /// result are non-empty.
        /// </summary>
        private string GetProxyPassword()
        {
            string result = "";
            if (_proxyServer != null && _proxyServer.ProxyRequired())
            {
                if (!string.IsNullOrEmpty(_proxyServer.ProxyPassword))
                {
                    FpCryptoComp256 crypto = new FpCryptoComp256();
                    // The stored Base64 is turned into bytes, then decrypted with the key from the
                    // same FpCryptoComp256 instance.
                    result = crypto.DecryptText(FpLib.Base64ToByte(_proxyServer.ProxyPassword), crypto.MakeObfuscationKey());
                }
            }
            return result;
        }

        #endregion BigClient constructor

        #region interface impl
        /// <summary>
        /// Returns a fixed "OK" without any network call.
        /// </summary>
        public string CheckDbConnection()
        {
            return "OK";
        }

        /// <summary>
        /// Sent without a bearer token on purpose: GetTokensAsync calls this method to learn which
        /// identity provider to use, so requiring a token here would need a token before the
        /// settings that produce one. Returns null on a non-success status.
        /// </summary>
        public async Task<DtoOAuthSettings> GetOAuthSettingsAsync(string sysKey)
        {
            string controllerUrl = _urlBase + sysKey + "/OAuthSettings/get";
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, false);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<DtoOAuthSettings>(response);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same pattern as the other readers: an authenticated GET, then the cipher container is
        /// decrypted on success, with null otherwise.
        /// </summary>
        public async Task<DtoConfigData> GetActiveConfigAsync(string sysKey)
        {
            string controllerUrl = _urlBase + sysKey + "/Configs/GetActiveConfig";
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<DtoConfigData>(response);
            }
            else
            {
                return null;
            }
        }

        public async Task<List<DtoQueueItem>> GetItemsToExportAsync(string sysKey, string processId)
        {
            // Returns null on a non-success status, which callers must tell apart from an empty
            // list sent by the server.
            string controllerUrl = _urlBase +  sysKey + "/ExportQueue/GetTaskExportQueueItemsForProcess/" + processId + "/";
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<List<DtoQueueItem>>(response);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the decrypted container string and deserializes it with a fresh FpCryptoComp256.
        /// PostDeserialize then runs with a new date-time provider and must come after that step. A
        /// failed request yields "", which is still passed to Deserialize.
        /// </summary>
        public async Task<IFpContainer> GetContainerAsync(string sysKey, decimal containerId)
        {
            string containerString = await GetContainerStringAsync(sysKey, containerId);
            FpCryptoComp256 cryptoComp = new FpCryptoComp256();
            FpContainer result = containerString.Deserialize<FpContainer>(cryptoComp, true);
            result.PostDeserialize(cryptoComp, new FpDateTimeProvider(), null);
            return result;
        }

        public async Task<string> GetContainerStringAsync(string sysKey, decimal containerId)
        {
            // Math.Truncate drops any fractional part so the path holds a whole number, e.g. 42.7
            // becomes "42".
            string controllerUrl = _urlBase +  sysKey + "/Containers/Get/" + Math.Truncate(containerId).ToString();
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<string>(response);
            }
            else
            {
                // Failure here yields an empty string rather than null.
                return "";
            }
        }

        /// <summary>
        /// Returns null on a non-success status. clonedFromId goes into the path with its default
        /// decimal formatting.
        /// </summary>
        public async Task<List<DtoFormSummary>> GetFormSummariesByClonedFromId(string sysKey, decimal clonedFromId, decimal excludeId)
        {
            string controllerUrl = _urlBase + sysKey + "/ContainerSummaries/GetByClonedFromId/" + clonedFromId.ToString();
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<List<DtoFormSummary>>(response);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// shareId is appended as the last path segment. Returns null on a non-success status.
        /// </summary>
        public async Task<List<DtoFormSummary>> GetFormSummariesByShareId(string sysKey, string shareId, decimal excludeId)
        {
            string controllerUrl = _urlBase + sysKey + "/ContainerSummaries/GetByShareId/" + shareId;
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                return await GetDecryptedContentAsync<List<DtoFormSummary>>(response);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// The server's decimal is truncated to a whole number, e.g. 17.9 becomes 17. A non-success
        /// status gives 0.
        /// </summary>
        public async Task<decimal> GetDecimalId(string sysKey)
        {
            string controllerUrl = _urlBase + sysKey + "/Id/Get";
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);

            if (response.IsSuccessStatusCode)
            {
                return Math.Truncate(await GetDecryptedContentAsync<decimal>(response));
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Converts the outcomes to queue DTOs and encrypts the whole list into one cipher
        /// container, which is PUT as JSON. The result only tells whether the status was 2xx.
        /// </summary>
        public async Task<bool> ReportOutcomesAsync(string sysKey, List<IFpExportItem> outcomes, string processId)
        {
            string controllerUrl = _urlBase + sysKey + "/ExportQueue/UpdateTaskExportQueueOutcomes/" + processId;
            List<DtoQueueItem> dtoOutcomes = ConvertOutcomes(outcomes);
            DtoCipherData cipherOutcomes = MakeEncryptedContent<List<DtoQueueItem>>(dtoOutcomes);
            HttpResponseMessage response = await PutRequest<DtoCipherData>(sysKey, controllerUrl, true, cipherOutcomes);
            return response.IsSuccessStatusCode;
        }

        public async Task<bool> QueueTask(string sysKey, string container, decimal containerId, string taskUserName, string callingUserName, string processId)
        {
            string controllerUrl = _urlBase + sysKey + "/Tasks/Put";
            // Builds a new task entry in the Saved state, active and not yet retrieved. The task's
            // user and the calling user are recorded in separate fields.
            DtoTaskQueueItem dtoTask = new DtoTaskQueueItem();
            dtoTask.Active = true;
            dtoTask.Container = container;
            dtoTask.ContainerId = containerId;
            dtoTask.IsRetrieved = false;
            dtoTask.LastUpdatedBy = callingUserName;
            dtoTask.SysKey = sysKey;
            dtoTask.TaskingProc = processId;
            dtoTask.TaskState = FormState.Saved.ToString();
            dtoTask.UserName = taskUserName;

            DtoCipherData cipherTask = MakeEncryptedContent<DtoTaskQueueItem>(dtoTask);
            HttpResponseMessage response = await PutRequest<DtoCipherData>(sysKey, controllerUrl, true, cipherTask);
            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Errored outcomes map to AwaitingRetry and every other outcome status to Processed. All
        /// four ids are truncated to whole numbers, and DestName is sent as OperationName. outcomes
        /// must be non-null, and an empty list gives an empty result.
        /// </summary>
        private List<DtoQueueItem> ConvertOutcomes(List<IFpExportItem> outcomes)
        {
            List<DtoQueueItem> result = new List<DtoQueueItem>();

            foreach (IFpExportItem outcome in outcomes)
            {
                DtoQueueItem dtoqi = new DtoQueueItem();
                if (outcome.OutcomeStatus == ExportOutcomeStatus.Errored)
                {
                    dtoqi.Status = (int)ExportStatus.AwaitingRetry;
                }
                else
                {
                    dtoqi.Status = (int)ExportStatus.Processed;
                }
                dtoqi.AttemptCount = outcome.AttemptCount;
                dtoqi.ContainerId = Math.Truncate(outcome.ContainerId);
                dtoqi.ParentFormId = Math.Truncate(outcome.ParentFormId);
                dtoqi.FormId = Math.Truncate(outcome.FormId);
                dtoqi.ItemId = Math.Truncate(outcome.ItemId);
                dtoqi.LogText = outcome.LogText;
                dtoqi.OperationName = outcome.DestName;
                dtoqi.ProcessId = outcome.ProcessId;
                dtoqi.ExportStateData = outcome.ExportStateData;
                result.Add(dtoqi);
            }
            return result;

        }

        /// <summary>
        /// size is matched without regard to case, and unknown values fall back to small, e.g. "m"
        /// gives GetMedium and "xl" gives GetSmall. Null covers every failure: a non-success
        /// status, empty content, or text that is not valid Base64.
        /// </summary>
        public async Task<byte[]> GetMediaBytes(string sysKey, string mediaId, string size)
        {
            string sizeVerb;

            switch (size.ToUpper())
            {
                case "S":
                    sizeVerb = "GetSmall";
                    break;
                case "M":
                    sizeVerb = "GetMedium";
                    break;
                case "L":
                    sizeVerb = "GetLarge";
                    break;
                default:
                    sizeVerb = "GetSmall";
                    break;
            }

            string controllerUrl = _urlBase + sysKey + "/Media/" + sizeVerb + "/" + mediaId + "/";
            HttpResponseMessage response = await GetRequest(sysKey, controllerUrl, true);

            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            string base64String = await GetDecryptedContentAsync<string>(response);
            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            // Decoding errors are caught and reported as null, like the other failures.
            try
            {
                return FpLib.Base64ToByte(base64String);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Not supported by this client. The method throws as soon as it is called, rather than
        /// returning a faulted task.
        /// </summary>
        public Task<string> VerifyHmacAsync(string sysKey, string sha, int keyVersion, string hmacToCheck)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null on a non-success status, and the decrypted list otherwise.
        /// </summary>
        public async Task<List<DtoConnConnection>> GetSearchConnectorConnections(string userName, string deviceName, string systemKey)
        {
            List<DtoConnConnection> result = null;

            string controllerUrl = _urlBase + systemKey + "/ExportConnectors/GetExpConnectorConnectionInfo";
            HttpResponseMessage response = await GetRequest(systemKey, controllerUrl, true);
            if (response.IsSuccessStatusCode)
            {
                result = await GetDecryptedContentAsync<List<DtoConnConnection>>(response);
            }
            return result;
        }

        /// <summary>
        /// Sends a PUT with no body. Returns "OK" for status 200 and otherwise the HttpStatusCode
        /// name, so other 2xx codes such as NoContent come back by name, e.g. "NoContent".
        /// </summary>
        public async Task<string> MarkConnectorsOldAsync(string systemKey)
        {
            string controllerUrl = _urlBase + systemKey + "/ExportConnectors/MarkExportConnectorsAsOld";
            HttpResponseMessage response = await PutRequest(systemKey, controllerUrl, true);
            string result = response.StatusCode.ToString();
            return result == "OK" ? "OK" : result;
        }

        public async Task<string> DeleteOrphanConnectorRecordsAsync(string systemKey)
        {
            string controllerUrl = _urlBase + systemKey + "/ExportConnectors/DeleteOrphanConnectorRecords";
            HttpResponseMessage response = await PutRequest(systemKey, controllerUrl, true);
            string result = response.StatusCode.ToString();
            return result == "OK" ? "OK" : result;
        }

        /// <summary>
        /// Builds a registration DTO from the connector's metadata, then encrypts and PUTs it. The
        /// return follows the same status-name rule as MarkConnectorsOldAsync.
        /// </summary>
        public async Task<string> RegisterConnectorAsync(string systemKey, string dllName, IFpExportConnector exportConnector)
        {
            DtoConnectorRegistration dtoConnectorRegistration = GetConnectorRegistration(dllName, exportConnector);

            string controllerUrl = _urlBase + systemKey + "/ExportConnectors/RegisterExportConnector";
            DtoCipherData cipherConnectorRegistration = MakeEncryptedContent<DtoConnectorRegistration>(dtoConnectorRegistration);
            HttpResponseMessage response = await PutRequest<DtoCipherData>(systemKey, controllerUrl, true, cipherConnectorRegistration);

            string result = response.StatusCode.ToString();
            return result== "OK" ? "OK" : result;
        }

        /// <summary>
        /// Copies the connector's identity and descriptive fields, then maps its setting and
        /// mapping templates. If either getter returns null, the matching DTO property is left
        /// unset rather than set to an empty list. Enum-typed SettingType and MappingDataType are
        /// sent as their names, and each item carries the connector's name.
        /// </summary>
        private DtoConnectorRegistration GetConnectorRegistration(string dllName, IFpExportConnector exportConnector)
        {
            DtoConnectorRegistration result = new DtoConnectorRegistration();
            result.ConnectorGuidString = exportConnector.ConnectorId.ToString();
            result.ConnectorName = exportConnector.ConnectorName;
            result.ConnectorDescription = exportConnector.ConnectorDescription;
            result.ConnectorDllName = dllName;
            result.CanAddMappingsAtDesignTime = exportConnector.CanAddMappingsAtDesignTime;

            List<IFpExportSettingTemplate> requiredSettings = exportConnector.GetRequiredSettings();
            if (requiredSettings != null)
            {
                // Materialised with ToList so the DTO holds a fixed list, not a deferred query
                // over the connector's templates.
                List<DtoRequiredSetting> resultSettings = requiredSettings.Select(requiredSetting => new DtoRequiredSetting()
                {
                    ConnectorName = exportConnector.ConnectorName,
                    IsMandatory = requiredSetting.IsMandatory,
                    SettingDescription = requiredSetting.SettingDescription,
                    SettingName = requiredSetting.SettingName,
                    SettingType = requiredSetting.SettingType.ToString(),
                    SettingValueDefault = requiredSetting.SettingValueDefault
                }).ToList();

                result.RequiredSettings = resultSettings;
            }

            List<IFpExportMappingTemplate> requiredMappings = exportConnector.GetRequiredMappings();
            if (requiredMappings != null)
            {
                List<DtoRequiredMapping> resultMappings = requiredMappings.Select(requiredMapping => new DtoRequiredMapping()
                {
                    ConnectorName = exportConnector.ConnectorName,
                    IsMandatory = requiredMapping.IsMandatory,
                    Description = requiredMapping.Description,
                    MappingDataType = requiredMapping.MappingDataType.ToString(),
                    ParameterOrder = requiredMapping.ParameterOrder,
                    TargetName = requiredMapping.TargetName
                }).ToList();

                result.RequiredMappings = resultMappings;
            }

            return result;
        }

        /// <summary>
        /// Starts with an empty dictionary so a failed request returns empty rather than null. On
        /// success, the decrypted dictionary replaces it.
        /// </summary>
        public async Task<Dictionary<string, string>> GetTemplateFilestamps(string systemKey)
        {
            Dictionary<string, string> timestamps = new Dictionary<string, string>();

            string controllerUrl = _urlBase + systemKey + "/Templates/GetLastWritten";
            HttpResponseMessage response = await GetRequest(systemKey, controllerUrl, true);

            if (response.IsSuccessStatusCode)
            {
                timestamps = await GetDecryptedContentAsync<Dictionary<string, string>>(response);
            }
            return timestamps;
        }

        /// <summary>
        /// fileName becomes a path segment followed by a slash. Returns "" on a non-success status.
        /// </summary>
        public async Task<string> GetTemplateFilestamp(string systemKey, string fileName)
        {
            string timestamp = "";

            string controllerUrl = _urlBase + systemKey + "/Templates/GetLastWritten/" + fileName + "/";
            HttpResponseMessage response = await GetRequest(systemKey, controllerUrl, true);

            if (response.IsSuccessStatusCode)
            {
                timestamp = await GetDecryptedContentAsync<string>(response);
            }
            return timestamp;
        }

        /// <summary>
        /// Returns the decrypted string as sent by the server, or "" on a non-success status.
        /// </summary>
        public async Task<string> GetTemplateFileBase64(string systemKey, string fileName)
        {
            string fileBase64 = "";

            string controllerUrl = _urlBase + systemKey + "/Templates/Get/" + fileName + "/";
            HttpResponseMessage response = await GetRequest(systemKey, controllerUrl, true);

            if (response.IsSuccessStatusCode)
            {
                fileBase64 = await GetDecryptedContentAsync<string>(response);
            }
            return fileBase64;
        }

        /// <summary>
        /// Sends an authenticated DELETE with processId as a query parameter. Returns "OK" for any
        /// 2xx and otherwise the status name. Any exception, including token failures, is turned
        /// into its message instead of propagating.
        /// </summary>
        public async Task<string> Weed(string sysKey, string processId)
        {
            try
            {
                string controllerUrl = _urlBase + sysKey + "/Weed/Delete?processId=" + processId;                
                HttpResponseMessage response = await DeleteRequest(sysKey, controllerUrl, true);
                if (response.IsSuccessStatusCode)
                {
                    return "OK";
                }
                return response.StatusCode.ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion interface impl

        #region private fields
        /// <summary>
        /// Shared by every encrypt and decrypt in this class, and built in both constructors.
        /// </summary>
        private IFpCipherData _cipherData;

        private string _urlBase;

        private string _googleEmail;
        private string _googlePrivateKey;
        private string _microsoftClientSecret;
        private string _deviceId;
        private string _osVersion;

        /// <summary>
        /// Token clients are built lazily on first use and kept for the instance's lifetime.
        /// _microsoftClientScopes and _googleClientOptions are set at the same time as their
        /// clients.
        /// </summary>
        private IConfidentialClientApplication _microsoftClient;
        private string[] _microsoftClientScopes;
        private ServiceAccountCredential _googleClient;
        private OidcTokenOptions _googleClientOptions;

        /// <summary>
        /// Fetched on the first token request and reused, which fixes the provider choice for the
        /// lifetime of this instance.
        /// </summary>
        private DtoOAuthSettings _oauthSettings;

        private FpBigClientProxyServer _proxyServer;
        /// <summary>
        /// Starts empty and is replaced only by the full constructor, through GetProxyPassword.
        /// </summary>
        private string _proxyPassword = "";

        // keep time window at 5 mins
        private const int time_window_secs = 300;


        #endregion private fields

        #region private methods
        // deserialize a cipher_container coming back from  big web, and return the payload
        private async Task<T> GetDecryptedContentAsync<T>(HttpResponseMessage response)
        {
            IFpCipherData cipherData = _cipherData;
            // The body must be a cipher container. The cipher helper then decrypts it and recovers
            // a T, so T must match the type the server encrypted.
            DtoCipherData cipherContainer = await response.Content.ReadAsAsync<DtoCipherData>();
            return cipherData.GetPayload<T>(cipherContainer);
        }

        // serialize and encrypt a dto containing an Fp-serializable payload, encrypt it, and return it wrapped in a cipher_container
        private DtoCipherData MakeEncryptedContent<T>(T payload)
        {
            // Every outgoing payload is wrapped with the same "1" argument.
            return _cipherData.GetDtoCipherData(payload, "1");
        }

        /// <summary>
        /// Each call creates and disposes its own HttpClient and reapplies TLS 1.2. When
        /// authenticate is true, the token goes on this single request message. The response is
        /// handed to the caller, who reads its content after the client is disposed.
        /// </summary>
        private async Task<HttpResponseMessage> GetRequest(string sysKey, string url, bool authenticate)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (HttpClient client = GetHttpClient(url, false))
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                if (authenticate)
                {
                    string token = await AcquireToken(sysKey);
                    System.Net.Http.Headers.AuthenticationHeaderValue ah = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                    request.Headers.Authorization = ah;
                    HttpResponseMessage response = await client.SendAsync(request);
                    return response;
                }
                else
                {
                    HttpResponseMessage response = await  client.SendAsync(request);
                    return response;
                }
            }
        }

        /// <summary>
        /// Same as GetRequest, but a PUT with no content.
        /// </summary>
        private async Task<HttpResponseMessage> PutRequest(string sysKey, string url, bool authenticate)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (HttpClient client = GetHttpClient(url, false))
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
                if (authenticate)
                {
                    string token = await AcquireToken(sysKey);
                    System.Net.Http.Headers.AuthenticationHeaderValue ah = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                    request.Headers.Authorization = ah;
                    HttpResponseMessage response = await client.SendAsync(request);
                    return response;
                }
                else
                {
                    HttpResponseMessage response = await client.SendAsync(request);
                    return response;
                }
            }
        }

        /// <summary>
        /// Sends data as a JSON body. PutAsJsonAsync takes no request message, so the token goes on
        /// the client's default headers, which only affect this client because it is disposed when
        /// the call ends.
        /// </summary>
        private async Task<HttpResponseMessage> PutRequest<T>(string sysKey, string url, bool authenticate, T data)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (HttpClient client = GetHttpClient(url, false))
            {
                if (authenticate)
                {
                    //Send the request with bearer token for Authentication.
                    string token = await AcquireToken(sysKey);
                    System.Net.Http.Headers.AuthenticationHeaderValue ah = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                    client.DefaultRequestHeaders.Authorization = ah;
                    HttpResponseMessage response = await client.PutAsJsonAsync<T>(url, data);
                    return response;
                }
                else
                {
                    HttpResponseMessage response = await client.PutAsJsonAsync<T>(url, data);
                    return response;
                }
            }
        }

        /// <summary>
        /// The authenticated path calls DeleteAsync with the token in the client's default headers.
        /// The prepared request message is sent only when authenticate is false.
        /// </summary>
        private async Task<HttpResponseMessage> DeleteRequest(string sysKey, string url, bool authenticate)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (HttpClient client = GetHttpClient(url, false))
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
                if (authenticate)
                {
                    string token = await AcquireToken(sysKey);
                    System.Net.Http.Headers.AuthenticationHeaderValue ah = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                    client.DefaultRequestHeaders.Authorization = ah;
                    HttpResponseMessage response = await client.DeleteAsync(url);
                    return response;
                }
                else
                {
                    HttpResponseMessage response = await client.SendAsync(request);
                    return response;
                }
            }
        }


        // Some wrapping around what bigClient sets up - does proxy server stuff as well.
        private HttpClient GetHttpClient(string targetUrl, bool setAsBase)
        {
            // Starts with a plain client and replaces it with one built on a proxy handler when
            // ProxyRequired returns a proxy. Every caller here passes setAsBase false, so
            // BaseAddress stays unset. Any exception goes through ReThrow, so the null return is
            // never reached.
            HttpClient result = new HttpClient();

            try
            {
                if (string.IsNullOrEmpty(targetUrl))
                {
                    throw new ArgumentNullException("targetUrl");
                }

                IWebProxy proxyObject = ProxyRequired(targetUrl);
                if (proxyObject != null)
                {
                    result = new HttpClient(new HttpClientHandler { Proxy = proxyObject, UseProxy = true });
                }

                if (setAsBase)
                {
                    result.BaseAddress = new Uri(targetUrl);
                }

            }
            catch (Exception ex)
            {
                ReThrow(ex);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Returns the proxy for targetUrl, or null for a direct connection. Explicit settings take
        /// priority, and the system proxy is used only when it maps the URL to another address.
        /// targetUrl must be an absolute URI or the Uri constructor throws.
        /// </summary>
        private IWebProxy ProxyRequired(string targetUrl)
        {
            IWebProxy result = null;

            try
            {
                if (string.IsNullOrEmpty(targetUrl))
                {
                    throw new ArgumentNullException("targetUrl");
                }

                Uri myUri = new Uri(targetUrl);

                // _proxyServer is null when the parameterless constructor was used, and the system
                // proxy is then checked instead.
                if (_proxyServer != null && _proxyServer.ProxyRequired())
                {
                    UriBuilder proxyUriBuilder = new UriBuilder(_proxyServer.ProxyServer);
                    if (!string.IsNullOrEmpty(_proxyServer.ProxyPort))
                    {
                        int iPort = 0;
                        // A non-numeric port leaves iPort at 0, and that value is assigned as is.
                        int.TryParse(_proxyServer.ProxyPort, out iPort);
                        proxyUriBuilder.Port = iPort;
                    }

                    WebProxy explicitProxy = new WebProxy { Address = proxyUriBuilder.Uri };
                    // Credentials are attached only when both the account and the decrypted
                    // password are non-empty; otherwise the proxy is used without them.
                    if (!string.IsNullOrEmpty(_proxyServer.ProxyAccount) && !string.IsNullOrEmpty(_proxyPassword))
                    {
                        explicitProxy.Credentials = new NetworkCredential(_proxyServer.ProxyAccount, _proxyPassword);
                    }

                    result = explicitProxy;
                }
                else
                {
                    IWebProxy systemProxy = WebRequest.GetSystemWebProxy();
                    // GetProxy returns the target URI itself when the system proxy is bypassed for
                    // it. A different URI therefore means traffic goes through the proxy, which
                    // then gets the process's default credentials.
                    Uri failSafeProxyCheck = systemProxy.GetProxy(myUri);
                    if (!failSafeProxyCheck.Equals(myUri))
                    {
                        result = systemProxy;
                        result.Credentials = CredentialCache.DefaultCredentials;
                    }
                }

            }
            catch (Exception ex)
            {
                ReThrow(ex);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Packs the seven strings into one Base64 value through FpLib.StringArrayToBase64, keeping
        /// the argument order in the array.
        /// </summary>
        private string GetProfileHeaderBase64FromStrings(string user, string password, string deviceStrongId, string deviceName, string devicePhoneNo, string deviceOs, string clientId)
        {
            return FpLib.StringArrayToBase64(new string[] { user, password, deviceStrongId, deviceName, devicePhoneNo, deviceOs, clientId });
        }

        /// <summary>
        /// Returns the bearer token. Exceptions from fetching settings or from the identity
        /// provider reach the caller through ReThrow.
        /// </summary>
        public async Task<string> AcquireToken(string sysKey)
        {
            try
            {
                return await GetTokensAsync(sysKey);
            }
            catch (Exception ex)
            {
                ReThrow(ex);
                return null;
            }
        }

        /// <summary>
        /// Parses the token with ReadJwtToken, which only decodes it. Returns the value of the
        /// first "oid" claim, or an empty string when there is no token or no such claim.
        /// </summary>
        public async Task<string> GetTokenId(string sysKey)
        {
            string tokenId = string.Empty;
            string token = await AcquireToken(sysKey);
            if (!string.IsNullOrEmpty(token))
            {
                var jwtHandler = new JwtSecurityTokenHandler();
                var jwt = jwtHandler.ReadJwtToken(token);

                var oidClaim = jwt.Claims.Where(c => c.Type == "oid").FirstOrDefault();
                if (oidClaim != null)
                {
                    tokenId = oidClaim.Value;
                }
            }

            return tokenId;

        }

        /// <summary>
        /// Loads and caches the OAuth settings first, since both client builders read them.
        /// AuthType is compared in lower case: "Google" in any case selects the service account,
        /// and every other value selects Microsoft client credentials.
        /// </summary>
        private async Task<string> GetTokensAsync(string sysKey)
        {
            if (_oauthSettings == null)
            {
                _oauthSettings = await GetOAuthSettingsAsync(sysKey);
            }

            if (_oauthSettings.AuthType.ToLower() == "google")
            {
                if (_googleClient == null)
                {
                    BuildGoogleClient();
                }
                // The service account's access token is requested on every call before an OIDC ID
                // token for the configured audience is obtained; that ID token's string is
                // returned.
                await _googleClient.RequestAccessTokenAsync(CancellationToken.None);

                OidcToken idToken = await _googleClient.GetOidcTokenAsync(_googleClientOptions);
                return await idToken.GetAccessTokenAsync();


            }
            else
            {
                if (_microsoftClient == null)
                {
                    BuildMicrosoftClient();
                }
                // The confidential client instance is reused, so MSAL can serve later calls from
                // its application token cache.
                Microsoft.Identity.Client.AuthenticationResult result = await _microsoftClient.AcquireTokenForClient(_microsoftClientScopes).ExecuteAsync();
                return result.AccessToken;

            }
        }

        /// <summary>
        /// Builds the credential from the stored email and private key. The ID token audience is
        /// ClientAndroidId from the OAuth settings, so _oauthSettings must already be loaded, which
        /// GetTokensAsync ensures.
        /// </summary>
        private void BuildGoogleClient()
        {
            ServiceAccountCredential.Initializer init = new ServiceAccountCredential.Initializer(_googleEmail);
            init.Scopes = new string[] { "https://www.googleapis.com/auth/analytics.readonly" };
            _googleClient = new ServiceAccountCredential(init.FromPrivateKey(_googlePrivateKey));
            _googleClientOptions = OidcTokenOptions.FromTargetAudience(_oauthSettings.ClientAndroidId);
        }

        private void BuildMicrosoftClient()
        {
            if (_oauthSettings == null)
            {
                throw new NullReferenceException("oauthSettings cannot be null");
            }

            // Rewrites the configured scope into the client-credentials form, e.g.
            // "x/access_as_user" becomes "x/.default", and "openid" becomes ".default".
            string[] scopes = new string[] { _oauthSettings.Scope.Replace("access_as_user", ".default").Replace("openid", ".default") };
            // The authority is the token URL minus "/oauth2/token", e.g. ".../tenant/oauth2/token"
            // becomes ".../tenant". An empty result stops the build with an exception.
            string authority = _oauthSettings.AccessTokenUrl.Replace("/oauth2/token", "");
            if (string.IsNullOrEmpty(authority))
            {
                throw new ArgumentNullException("the authority uri cannot be deduced.");
            }

            string clientId = _oauthSettings.ClientDesktopId;
            string clientSecret = _microsoftClientSecret;
            if (string.IsNullOrEmpty(clientSecret))
            {
                throw new ArgumentNullException("the client secret cannot be deduced.");
            }

            // The second WithAuthority argument, true, turns on authority validation in MSAL.
            _microsoftClient = ConfidentialClientApplicationBuilder.Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority(new Uri(authority), true)
                .Build();
            _microsoftClientScopes = scopes;
        }

        /// <summary>
        /// Throws the given exception every time, so the return after each call in the catch blocks
        /// is never reached.
        /// </summary>
        private void ReThrow(Exception ex)
        {
            throw ex;
        }
        #endregion private methods

    }
}
