/*
 * Turns an exported form into documents and can email them, as a connector built on
 * FpExportConnectorBase. ExportItemAsync drives each item: LoadSettings copies app and assignment
 * settings into instance fields, and GetSaveFolder builds and creates the output folder.
 * EditAndSaveDocument then renders each configured template through DocGenerator and saves it in
 * the enabled formats, and EmailAttachments mails the collected files. _emailAttachmentPaths is
 * the state that the save and email steps share, so it is cleared at the start of each export and
 * filled before mailing. Each step reports "OK" or an error message, which ExportItemAsync maps to
 * a Success or Fail item, and email progress is kept in the item's ExportStateData so a retry can
 * tell whether the mail already went out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Words;
using Priveno.Net.Fp;
using Priveno.Net.Fp.Exporter.SendMailer;

namespace Priveno.Net.Fp.Exporter.DocConnector
{
    /// <summary>
    /// Settings live in instance fields, and LoadSettings only overwrites a field when its key is
    /// present. A value loaded by an earlier export on the same instance therefore stays in place
    /// when a later assignment lacks that key.
    /// </summary>
    public class ExpDocConnector : FpExportConnectorBase
    {
        //List to hold file paths for attachments created when exporting
        private List<string> _emailAttachmentPaths = new List<string>();
        /// <summary>
        /// Created anew by each EmailAttachments call, which is also the only place it is disposed,
        /// and only when sending fails.
        /// </summary>
        private Emailer _msg = null;

        //Local stores of app setting values. 
        private string _smtpPassword = "";
        /// <summary>
        /// An empty server address makes EmailAttachments skip sending while still returning "OK".
        /// </summary>
        private string _smtpServerAddress = "";
        private int _smtpPort;
        private string _smtpUserName = "";
        private bool _smtpEnableSsl;
        private string _addressOfSender = "";
        private string _senderName = "";
        private string _replyToAddress = "";
        private string _replyToName = "";
        /// <summary>
        /// Stays null until a DocumentTemplates setting is loaded. ExportItemAsync treats null or
        /// an empty array as a missing template and fails the item.
        /// </summary>
        private string[] _templateFilename = null;
        private string _templateFolderPath = "";
        private string _documentFolderPath = "";
        /// <summary>
        /// Kept as raw text. It is first filled from the BWSignatures app setting and then replaced
        /// by an assignment setting of the same name when one exists.
        /// </summary>
        private string _bwSignatures = "False";
        /// <summary>
        /// Passed to Emailer.Initialize. It starts as true until an AllowNullMailCredentials
        /// setting is parsed.
        /// </summary>
        private bool _allowNullCreds = true;
        /// <summary>
        /// When true, ExportItemAsync calls EmailAttachments only for forms in the Issued state.
        /// </summary>
        private bool _emailIssuedFormsOnly = false;
        private bool _exportAbandonedSubForms = false;
        /// <summary>
        /// Each save flag enables one output format in EditAndSaveDocument. All of them are false
        /// until settings turn them on.
        /// </summary>
        private bool _saveDoc;
        private bool _saveDocx;
        private bool _savePdf;
        private bool _saveTiff;
        /// <summary>
        /// When true, Aspose read-only protection is applied to the document before any format is
        /// saved.
        /// </summary>
        private bool _setDocsReadOnly;

        //Local stores of setting values
        private string _bodyPreText = "";
        private string _bodyPostText = "";
        private string _dynamicAddress = "";
        private string _fixedAddress = "";
        private string _fixedCc = "";
        private string _fixedBcc = "";
        private string _subjectPreText = "";
        private string _subjectDefName1 = "";
        private string _subjectDefName2 = "";
        private string _subjectPostText = "";
        /// <summary>
        /// Kept as text rather than parsed. CreateSubject compares it with "true" ignoring case, so
        /// values such as "yes" or "1", which BoolParse accepts elsewhere, do not add the form
        /// reference.
        /// </summary>
        private string _includeFormRef = "";
        private bool _sendToUser;
        private string _fileNamePrefix1 = "";
        private string _fileNamePrefix2 = "";
        private string _fileNameSuffix1 = "";
        private string _fileNameSuffix2 = "";
        /// <summary>
        /// Used in two places: as an extra folder level in GetSaveFolder and as a filename part in
        /// CreateFilename.
        /// </summary>
        private string _filenameSuffixAdded = "";
        private string _azureTranscriberAPIKey = "";
        private string _azureTranscriberLocation = "";
        private string _AWSTranscriberKey = "";
        private string _AWSTranscriberSecret = "";
        private string _AWSTranscriberLocation = "";
        private string _AWSBucketName = "";
        private string _IBMTranscriberKey = "";
        private string _IBMTranscriberEndpoint = "";
        /// <summary>
        /// Handed unchanged to DocGenerator.CreateDocument, together with _SubFormTemplateSuffix.
        /// </summary>
        private string _YesNoFtxtValues = "";
        private string _SubFormTemplateSuffix = "";

        //Equate to ExportConnector configuration
        public override Guid ConnectorId
        {
            // Parses the same literal on every read, so each call returns an equal Guid.
            get { return Guid.Parse("a988c26f-f298-4fff-bd54-4b0f281af676"); }
        }

        //Equate to ExportConnector configuration
        public override string ConnectorName
        {
            get { return "DocConnector"; }
        }


        //Equate to ExportConnector configuration
        public override string ConnectorDescription
        {
            get { return "Exports to various document formats, with email support"; }
        }


        //Specifies whether mappings can be added to an assignment at design time.
        //When mappings are required for settings, the export assistant will populate the mapping details for the 
        //user where mappings are required. 
        public override bool CanAddMappingsAtDesignTime
        {
            // Returns false here, and GetRequiredMappings returns null, so the connector declares
            // no field mappings.
            get { return false; }
        }

        //Require settings
        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            // A new list is built on every call. Every setting is typed as Text, and flags are
            // later read by BoolParse, so "true", "yes" and "1" in any letter case count as true.
            List<IFpExportSettingTemplate> mySettings = new List<IFpExportSettingTemplate>();

            //Mandatory settings
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "DocumentTemplates",
                SettingDescription = "Filenames of one or more document templates, separated by commas",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AllowNullMailCredentials",
                SettingDescription = "If true, and email username+password are empty, null credentials are sent",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "EmailIssuedFormsOnly",
                SettingDescription = "If true, only completed forms are emailed.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "ExportAbandonedSubForms",
                SettingDescription = "If true, will export abandoned/deleted sub form entries.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });

            // SaveDoc is the one format flag that is not mandatory. Like the other flags, it stays
            // false unless a setting enables it.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveDoc",
                SettingDescription = "If true, docs are saved in .doc format.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveDocx",
                SettingDescription = "If true, docs are saved in .docx format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SavePdf",
                SettingDescription = "If true, docs are saved in .pdf format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveTiff",
                SettingDescription = "If true, docs are saved in .tiff format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });


            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SetDocsReadOnly",
                SettingDescription = "If true, Word docs are protected read only",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });

            // SendToUser adds the user email form property as a recipient in EmailAttachments.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SendToUser",
                SettingDescription = "If True, email is sent to user who created the form.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "BodyPreText",
                SettingDescription = "Fixed text to appear at start of email body.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "BodyPostText",
                SettingDescription = "Fixed text to appear at end of email body.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // DynamicAddress is looked up with FindFields, and the formatted text of every field
            // found becomes a separate recipient.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "DynamicAddress",
                SettingDescription = "Data Dictionary name of field containing email address",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // FixedAddress, FixedCC and FixedBCC are each handed to the Emailer as one whole
            // string and are not split here.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedAddress",
                SettingDescription = "Fixed email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedCC",
                SettingDescription = "Fixed CC email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedBCC",
                SettingDescription = "Fixed BCC email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectPreText",
                SettingDescription = "Text to appear at start of subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // Only the first field found for each subject name is used in CreateSubject.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectDefName1",
                SettingDescription = "Data dictionary name of first field containing subject line text",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectDefName2",
                SettingDescription = "Data dictionary name of second field containing subject line text",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectPostText",
                SettingDescription = "Text to appear after DefName 1 and DefName 2 on subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // Only the text "true", in any letter case, enables the form reference in the subject.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "IncludeFormRef",
                SettingDescription = "If true, FormRef is placed at the end of the subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // Each of the four prefix and suffix settings is resolved in CreateFilename in turn:
            // first as a form property name, then as a field alt name, and finally as literal
            // text.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNamePrefix1",
                SettingDescription = "AltFieldName of first optional filename prefix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNamePrefix2",
                SettingDescription = "AltFieldName of second optional filename prefix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffix1",
                SettingDescription = "AltFieldName of first optional filename suffix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffix2",
                SettingDescription = "AltFieldName of second optional filename suffix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // Besides naming files, FileNameSuffixAdded also adds a folder level in GetSaveFolder.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffixAdded",
                SettingDescription = "This will be added onto the end of the filename to prevent clashes",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // The transcriber settings are stored into fields by LoadSettings.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AzureTranscriberAPIKey",
                SettingDescription = "If an Auzure audio transcriber is used, specify the API key for your account",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AzureTranscriberLocation",
                SettingDescription = "If an Azure audio transcriber is used, specify transcribe location",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AWSTranscriberKey",
                SettingDescription = "If an AWS audio transcriber is used, specify the API key for your account",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AWSTranscriberSecret",
                SettingDescription = "If an AWS audio transcriber is used, specify transcribe secret key",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AWSTranscriberLocation",
                SettingDescription = "If an AWS audio transcriber is used, specify AWS transcribe location",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AWSBucketName",
                SettingDescription = "If an AWS audio transcriber is used, specify the upload bucket name to use.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "IBMTranscribeKey",
                SettingDescription = "If an IBM audio transcriber is used, specify the API Key to use.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "IBMTranscribeEndpoint",
                SettingDescription = "If an IBM audio transcriber is used, specify the endpoint to use.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            // The two language-related settings below are passed straight to
            // DocGenerator.CreateDocument.
            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "SubFormTemplateSuffix",
                SettingDescription =
                    "Allows a suffix to be applied to a  subform filename in case a different language is being used.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            mySettings.Add(new FpExportSettingTemplate
            {
                SettingName = "AltFTxtForYesNo",
                SettingDescription =
                    "CSV style string in Yes,No order. YesNo FTXT substituted in the document for a different language.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            return mySettings;
        }

        //MainFunction
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment,
            IFpExportForm frm)
        {
            // Any exception thrown in this block lands in the catch below, including one from
            // LoadSettings or GetSaveFolder. That catch returns a Fail item with a fixed message
            // instead of the exception text.
            try
            {
                // Holds "OK" while every step succeeds. The first error text replaces it, and each
                // later step runs only while it still reads "OK", so the first failure stops all
                // further work.
                string strMessage = "OK";

                WriteLog("DocConnector is executing.", EntryType.Event, "DocConnector.ExportItem");

                //Load all of the settings
                LoadSettings();
                // Cleared before saving, so files from a form this instance exported earlier are
                // not mailed with this one.
                _emailAttachmentPaths.Clear();
                
                // Creates the OutputFolder, FormState and FormId folder chain when needed. The
                // same path is used for saving, for the .m4a lookup and for the email state file.
                string strSaveFolder = GetSaveFolder(frm, true);
                //Perform edits, save documents
                IFpTranscriber transcriber = null;
                // No transcriber is built here, so EditAndSaveDocument and DocGenerator receive
                // null. A null or empty template list falls through to the "Template file missing"
                // failure below.
                if (_templateFilename != null && _templateFilename.Any())
                {
                    // Templates are numbered from 1, and that number ends the saved file name, so
                    // "a.docx,b.docx" gives files ending in _1 and _2. After a failure the loop
                    // keeps running but skips every remaining template.
                    for (int i = 0; i <= _templateFilename.Count() - 1; i++)
                    {
                        if (strMessage == "OK")
                            strMessage = EditAndSaveDocument(frm, _templateFilename[i], i + 1, strSaveFolder, transcriber);
                    }

                    //Short pause prior to sending email
                    Thread.Sleep(5);

                    // With EmailIssuedFormsOnly set and the form in any other state, nothing is
                    // mailed. The item is still reported as a success when its documents saved.
                    if (!_emailIssuedFormsOnly || frm.FormState == FormState.Issued)
                    {
                        // EmailAttachments also writes item.ExportStateData. The response below
                        // copies that value, so the email outcome is available to a later retry.
                        if (strMessage == "OK") strMessage = EmailAttachments(frm, strSaveFolder, exportItem);
                    }

                    //Short pause prior to ending
                    Thread.Sleep(5);

                    ExportOutcomeStatus newStatus;
                    // Any text other than "OK" counts as failure, and that text becomes the item
                    // message.
                    if (strMessage == "OK")
                    {
                        WriteLog("Successfully completed export for " + frm.FormId.ToString(), EntryType.Event,
                            "DocConnector.ExportItem");
                        newStatus = ExportOutcomeStatus.Success;
                    }
                    else
                    {
                        WriteLog("Export failed for " + frm.FormId.ToString() + ": " + strMessage, EntryType.Event,
                            "DocConnector.ExportItem");
                        newStatus = ExportOutcomeStatus.Fail;
                    }

                    // The response repeats every identifier of the incoming item and replaces only
                    // the status and the message. AttemptCount is passed through unchanged.
                    FpExportItem responseItem = new Priveno.Net.Fp.FpExportItem(
                        exportItem.ItemId,
                        exportItem.ContainerId,
                        exportItem.ParentFormId,
                        exportItem.FormId,
                        exportItem.DestName,
                        newStatus,
                        exportItem.AttemptCount,
                        exportItem.ProcessId,
                        strMessage,
                        exportItem.ExportStateData);

                    return responseItem;
                }

                WriteLog("DocConnector failed to export: could not find template file.", EntryType.Event,
                    "DocConnector.ExportItem");

                // Reached only when no template names were configured. The ExportStateData passed
                // back is the incoming value, since no email step ran.
                FpExportItem responseItemError = new FpExportItem(
                    exportItem.ItemId,
                    exportItem.ContainerId,
                    exportItem.ParentFormId,
                    exportItem.FormId,
                    exportItem.DestName,
                    ExportOutcomeStatus.Fail,
                    exportItem.AttemptCount,
                    exportItem.ProcessId,
                    "Template file missing",
                    exportItem.ExportStateData);

                return responseItemError;
            }
            catch (Exception ex)
            {
                // The log entry carries the real exception text under the ExportForm location. The
                // returned item carries only the fixed message below, so the cause is found in the
                // log.
                WriteLog("DocConnector exception with form " + frm.FormId.ToString() + ": " + ex.Message, EntryType.Error,
                    GetType().Name + ".ExportForm", frm.FormId);

                FpExportItem responseItem = new Priveno.Net.Fp.FpExportItem(
                    exportItem.ItemId,
                    exportItem.ContainerId,
                    exportItem.ParentFormId,
                    exportItem.FormId,
                    exportItem.DestName,
                    ExportOutcomeStatus.Fail,
                    exportItem.AttemptCount,
                    exportItem.ProcessId,
                    "Form not passed to export connector.",
                    exportItem.ExportStateData);

                return responseItem;
            }
        }

        /// <summary>
        /// Drops the fraction without rounding, so 123.9 gives "123" and -1.5 gives "-1". Used for
        /// folder names and state-file names.
        /// </summary>
        private string DecimalToString(decimal decValue)
        {
            return decimal.Truncate(decValue).ToString();
        }

        /// <summary>
        /// Returns whether the folder exists, creating it first when blnCreate is true.
        /// Directory.CreateDirectory also creates missing parent folders and throws when creation
        /// fails.
        /// </summary>
        private bool CheckDirectoryExists(string strPath, bool blnCreate)
        {
            bool blnRetValue = Directory.Exists(strPath);

            if (!blnRetValue && blnCreate)
            {
                Directory.CreateDirectory(strPath);
                blnRetValue = Directory.Exists(strPath);
            }

            return blnRetValue;
        }

        /// <summary>
        /// Builds OutputFolder, FormState and FormId as folder levels, adding a FileNameSuffixAdded
        /// level when that is set. For example, output folder C:\out, state Issued, form id 123 and
        /// suffix v2 give C:\out\Issued\123\v2.
        /// </summary>
        protected string GetSaveFolder(IFpExportForm frm, bool blnCreateFolderStructure)
        {
            string tmpPath = Path.Combine(_documentFolderPath, frm.FormState.ToString());
            // This first level sits outside the try, so a failure here propagates to
            // ExportItemAsync.
            CheckDirectoryExists(tmpPath, blnCreateFolderStructure);

            // Failures in the deeper levels are swallowed, and the path built up to that point is
            // returned.
            try
            {
                tmpPath = Path.Combine(tmpPath, DecimalToString(frm.FormId));
                CheckDirectoryExists(tmpPath, blnCreateFolderStructure);

                if (!string.IsNullOrEmpty(_filenameSuffixAdded))
                {
                    tmpPath = Path.Combine(tmpPath, _filenameSuffixAdded);
                    CheckDirectoryExists(tmpPath, blnCreateFolderStructure);
                }
            }
            catch (Exception)
            {
            }

            return tmpPath;
        }

        /// <summary>
        /// Uses the DocGenerator to generate a document for the given form using the given
        /// template filename, then saves the document in the supplied save folder.
        /// </summary>
        [Obsolete("Use newer overload which includes transcriber parameter (which may be null)")]
        private string EditAndSaveDocument(IFpExportForm frm, string strTemplateFilename, int intSuffixId,
            string strSaveFolder)
        {
            // Forwards to the main overload with a null transcriber.
            return EditAndSaveDocument(frm, strTemplateFilename, intSuffixId, strSaveFolder, null);
        }

        /// <summary>
        /// Uses the DocGenerator to generate a document for the given form using the given
        /// template filename, then saves the document in the supplied save folder.
        /// </summary>
        private string EditAndSaveDocument(IFpExportForm frm, string strTemplateFilename, int intSuffixId,
            string strSaveFolder, IFpTranscriber transcriber)
        {
            // Returns "OK" or the exception message. ExportItemAsync skips every later template
            // once anything other than "OK" comes back.
            try
            {
                // A new generator is made for each template. Its log events are routed through
                // OnManageMessage into this connector's WriteLog.
                DocGenerator docGen = new DocGenerator();
                //Log any exceptions raised by DocGenerator using the ExportConnector
                //logging mechanism.
                docGen.RaiseWriteLogEvent += new EventHandler<WriteLogEventArgs>(OnManageMessage);

                //Create the document generator edited document for the given form
                Aspose.Words.Document doc = docGen.CreateDocument(
                    base.ExportResources, frm,
                    strTemplateFilename, _templateFolderPath, true, _exportAbandonedSubForms, transcriber,_YesNoFtxtValues,_SubFormTemplateSuffix, false);

                // CreateFilename returns a name without an extension, and each enabled format
                // appends its own.
                string strSaveFilename = CreateFilename(frm, intSuffixId);
                string strSaveFilenameCompleted = Path.Combine(strSaveFolder, strSaveFilename);

                string thefilename = "";
                // Protection is applied to the in-memory document before any save, so every format
                // written below comes from the protected document.
                if (_setDocsReadOnly)
                {
                    doc.Protect(ProtectionType.ReadOnly, "DOCUMENT_PROTECTION_PASSWORD");
                }

                // Formats are saved in the order tiff, doc, docx, pdf, and each save reassigns
                // thefilename. Only the last format saved is queued for email, so with SaveDocx
                // and SavePdf both true, only the .pdf is attached.
                if (_saveTiff)
                {
                    thefilename = strSaveFilenameCompleted + ".tiff";
                    doc.Save(thefilename, SaveFormat.Tiff);
                }

                if (_saveDoc)
                {
                    thefilename = strSaveFilenameCompleted+ ".doc";
                    doc.Save(thefilename, SaveFormat.Doc);
                }

                if (_saveDocx)
                {
                    thefilename = strSaveFilenameCompleted + ".docx";
                    doc.Save(thefilename, SaveFormat.Docx);
                }

                if (_savePdf)
                {
                    thefilename = strSaveFilenameCompleted + ".pdf";
                    doc.Save(thefilename, SaveFormat.Pdf);
                }

                // Stays empty when no format flag is set, and in that case no document is
                // attached.
                if (thefilename != "")
                {
                    _emailAttachmentPaths.Add(thefilename);
                }

                // Every .m4a file already in the save folder is also queued as an attachment. The
                // extension comparison is case-sensitive, so a file ending in .M4A is not picked
                // up.
                DirectoryInfo dir = new DirectoryInfo(strSaveFolder);
                string[] extensions = new[] { ".m4a" };
                var files = dir.EnumerateFiles();
                var filesWithExtensions = files.Where(f => extensions.Contains(f.Extension));

                foreach (var file in filesWithExtensions)
                {
                    _emailAttachmentPaths.Add(file.FullName);
                }
                return "OK";
            }
            catch (Exception ex)
            {
                // Logged against the form, then returned as the failure text.
                WriteLog(ex.Message, EntryType.Error, GetType().Name + ".EditAndSaveDocument", frm.FormId);
                return ex.Message;
            }
        }

        /// <summary>
        /// Passes the generator's message, entry type, location and form id to WriteLog unchanged.
        /// </summary>
        private void OnManageMessage(object sender, WriteLogEventArgs e)
        {
            WriteLog(e.Message, e.EvtType, e.Location, e.FormId);
        }

        /// <summary>
        /// App settings are read first, then assignment settings. BWSignatures appears in both
        /// sources, so an assignment value overrides the app value.
        /// </summary>
        private void LoadSettings()
        {
            _smtpPassword = GetAppSetting("SMTPPassword");
            _smtpServerAddress = GetAppSetting("SMTPServerAddress");
            _smtpUserName = GetAppSetting("SMTPUserName");
            // int.Parse throws on a missing or non-numeric SMTPPort. The export then ends in the
            // catch of ExportItemAsync as a failure.
            _smtpPort = int.Parse(GetAppSetting("SMTPPort"));
            _smtpEnableSsl = BoolParse(GetAppSetting("SMTPEnableSSL"));
            _addressOfSender = GetAppSetting("SMTPAddressOfSender");
            _senderName = GetAppSetting("SMTPSenderName");
            _replyToAddress = GetAppSetting("SMTPReplyToAddress");
            _replyToName = GetAppSetting("SMTPReplyToName");
            _bwSignatures = GetAppSetting("BWSignatures");
            _templateFolderPath = GetAppSetting("TemplateFolder");
            _documentFolderPath = GetAppSetting("OutputFolder");

            // With no assignment settings, every field set from assignments keeps the value it
            // already had.
            if (_baseAssignmentSettings != null)
            {
                var bas = _baseAssignmentSettings.ToArray();
                for (int i = 0; i <= bas.Count() - 1; i++)
                {
                    // Names are upper-cased, so matching ignores letter case. Unknown names are
                    // ignored, and a later duplicate overwrites an earlier one.
                    string DocumentKey = bas[i].SettingName.ToUpper();
                    string DocumentValue = bas[i].SettingValue;
                    switch (DocumentKey)
                    {
                        case ("IBMTRANSCRIBEKEY"):
                            _IBMTranscriberKey = DocumentValue;
                            break;
                        case ("IBMTRANSCRIBEENDPOINT"):
                            _IBMTranscriberEndpoint = DocumentValue;
                            break;
                        case ("AWSTRANSCRIBERKEY"):
                            _AWSTranscriberKey = DocumentValue;
                            break;
                        case ("AWSTRANSCRIBERSECRET"):
                            _AWSTranscriberSecret = DocumentValue;
                            break;
                        case ("AWSTRANSCRIBERLOCATION"):
                            _AWSTranscriberLocation = DocumentValue;
                            break;
                        case ("AWSBUCKETNAME"):
                            _AWSBucketName = DocumentValue;
                            break;
                        case ("AZURETRANSCRIBERAPIKEY"):
                            _azureTranscriberAPIKey = DocumentValue;
                            break;
                        case ("AZURETRANSCRIBERLOCATION"):
                            _azureTranscriberLocation = DocumentValue;
                            break;
                        case ("ALLOWNULLMAILCREDENTIALS"):
                            _allowNullCreds = BoolParse(DocumentValue);
                            break;
                        case ("EMAILISSUEDFORMSONLY"):
                            _emailIssuedFormsOnly = BoolParse(DocumentValue);
                            break;
                        case ("EXPORTABANDONEDSUBFORMS"):
                            _exportAbandonedSubForms = BoolParse(DocumentValue);
                            break;
                        case ("SAVEDOC"):
                            _saveDoc = BoolParse(DocumentValue);
                            break;
                        case ("SAVEDOCX"):
                            _saveDocx = BoolParse(DocumentValue);
                            break;
                        case ("SAVEPDF"):
                            _savePdf = BoolParse(DocumentValue);
                            break;
                        case ("SAVETIFF"):
                            _saveTiff = BoolParse(DocumentValue);
                            break;
                        case ("SETDOCSREADONLY"):
                            _setDocsReadOnly = BoolParse(DocumentValue);
                            break;
                        case ("DOCUMENTTEMPLATES"):
                            // The whole value is trimmed and then split on commas, so
                            // "a.docx,b.docx" yields two template names.
                            DocumentValue = DocumentValue.Trim();
                            char[] myChar = { ',' };
                            _templateFilename = DocumentValue.Split(myChar);
                            break;
                        case ("BODYPRETEXT"):
                            _bodyPreText = DocumentValue;
                            break;
                        case ("BODYPOSTTEXT"):
                            _bodyPostText = DocumentValue;
                            break;
                        case ("DYNAMICADDRESS"):
                            _dynamicAddress = DocumentValue;
                            break;
                        case ("FIXEDADDRESS"):
                            _fixedAddress = DocumentValue;
                            break;
                        case ("FIXEDCC"):
                            _fixedCc = DocumentValue;
                            break;
                        case ("FIXEDBCC"):
                            _fixedBcc = DocumentValue;
                            break;
                        case ("SUBJECTPRETEXT"):
                            _subjectPreText = DocumentValue;
                            break;
                        case ("SUBJECTPOSTTEXT"):
                            _subjectPostText = DocumentValue;
                            break;
                        case ("SUBJECTDEFNAME1"):
                            _subjectDefName1 = DocumentValue;
                            break;
                        case ("SUBJECTDEFNAME2"):
                            _subjectDefName2 = DocumentValue;
                            break;
                        case ("INCLUDEFORMREF"):
                            _includeFormRef = DocumentValue;
                            break;
                        case ("SENDTOUSER"):
                            _sendToUser = BoolParse(DocumentValue);
                            break;
                        case ("BWSIGNATURES"):
                            _bwSignatures = DocumentValue;
                            break;
                        case ("FILENAMEPREFIX1"):
                            _fileNamePrefix1 = DocumentValue;
                            break;
                        case ("FILENAMEPREFIX2"):
                            _fileNamePrefix2 = DocumentValue;
                            break;
                        case ("FILENAMESUFFIX1"):
                            _fileNameSuffix1 = DocumentValue;
                            break;
                        case ("FILENAMESUFFIX2"):
                            _fileNameSuffix2 = DocumentValue;
                            break;
                        case ("FILENAMESUFFIXADDED"):
                            _filenameSuffixAdded = DocumentValue;
                            break;
                        case ("SUBFORMTEMPLATESUFFIX"):
                            _SubFormTemplateSuffix = DocumentValue;
                            break;
                        case ("ALTFTXTFORYESNO"):
                            _YesNoFtxtValues = DocumentValue;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores letter case: "true", "yes" and "1" are true. Null, empty and any other text,
        /// such as "on" or "y", are false.
        /// </summary>
        private bool BoolParse(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            value = value.ToLower();

            if (value == "true" || value == "yes" || value == "1")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true on the first attempt, or when no state file exists for the form, and
        /// deletes the file in that case. On a retry with the file present it returns false.
        /// File.Delete does not throw for a missing file, and errors from GenerateStateFileName
        /// propagate.
        /// </summary>
        private bool CheckStateFile(string strFormID, string strFolder, IFpExportItem item)
        {
            bool blnRet = false;
            int intAttemptCount = item.AttemptCount;
            try
            {
                //Check for state file and generate one if need be
                string myStateFile = GenerateStateFileName(strFormID, strFolder);

                if (intAttemptCount == 0 || !File.Exists(myStateFile))
                {
                    File.Delete(myStateFile);
                    blnRet = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blnRet;
        }

        /// <summary>
        /// Decides from the item alone. On the first attempt, or with empty state data, it clears
        /// the state data and returns true. Otherwise it returns true unless the state contains
        /// "email sent" in any letter case, so a retry with state "Email fail:timeout" sends again
        /// while one with "Email sent" does not.
        /// </summary>
        private bool CheckIfEmailShouldBeSent(IFpExportItem item)
        {
            bool blnRet = false;

            int intAttemptCount = item.AttemptCount;
            string myStateData = item.ExportStateData;
            try
            {
                if (intAttemptCount == 0 || string.IsNullOrEmpty(myStateData))
                {
                    item.ExportStateData = string.Empty;
                    blnRet = true;
                }
                else
                {
                    if (!myStateData.ToUpper().Contains("EMAIL SENT"))
                    {
                        blnRet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blnRet;
        }

        /// <summary>
        /// Writes, or overwrites, a one-line marker file at the path from GenerateStateFileName.
        /// Errors propagate to the catch in EmailAttachments.
        /// </summary>
        private void CreateStateFile(string strFormID, string strFolder)
        {
            try
            {
                string myStateFile = GenerateStateFileName(strFormID, strFolder);
                string myStateData = "SendMail for form [" + strFormID + "] completed." + "\r\n";

                File.WriteAllText(myStateFile, myStateData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the path folder\&lt;formId&gt;_sendmail.state, for example 123_sendmail.state. It
        /// throws when the id or folder is empty or the folder does not exist, so the folder must
        /// be created first, as GetSaveFolder does.
        /// </summary>
        private string GenerateStateFileName(string strFormID, string strFolder)
        {
            string strRet = "";
            string strSuffix = @"_sendmail.state";

            try
            {
                if (string.IsNullOrEmpty(strFormID))
                    throw new NullReferenceException("The form id must be provided for email state checking");
                if (string.IsNullOrEmpty(strFolder))
                    throw new NullReferenceException("The folder name must be provided when email state checking");
                if (!Directory.Exists(strFolder))
                    throw new DirectoryNotFoundException("The export directory must exist when email state checking");

                strRet = Path.Combine(strFolder, strFormID + strSuffix);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return strRet;
        }

        /// <summary>
        /// Returns "OK" after a send and also when sending is skipped, either because the state
        /// shows an earlier send or because no SMTP server is set. Only an exception produces any
        /// other message.
        /// </summary>
        private string EmailAttachments(IFpExportForm frm, string strFolder, IFpExportItem item)
        {
            int intAttemptCount = item.AttemptCount;
            string myStateData = item.ExportStateData;

            try
            {
                // A new Emailer is made for each call, and its events are logged through
                // EmailMailEventMessage.
                _msg = new Emailer();
                _msg.EmailEventMessage += new EventHandler<EmailEventArgs>(EmailMailEventMessage);

                if (CheckIfEmailShouldBeSent(item))
                {
                    if (!string.IsNullOrEmpty(_smtpServerAddress))
                    {
                        _msg.Initialize(_smtpServerAddress, _smtpPort, _smtpEnableSsl, _smtpUserName, _smtpPassword,
                            _addressOfSender, _senderName, _replyToAddress, _replyToName, _allowNullCreds);

                        // The subject is built from settings and form fields by CreateSubject.
                        string myEmailSubject = CreateSubject(frm);
                        _msg.SetSubject(myEmailSubject);

                        // The body is the two fixed texts joined by CRLF. With both texts empty,
                        // the body is just the line break.
                        _msg.SetBody(_bodyPreText + "\r\n" + _bodyPostText);

                        //Send email attachments
                        if (_emailAttachmentPaths != null && _emailAttachmentPaths.Count > 0)
                        {
                            // Attaches the files that EditAndSaveDocument collected for every
                            // template of this export, in the order they were added.
                            for (int i = 0; i <= _emailAttachmentPaths.Count - 1; i++)
                            {
                                _msg.AddAttachment(_emailAttachmentPaths[i]);
                            }
                        }

                        //Check for sendto special field and push to email MAIL_TO
                        try
                        {
                            // Each recipient source has its own try, so a failure while adding one
                            // is logged and the others are still added.
                            List<IFpExportField> tmpFldDynamicAddress = FindFields(frm, _dynamicAddress);
                            if (tmpFldDynamicAddress != null && tmpFldDynamicAddress.Any())
                            {
                                foreach (var tmpValue in tmpFldDynamicAddress) _msg.AddRecipient(tmpValue.TextValueFormatted);
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Error, GetType().Name + ".ExportForm.DynamicAddress",
                                frm.FormId);
                        }

                        //Check for special recipient and push to email
                        try
                        {
                            // The FixedAddress text is passed in a single AddRecipient call.
                            if (_fixedAddress != "") _msg.AddRecipient(_fixedAddress);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Error, GetType().Name + ".ExportForm.FixedAddress", frm.FormId);
                        }

                        try
                        {
                            // Adds the email form property of the user who created the form.
                            if (_sendToUser) _msg.AddRecipient(frm.GetFormProperty(FormProperty.UserEmail));
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Error, GetType().Name + ".ExportForm.SendToUser", frm.FormId);
                        }

                        //CarbonCopy
                        try
                        {
                            if (_fixedCc != "") _msg.AddCc(_fixedCc);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Error, GetType().Name + ".ExportForm.CCAddress", frm.FormId);
                        }

                        //BlindCarbonCopy
                        try
                        {
                            if (_fixedBcc != "") _msg.AddBc(_fixedBcc);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Error, GetType().Name + ".ExportForm.BCCAddress", frm.FormId);
                        }

                        // The mail is sent before the state file and "Email sent" are
                        // written. Emailer reports a failed send as an exception event, which is
                        // thrown here, so the catch below records it and a retry sends again.
                        string sendError = null;
                        // Added after the logging handler, so an exception event is both logged
                        // and captured in sendError.
                        _msg.EmailEventMessage += (sender, e) => { if (e.IsException) sendError = e.GetDetails(); };
                        _msg.SendMail();
                        if (sendError != null) throw new Exception(sendError);
                        CreateStateFile(DecimalToString(frm.FormId), strFolder);
                        item.ExportStateData = "Email sent";
                    }
                }

                return "OK";
            } /*try*/
            catch (Exception ex)
            {
                // The failure text is stored on the item. Because it does not contain "email
                // sent", CheckIfEmailShouldBeSent allows a resend on a retry.
                item.ExportStateData = "Email fail:" + ex.Message;
                _msg.Dispose();
                return ex.Message;
            }
        }

        /// <summary>
        /// Logs each Emailer event as an error when it carries an exception, and as an event
        /// otherwise. Null event args are ignored.
        /// </summary>
        private void EmailMailEventMessage(object sender, EmailEventArgs e)
        {
            if (e != null)
            {
                string msgTxt = e.GetDetails();
                EntryType entryType = (e.IsException) ? EntryType.Error : EntryType.Event;
                WriteLog(msgTxt, entryType, "EmailerClass");
            }
        }

        /// <summary>
        /// Joins the pre-text, the two field values, the post-text and the form reference, each
        /// non-empty part followed by a space. With pre "Report", a first field reading "Site A",
        /// no second field, post "done" and IncludeFormRef true for form 123, the result is "Report
        /// Site A done 123". Without the reference, a trailing space remains.
        /// </summary>
        private string CreateSubject(IFpExportForm frm)
        {
            string strRetValue = _subjectPreText;
            string strValue1 = "";
            string strValue2 = "";
            string strAppend = _subjectPostText;
            string strReference = "";

            if (strRetValue != "")
            {
                strRetValue += " ";
            }

            if (_subjectDefName1 != "")
            {
                // Only the first field found is used. A missing field or empty text leaves the
                // part out, with no extra space.
                List<IFpExportField> fld = FindFields(frm, _subjectDefName1);
                if (fld != null && fld.Any())
                {
                    strValue1 = fld.First().TextValueFormatted;
                }

                if (strValue1 != "")
                {
                    strValue1 += " ";
                }
            }

            if (_subjectDefName2 != "")
            {
                List<IFpExportField> fld = FindFields(frm, _subjectDefName2);
                if (fld != null && fld.Any())
                {
                    strValue2 = fld.First().TextValueFormatted;
                }

                if (strValue2 != "")
                {
                    strValue2 += " ";
                }
            }

            if (strAppend != "")
            {
                strAppend += " ";
            }

            // Uses the current culture, unlike CreateFilename, which formats the id with the
            // invariant culture.
            if (_includeFormRef.ToUpper() == "TRUE")
            {
                strReference = frm.FormId.ToString(CultureInfo.CurrentCulture);
            }

            return strRetValue + strValue1 + strValue2 + strAppend + strReference;
        }

        /// <summary>
        /// Builds prefix1_prefix2_formref_suffix1_suffix2_added_number, leaving out empty parts
        /// together with their underscores. With prefix1 resolving to "Site", no description, form
        /// id 123, FileNameSuffixAdded "v2" and template 1, the name is "Site_123_v2_1". A null
        /// form gives an empty name.
        /// </summary>
        private string CreateFilename(IFpExportForm frm, int intSuffixId)
        {
            StringBuilder strRetValue = new StringBuilder();

            if (frm != null)
            {
                // Each part tries, in order, a form property of that name, then a field with that
                // alt name, then the setting text itself, each capped at 40 characters.
                string strPrefix1 = GetPropertyByPropertyName(frm, _fileNamePrefix1, 40);
                if (strPrefix1 == "") strPrefix1 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix1, 40);
                if (strPrefix1 == "") strPrefix1 = GetLiteralText(_fileNamePrefix1, 40);

                string strPrefix2 = GetPropertyByPropertyName(frm, _fileNamePrefix2, 40);
                if (strPrefix2 == "") strPrefix2 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix2, 40);
                if (strPrefix2 == "") strPrefix2 = GetLiteralText(_fileNamePrefix2, 40);

                string strFormRef;

                // A non-empty form description replaces the form id and is not shortened. Any
                // invalid characters in it are replaced later by GetSafeFilename.
                if (frm.GetFormProperty(FormProperty.FormDescription) == "")
                {
                    strFormRef = frm.FormId.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    strFormRef = frm.GetFormProperty(FormProperty.FormDescription);
                }

                string strSuffix1 = GetPropertyByPropertyName(frm, _fileNameSuffix1, 40);
                if (strSuffix1 == "") strSuffix1 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix1, 40);
                if (strSuffix1 == "") strSuffix1 = GetLiteralText(_fileNameSuffix1, 40);

                string strSuffix2 = GetPropertyByPropertyName(frm, _fileNameSuffix2, 40);
                if (strSuffix2 == "") strSuffix2 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix2, 40);
                if (strSuffix2 == "") strSuffix2 = GetLiteralText(_fileNameSuffix2, 40);

                if (strPrefix1 != "") strRetValue.Append(strPrefix1 + "_");

                if (strPrefix2 != "") strRetValue.Append(strPrefix2 + "_");

                strRetValue.Append(strFormRef + "_");

                if (strSuffix1 != "") strRetValue.Append(strSuffix1 + "_");

                if (strSuffix2 != "") strRetValue.Append(strSuffix2 + "_");

                if (!string.IsNullOrEmpty(_filenameSuffixAdded))
                    strRetValue.Append(_filenameSuffixAdded + "_");

                // ExportItemAsync passes numbers from 1, so the template number ends the name. A
                // value of 0 or less leaves the trailing underscore of the previous part.
                if (intSuffixId > 0)
                    strRetValue.Append(intSuffixId.ToString(CultureInfo.InvariantCulture));
            }

            return GetSafeFilename(strRetValue.ToString());
        }

        /// <summary>
        /// Replaces each invalid filename character with an underscore, so "a/b" becomes "a_b". On
        /// any exception, such as a null name, the input is returned unchanged.
        /// </summary>
        public string GetSafeFilename(string filename)
        {
            try
            {
                return string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
            }
            catch (Exception)
            {
                return filename;
            }
        }

        /// <summary>
        /// Looks up the form property under the upper-cased name. Invalid filename characters and
        /// underscores become '-', so "A_B/C" becomes "A-B-C" and underscores are left only as part
        /// separators. The result is cut to intMaxLength, and an empty name gives "".
        /// </summary>
        private string GetPropertyByPropertyName(IFpExportForm frm, string propertyName, int intMaxLength)
        {
            string myRetValue = "";
            if (frm != null)
            {
                if (!string.IsNullOrEmpty(propertyName))
                {
                    //Check if valid property
                    myRetValue = frm.GetFormProperty(propertyName.ToUpper());

                    foreach (char c in Path.GetInvalidFileNameChars())
                    {
                        myRetValue = myRetValue.Replace(c, '-');
                    }

                    myRetValue = myRetValue.Replace('_', '-');
                }
            }

            if (myRetValue.Length > intMaxLength)
                myRetValue = myRetValue.Left(intMaxLength);

            return myRetValue;
        }

        /// <summary>
        /// Returns the formatted text of the field with this alt name, shortened to maxLength. A
        /// missing field or empty name gives "". Unlike property values, underscores and invalid
        /// characters are not replaced here.
        /// </summary>
        private string GetFormattedTextByAltFieldName(IFpExportForm frm, string altFieldName, int maxLength)
        {
            if (!string.IsNullOrEmpty(altFieldName))
            {
                IFpExportField fld = FindField(frm, altFieldName);
                return fld != null ? fld.TextValueFormatted.Left(maxLength) : "";
            }

            return "";
        }

        /// <summary>
        /// Returns the setting text itself, shortened to maxLength, or "" for null or empty input.
        /// </summary>
        private string GetLiteralText(string text, int maxLength)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Left(maxLength);
            }

            return "";
        }

        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {
            // Null means no mappings are required, in line with CanAddMappingsAtDesignTime
            // returning false.
            return null;
        }
    }
}
