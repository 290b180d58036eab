/*
 * Turns one form into filled Word-template documents through Aspose.Words, saves them in the
 * chosen formats, can email them, and then hands control to a derived connector. ExportItem drives
 * each run. LoadSettings fills the instance fields from application settings and the assignment,
 * and ResolveMappingValues builds the upper-cased lookup that GetResolvedMappingValue reads.
 * EditAndSaveDocument records one saved path per template in _emailAttachmentPaths, and
 * EmailAttachments mails those paths, using a state file in the output folder to skip resending on
 * retries. The derived class is asked for the file-list category, extra settings and mappings, and
 * unknown settings, and runs last through ExportItemDerived, whose message decides the outcome.
 * Settings and per-run lists live in instance fields that calls on the same instance share, so
 * LoadSettings must run before any helper that reads them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Priveno.Net.Fp.Exporter.SendMailer;
using Aspose.Words;
using Document = Aspose.Words.Document;

namespace Priveno.Net.Fp.Exporter.ConnectorBase
{
    /// <summary>
    /// Derived classes pass their identity through the constructor and implement the abstract hooks
    /// declared below; each hook is called from ExportItem, GetRequiredSettings,
    /// GetRequiredMappings or LoadSettings.
    /// </summary>
    [Serializable]
    public abstract class ExportConnectorHelperBase : FpExportConnectorBase
    {
        /// <summary>
        /// Value ParseImageDimension returns for a missing, unparsable or zero size, so a caller
        /// can tell "not given" from a parsed dimension.
        /// </summary>
        private const double DEFAULT_IMAGE_DIMENSION = -1.0;
        /// <summary>
        /// Fallback identity used when the constructor receives a null or empty GUID string; the
        /// name and description fields below fall back the same way.
        /// </summary>
        private Guid _connectorGuid = Guid.Parse("014346a5-a11a-b11b-c11c-fdbaad1bdc7b");
        private string _connectorName = "Change Me";
        private string _connectorDescription = "Connector Description Change Me";
        /// <summary>
        /// Set only by the constructor and reported unchanged through CanAddMappingsAtDesignTime.
        /// </summary>
        private bool _canAddMappingsAtDesignTime = false;
        
        #region Email Variables

        /// <summary>
        /// A new mailer is created by each EmailAttachments call and subscribed to for logging; it
        /// stays in this field after the call returns.
        /// </summary>
        private Emailer _msg = null;
        /// <summary>
        /// Paths of saved documents for the current export, one per template that saved at least
        /// one format. Cleared at the start of ExportItem, filled by EditAndSaveDocument, and read
        /// by EmailAttachments and for the OnlyEmailedFileNames list.
        /// </summary>
        private List<string> _emailAttachmentPaths = new List<string>();


        #endregion
        #region Export Files captured at connector level

        /// <summary>
        /// Chooses which paths ExportItem hands to ExportItemDerived after mailing: only the
        /// attachment paths, or every non-state file found in the form's output folder.
        /// </summary>
        public enum FileAttachmentsCateogories
        {
            OnlyEmailedFileNames = 0,
            AllProducedFileNames = 1,
        }
        /// <summary>
        /// Overwritten on every ExportItem call through GetFileNameCollectionTypeDerived, so this
        /// initial value is only what the derived class sees before it chooses.
        /// </summary>
        private FileAttachmentsCateogories _sendAllFilesToSubclass = FileAttachmentsCateogories.OnlyEmailedFileNames;
        
        /// <summary>
        /// Called by implemented connector to say what files are to be exported. This determines what is passed to the connector exported item
        /// </summary>
        /// <param name="intSelection"></param>
        protected abstract void GetFileNameCollectionTypeDerived(ref FileAttachmentsCateogories intSelection);
        

        #endregion
        #region Setting variables local to this class

        /// <summary>
        /// The defaults below apply only when the assignment omits a setting, and some differ from
        /// the SettingValueDefault advertised in GetRequiredSettings: _saveDocx starts false while
        /// SaveDocx advertises "true". LoadSettings writes only the settings it finds, so a value
        /// loaded for one export stays in place for the next export on the same instance unless
        /// that assignment sets it again.
        /// </summary>
        private bool _createDocuments = true;
        private bool _sendEmails = true;
        /// <summary>
        /// Filled by LoadSettings: 25 when SMTPPort is empty, and 0 when its text does not parse as
        /// an integer.
        /// </summary>
        private int _smtpPort;
        private bool _smtpEnableSsl;
        private bool _verboseMode = false;
        private string _smtpPassword = "";
        private string _smtpServerAddress = "";
        private string _smtpUserName = "";
        private string _addressOfSender = "";
        private string _senderName = "";
        private string _replyToAddress = "";
        private string _replyToName = "";
        private string _templateFolderPath = "";
        private string _documentFolderPath = "";
        /// <summary>
        /// Template names from the DocumentTemplates setting. While this is null, an export with
        /// documents enabled ends as "Template File Missing".
        /// </summary>
        private string[] _templateFilename;
        private bool _setDocsReadOnly;
        /// <summary>
        /// Forwarded to Emailer.Initialize. Its field default (true) differs from the "false" that
        /// AllowNullMailCredentials advertises.
        /// </summary>
        private bool _allowNullCreds = true;
        private bool _emailIssuedFormsOnly = false;
        private bool _exportAbandonedSubForms = false;
        private bool _saveDoc = false;
        private bool _saveDocx = false;
        private bool _savePdf = false;
        private bool _saveTiff = false;
        private bool _saveXml = false;
        private bool _sendToUser = false;
        private string _bwSignatures = "False";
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
        private string _includeFormRef = "";
        private string _fileNamePrefix1 = "";
        private string _fileNamePrefix2 = "";
        private string _fileNameSuffix1 = "";
        private string _fileNameSuffix2 = "";
        /// <summary>
        /// Used twice: as an extra folder level under the form id in GetSaveFolder, and as a
        /// filename part in CreateFilename.
        /// </summary>
        private string _filenameSuffixAdded = "";
        /// <summary>
        /// Passed unchanged to DocGenerator.CreateDocument; its setting describes it as Yes,No text
        /// in CSV form.
        /// </summary>
        private string _YesNoFtxtValues = "";
        /// <summary>
        /// Passed unchanged to DocGenerator.CreateDocument together with the template name.
        /// </summary>
        private string _SubFormTemplateSuffix = "";

        /// <summary>
        /// used for mapping values that have been retrieved via the mapping
        /// dictionary
        /// </summary>
        private Dictionary<string, object> _resolvedMappingValues = new Dictionary<string, object>();
        #endregion
        /// <summary>
        /// Each argument replaces its field default only when it is non-empty. A non-empty
        /// connectorGuid must be valid GUID text, because Guid.Parse throws FormatException
        /// otherwise and construction fails.
        /// </summary>
        protected ExportConnectorHelperBase(string connectorGuid, string connectorName, string connectorDescription, bool canAddMappingsAtDesignTime) : base()
        {
            if (!string.IsNullOrEmpty(connectorGuid))
                _connectorGuid = Guid.Parse(connectorGuid);
            if (!string.IsNullOrEmpty(connectorName))
                _connectorName = connectorName;
            if (!string.IsNullOrEmpty(connectorDescription))
                _connectorDescription = connectorDescription;

            _canAddMappingsAtDesignTime = canAddMappingsAtDesignTime;
        }
        public override Guid ConnectorId
        {
            get { return this._connectorGuid; }
        }

        public override string ConnectorName
        {
            get { return this._connectorName; }
        }

        public override string ConnectorDescription
        {
            get { return this._connectorDescription; }
        }

        public override bool CanAddMappingsAtDesignTime
        {
            get { return _canAddMappingsAtDesignTime; }
        }

        /// <summary>
        /// This example contains the real methods associated with the export employed by this connector.
        /// </summary>
        /// <param name="exportItem">The <see cref="IFpExportItem"/> results of the export task will get assigned to.</param>
        /// <param name="exportAssignment">Passed through to the derived connector.</param>
        /// <param name="form">The <see cref="FpExportForm"/> instance representing the top-level form being processed/exported by this connector.</param>
        /// <returns>The finished <see cref="IFpExportItem"/> instance.</returns>
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form)
        {
            // Runs ExportItem on the calling thread and returns its result directly; no task is
            // started here.
            return ExportItem(exportItem, exportAssignment, form);
        }
        #region Export Item implementation stuff

        /// <summary>
        /// strMessage carries the running status. It starts as "OK", each later step runs only
        /// while it is still "OK", and any other text becomes both the failure reason and the
        /// message stored on the returned item. Every path returns a new FpExportItem, and
        /// exceptions are turned into a Fail item instead of propagating.
        /// </summary>
        public IFpExportItem ExportItem(IFpExportItem exportItem, object exportAssignment, IFpExportForm frm)
        {
            string strMessage = "OK";          
            try
            {  
                // Written before LoadSettings, so a verbose-only flag here would be judged against
                // the VerboseMode value left by the previous export.
                WriteLogIntermediate("connector executing", EntryType.Event, "ExportItem", false);

                // Must come before everything below: template names, the output folder, mail
                // settings and every flag are read from it.
                LoadSettings();
                // Cleared before any template is processed so that paths from an earlier export on
                // this instance are not mailed again.
                _emailAttachmentPaths.Clear();
                // should the image file names be transferred to email?
                GetFileNameCollectionTypeDerived(ref _sendAllFilesToSubclass);
                // Stays empty on every path that sends no mail, and that empty list is what the
                // derived call receives then.
                List<EmailAttachmentInfo> fileNamesToSendByEmail = new List<EmailAttachmentInfo>();

                // create the mapping dictionary (name/value pairs extracted from mapping names rather than row map names)
                // this is mainly to get around the issue of not being able to change the mapping rows names post
                // assignment and also the issue of being able to reference a column with a media type in the
                // second part of the mapping row name
                _resolvedMappingValues = ResolveMappingValues(frm, 5000);

                // When false, no document, mail or state file is produced, and the derived
                // connector runs directly with an empty file list.
                if (_createDocuments)
                {
                    // the folder the generated documents were saved in
                    string strGeneratedFilename = "";

                    // A null or empty template list skips to the "Template File Missing" result
                    // after this block. An empty DocumentTemplates value still yields one empty
                    // entry, so it passes this check.
                    if (_templateFilename != null && _templateFilename.Any())
                    {
                        // Every index is visited, but once one template returns a non-"OK" message
                        // the remaining ones are skipped. strGeneratedFilename holds the output
                        // folder from the last call that ran; all templates of a form resolve to
                        // the same folder, so any successful call gives the right value. Example:
                        // with three templates where the second fails, strMessage holds its error
                        // and the third is never generated.
                        for (int idx = 0; idx <= _templateFilename.Count() - 1; idx++)
                        {
                            if (strMessage == "OK")
                                strMessage = EditAndSaveDocument(frm, _templateFilename[idx], idx + 1, out strGeneratedFilename);
                        }
                        // pause to allow files to be saved BEFORE doing mail task
                        System.Threading.Thread.Sleep(3000);

                        // Starts as Fail and is assigned on every branch below.
                        ExportOutcomeStatus exportOutcome = ExportOutcomeStatus.Fail;
                        // Same rule as CanBeProcessedBasedOnIssueStatus: true unless
                        // EmailIssuedFormsOnly is set and the form is not Issued. A form that
                        // fails this test gets no mail and no derived call, and is still marked
                        // Success.
                        if (!_emailIssuedFormsOnly || (_emailIssuedFormsOnly && frm.FormState == FormState.Issued))
                        {
                            if (_sendEmails)
                            {
                                // A template failure skips the mail; strMessage keeps the template
                                // error, and the file list below is still built.
                                if (strMessage == "OK")
                                    strMessage = EmailAttachments(frm, strGeneratedFilename, exportItem.AttemptCount);
                                fileNamesToSendByEmail = new List<EmailAttachmentInfo>();
                                // The list is built whether or not the mail went out.
                                // OnlyEmailedFileNames gives one path per saved template.
                                // AllProducedFileNames lists every non-state file in the form
                                // folder, which can include files left by earlier exports of the
                                // same form in the same state.
                                switch (_sendAllFilesToSubclass)
                                {
                                    case FileAttachmentsCateogories.OnlyEmailedFileNames:
                                        fileNamesToSendByEmail = EmailAttachmentInfo.CreateCollection(_emailAttachmentPaths);
                                        break;
                                    case FileAttachmentsCateogories.AllProducedFileNames:
                                        List<string> lstRequested = GetAllFilenamesProduced(strGeneratedFilename);
                                        fileNamesToSendByEmail = EmailAttachmentInfo.CreateCollection(lstRequested);
                                        break;
                                }                                
                                WriteLogIntermediate($"Allow document writes to complete before carrying on.. {frm.FormId}", EntryType.Event, "ExportItem", false, frm.FormId);
                                // With the earlier 3000 ms pause, this blocks the calling thread
                                // for 8 seconds per mailed export before the derived connector
                                // runs.
                                System.Threading.Thread.Sleep(5000);
                            }


                            // run this method last in case the override is raising mapping exceptions
                            ExportItemDerived(exportItem, exportAssignment, frm, _emailIssuedFormsOnly, fileNamesToSendByEmail, _baseAssignmentSettings, _baseAssignmentMappings, ref strMessage);

                            // strMessage is whatever ExportItemDerived left in its ref parameter,
                            // so the derived class decides the final text; only the exact string
                            // "OK" counts as success.
                            if (strMessage == "OK")
                            {
                                WriteLogIntermediate($"Successfully completed export for {frm.FormId}", EntryType.Event, "ExportItem", false, frm.FormId);
                                exportOutcome = ExportOutcomeStatus.Success;
                            }
                            else
                            {
                                WriteLogIntermediate($"Export failed for {frm.FormId}: {strMessage}", EntryType.Event, "ExportItem", false, frm.FormId);
                                exportOutcome = ExportOutcomeStatus.Fail;
                            }
                        }
                        else
                        {
                            WriteLogIntermediate($"Successfully completed export (not completed-not sent) {frm.FormId}", EntryType.Event, "ExportItem", false, frm.FormId);
                            exportOutcome = ExportOutcomeStatus.Success;
                        }

                        // Identity, destination, attempt count and process id are copied from the
                        // incoming item; only the outcome and the message come from this run.
                        FpExportItem fpRow = new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, exportOutcome, exportItem.AttemptCount, exportItem.ProcessId, strMessage, "export-state-data");
                        return fpRow;

                    }
                }
                else
                {
                    // run this method last in case the override is raising mapping exceptions
                    ExportItemDerived(exportItem, exportAssignment, frm, _emailIssuedFormsOnly, fileNamesToSendByEmail, _baseAssignmentSettings, _baseAssignmentMappings, ref strMessage);

                    // Same outcome rule as the document path: only the exact string "OK" gives
                    // Success.
                    ExportOutcomeStatus exportOutcome = ExportOutcomeStatus.Fail;
                    if (strMessage == "OK")
                    {
                        WriteLogIntermediate($"Successfully completed export for {frm.FormId}", EntryType.Event, "ExportItem", false, frm.FormId);
                        exportOutcome = ExportOutcomeStatus.Success;
                    }
                    else
                    {
                        WriteLogIntermediate($"Export failed for {frm.FormId}: {strMessage}", EntryType.Event, "ExportItem", false, frm.FormId);
                        exportOutcome = ExportOutcomeStatus.Fail;
                    }

                    FpExportItem fpRow = new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, exportOutcome, exportItem.AttemptCount, exportItem.ProcessId, strMessage, "export-state-data");
                    return fpRow;
                }
                // Reached only when CreateDocuments is on and no template names were loaded.
                WriteLogIntermediate("failed to export: could not find template file.", EntryType.Event, "ExportItem", false, frm.FormId);

                FpExportItem fpFailedRow = new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Template File Missing", "export-state-data");
                return fpFailedRow;
                
            }
            catch (Exception ex)
            {
                // Exceptions from settings, mapping resolution, the derived call or the steps
                // above end here. They produce a Fail item with a fixed message, and the exception
                // text goes only to the log.
                WriteLogIntermediate($"exception with form {frm.FormId}: {ex.Message}", EntryType.Exception, "ExportForm", false, frm.FormId);
                return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, 
                    exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, 
                    exportItem.AttemptCount, exportItem.ProcessId, "Form not passed to export connector", "export-state-data");
            }
        }



        /// <summary>
        /// Implemented by the derived class. Has access to the assigned settings and mappings
        /// </summary>
        /// <param name="exportItem"></param>
        /// <param name="strMessage"></param>
        /// <param name="exportAssignment"></param>
        /// <param name="frm"></param>
        /// <param name="issuedOnly"></param>
        /// <param name="fileNames"></param>
        /// <param name="assignedSettings"></param>
        /// <param name="assignedMappings"></param>
        protected abstract void ExportItemDerived(IFpExportItem exportItem, object exportAssignment, 
            IFpExportForm frm, bool issuedOnly, 
            List<EmailAttachmentInfo> fileNames, 
            IEnumerable<IFpSetting> assignedSettings, 
            IEnumerable<IFpMapping> assignedMappings,
            ref string strMessage);


        #endregion
        #region Settings and Mappings

        
        /// <summary>
        /// Lists the settings every derived connector inherits, then passes the list by ref to
        /// GetRequiredSettingsDerived, which can add, remove or replace entries before it is
        /// returned. Every entry is a Text setting; the yes/no ones are read back through
        /// BoolParse. A name that matches no case in LoadSettings after upper-casing is routed to
        /// LoadSettingDerived. SaveXml is read by LoadSettings but is not listed here.
        /// </summary>
        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            List<IFpExportSettingTemplate> lstOut = new List<IFpExportSettingTemplate>();         
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "CreateDocuments",
                SettingDescription = "State whether documents will be created (true = no emails too)",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SendEmails",
                SettingDescription = "State whether emails will be sent ",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
            
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "VerboseMode",
                SettingDescription = "Increase the amount of logging for analysis purposes",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });
            // LoadSettings trims the whole value and splits it on commas without trimming each
            // name, so "a.docx, b.docx" gives " b.docx" as the second template name.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "DocumentTemplates",
                SettingDescription = "Filenames of one or more document templates, separated by commas",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });

            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "EmailIssuedFormsOnly",
                SettingDescription = "If true, only completed forms are emailed.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "ExportAbandonedSubForms",
                SettingDescription = "If true, will export abandoned/deleted sub form entries.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "AllowNullMailCredentials",
                SettingDescription = "If true, and email username+password are empty, null credentials are sent",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveDoc",
                SettingDescription = "If true, docs are saved in .doc format.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveDocx",
                SettingDescription = "If true, docs are saved in .docx format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SavePdf",
                SettingDescription = "If true, docs are saved in .pdf format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SaveTiff",
                SettingDescription = "If true, docs are saved in .tiff format.",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "false"
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SetDocsReadOnly",
                SettingDescription = "If true, Word docs are protected read only",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "true"
            });
        
            // Advertised with an empty default, which BoolParse reads as false.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SendToUser",
                SettingDescription = "If True, email is sent to user who created the form.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "BodyPreText",
                SettingDescription = "Fixed text to appear at start of email body.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "BodyPostText",
                SettingDescription = "Fixed text to appear at end of email body.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // GetRecipients adds the formatted text of every field matching this name as a To
            // address.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "DynamicAddress",
                SettingDescription = "Data Dictionary name of field containing email address",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // GetRecipients adds the whole value as one To entry without splitting it on commas.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedAddress",
                SettingDescription = "Fixed email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedCC",
                SettingDescription = "Fixed CC email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FixedBCC",
                SettingDescription = "Fixed BCC email addresses separated by commas",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectPreText",
                SettingDescription = "Text to appear at start of subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectDefName1",
                SettingDescription = "Data dictionary name of first field containing subject line text",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectDefName2",
                SettingDescription = "Data dictionary name of second field containing subject line text",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SubjectPostText",
                SettingDescription = "Text to appear after DefName 1 and DefName 2 on subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // CreateSubject compares this to "TRUE" ignoring case, so unlike the flags read
            // through BoolParse, "yes" or "1" do not add the form id.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "IncludeFormRef",
                SettingDescription = "If true, FormRef is placed at the end of the subject line",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // CreateFilename first reads this name as a form property and falls back to a field's
            // formatted text by AltFieldName; either value is cut to 40 characters.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNamePrefix1",
                SettingDescription = "AltFieldName of first optional filename prefix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNamePrefix2",
                SettingDescription = "AltFieldName of second optional filename prefix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffix1",
                SettingDescription = "AltFieldName of first optional filename suffix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffix2",
                SettingDescription = "AltFieldName of second optional filename suffix",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // Besides the filename part, this also adds a folder level under the form id in
            // GetSaveFolder.
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "FileNameSuffixAdded",
                SettingDescription = "This will be added onto the end of the filename to prevent clashes",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "SubFormTemplateSuffix",
                SettingDescription = "Allows a suffix to be applied to a  subform filename in case a different language is being used.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            lstOut.Add(new FpExportSettingTemplate
            {
                SettingName = "AltFTxtForYesNo",
                SettingDescription = "CSV style string in Yes,No order. YesNo FTXT substituted in the document for a different language.",
                IsMandatory = false,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // Runs after the base entries are added, so the derived class always sees them and can
            // change them.
            GetRequiredSettingsDerived(ref lstOut);
            return lstOut;
        }

        /// <summary>
        /// Wrapper method for derived class settings
        /// </summary>
        /// <param name="st"></param>
        protected abstract void GetRequiredSettingsDerived(ref List<IFpExportSettingTemplate> st);

        /// <summary>
        /// The base class supplies no mappings; the result is whatever GetRequiredMappingsDerived
        /// leaves in the list.
        /// </summary>
        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {
            List<IFpExportMappingTemplate> lstOut = new List<IFpExportMappingTemplate>();
            GetRequiredMappingsDerived(ref lstOut);
            return lstOut;
        }

        /// <summary>
        /// Wrapper method for derived class mappings
        /// </summary>
        /// <param name="mt"></param>
        protected abstract void GetRequiredMappingsDerived(ref List<IFpExportMappingTemplate> mt);

        /// <summary>
        /// Application settings are read first and assignment settings second, so a BWSignatures
        /// value in the assignment replaces the application value. Names are matched after ToUpper,
        /// so their case does not matter; values are kept as given.
        /// </summary>
        private void LoadSettings()
        {
            this._smtpPassword = GetAppSetting("SMTPPassword");
            this._smtpServerAddress = GetAppSetting("SMTPServerAddress");
            this._smtpUserName = GetAppSetting("SMTPUserName");

            string port = GetAppSetting("SMTPPort");
            if(string.IsNullOrEmpty(port))
                port = "25";
            // TryParse writes 0 into _smtpPort when the text is not an integer, so "25a" gives
            // port 0.
            Int32.TryParse(port, out _smtpPort);

            this._smtpEnableSsl = BoolParse(GetAppSetting("SMTPEnableSSL"));
            this._addressOfSender = GetAppSetting("SMTPAddressOfSender");
            this._senderName = GetAppSetting("SMTPSenderName");
            this._replyToAddress = GetAppSetting("SMTPReplyToAddress");
            this._replyToName = GetAppSetting("SMTPReplyToName");
            this._bwSignatures = GetAppSetting("BWSignatures");
            this._templateFolderPath = GetAppSetting("TemplateFolder");
            this._documentFolderPath = GetAppSetting("OutputFolder");

            // With no assignment settings, every flag keeps whatever it already holds from its
            // default or from an earlier export.
            if (_baseAssignmentSettings != null)
            {
                // Settings are applied in their given order, so a name that appears twice takes
                // its later value.
                IFpSetting[] sts = _baseAssignmentSettings.ToArray();
                for (int i = 0; i <= sts.Count() - 1; i++)
                {
                    // A null SettingName throws here, and the export fails through ExportItem's
                    // catch.
                    string strSetting = sts[i].SettingName.ToUpper();
                    string strSettingValue = sts[i].SettingValue;
                    switch (strSetting)
                    {
                        case "CREATEDOCUMENTS":
                            _createDocuments = BoolParse(strSettingValue);
                            break;
                        case "SENDEMAILS":
                            _sendEmails = BoolParse(strSettingValue);
                            break;
                        case "ALLOWNULLMAILCREDENTIALS":
                            _allowNullCreds = BoolParse(strSettingValue);
                            break;
                        case "VERBOSEMODE":
                            _verboseMode = BoolParse(strSettingValue);
                            break;
                        case "EMAILISSUEDFORMSONLY":
                            _emailIssuedFormsOnly = BoolParse(strSettingValue);
                            break;
                        case "EXPORTABANDONEDSUBFORMS":
                            _exportAbandonedSubForms = BoolParse(strSettingValue);
                            break;
                        case "SAVEDOC":
                            _saveDoc = BoolParse(strSettingValue);
                            break;
                        case "SAVEDOCX":
                            _saveDocx = BoolParse(strSettingValue);
                            break;
                        case "SAVEPDF":
                            _savePdf = BoolParse(strSettingValue);
                            break;
                        case "SAVETIFF":
                            _saveTiff = BoolParse(strSettingValue);
                            break;
                        case "SAVEXML":
                            _saveXml = BoolParse(strSettingValue);
                            break;
                        case "SETDOCSREADONLY":
                            _setDocsReadOnly = BoolParse(strSettingValue);
                            break;
                        case "DOCUMENTTEMPLATES":
                            // Trim throws on a null value. An empty value gives a one-element
                            // array holding "", which ExportItem treats as a template to process.
                            strSettingValue = strSettingValue.Trim();
                            _templateFilename = strSettingValue.Split(',');
                            break;
                        case "BODYPRETEXT":
                            _bodyPreText = strSettingValue;
                            break;
                        case "BODYPOSTTEXT":
                            _bodyPostText = strSettingValue;
                            break;
                        case "DYNAMICADDRESS":
                            _dynamicAddress = strSettingValue;
                            break;
                        case "FIXEDADDRESS":
                            _fixedAddress = strSettingValue;
                            break;
                        case "FIXEDCC":
                            _fixedCc = strSettingValue;
                            break;
                        case "FIXEDBCC":
                            _fixedBcc = strSettingValue;
                            break;
                        case "SUBJECTPRETEXT":
                            _subjectPreText = strSettingValue;
                            break;
                        case "SUBJECTPOSTTEXT":
                            _subjectPostText = strSettingValue;
                            break;
                        case "SUBJECTDEFNAME1":
                            _subjectDefName1 = strSettingValue;
                            break;
                        case "SUBJECTDEFNAME2":
                            _subjectDefName2 = strSettingValue;
                            break;
                        case "INCLUDEFORMREF":
                            _includeFormRef = strSettingValue;
                            break;
                        case "SENDTOUSER":
                            _sendToUser = BoolParse(strSettingValue);
                            break;
                        case "BWSIGNATURES":
                            _bwSignatures = strSettingValue;
                            break;
                        case "FILENAMEPREFIX1":
                            _fileNamePrefix1 = strSettingValue;
                            break;
                        case "FILENAMEPREFIX2":
                            _fileNamePrefix2 = strSettingValue;
                            break;
                        case "FILENAMESUFFIX1":
                            _fileNameSuffix1 = strSettingValue;
                            break;
                        case "FILENAMESUFFIX2":
                            _fileNameSuffix2 = strSettingValue;
                            break;
                        case "FILENAMESUFFIXADDED":
                            _filenameSuffixAdded = strSettingValue;
                            break;
                        case "SUBFORMTEMPLATESUFFIX":
                            _SubFormTemplateSuffix = strSettingValue;
                            break;
                        case "ALTFTXTFORYESNO":
                            _YesNoFtxtValues = strSettingValue;
                            break;

                        default:
                            // Receives the name already upper-cased, so derived connectors must
                            // compare against upper-case text.
                            LoadSettingDerived(strSetting, strSettingValue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes Setting-Value pairs to the derived connector
        /// </summary>
        /// <param name="strSetting"></param>
        /// <param name="strValue"></param>
        protected abstract void LoadSettingDerived(string strSetting, string strValue);

        #endregion


        #region Helpers
        /// <summary>
        /// Picks the byte source by media type. EMDB decodes the Base64 text on the field; IMAG,
        /// SIGI and AUD fetch stored media through ExportResources, and SIGI is then decrypted with
        /// the field's signing key. Any other type gives null. On an exception the method returns
        /// arrBin as it stood at that point, which is null unless a fetch had already finished.
        /// </summary>
        protected byte[] GetMediaAsBytes(IFpExportField fld, string strMediaType, char chrSize)
        {
            byte[] arrBin = null;
            try
            {
                // chrSize matters only for IMAG. S, M or L in either case is used as given, and
                // whitespace or any other character falls back to M; for example 'l' gives "L" and
                // 'x' gives "M".
                string strSize = "M";
                if (!char.IsWhiteSpace(chrSize))
                {
                    string strTestSize = Char.ToString(chrSize);
                    strTestSize = strTestSize.ToUpper();
                    if (strTestSize.Equals("S") || strTestSize.Equals("M") || strTestSize.Equals("L"))
                        strSize = strTestSize;
                }

                strMediaType = strMediaType.ToUpper();
                bool blnEncrypted = false;
                switch (strMediaType)
                {
                    case "EMDB":
                        // Fields without embedded content give null here instead of a decoding
                        // error.
                        if (fld.Media != null && !string.IsNullOrEmpty(fld.Media))
                            arrBin = Convert.FromBase64String(fld.Media);
                        break;

                    case "IMAG":
                        // The stored name is MediaId padded to 28 digits plus the field's
                        // MediaType; for example MediaId 42 with type jpg gives
                        // "0000000000000000000000000042.jpg".
                        arrBin =
                            base.ExportResources.GetMediaBytes(
                                fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType, strSize);
                        break;

                    // Signatures are always fetched at size L, whatever chrSize says, and they are
                    // the only type decrypted below.
                    case "SIGI":
                        arrBin =
                            base.ExportResources.GetMediaBytes(
                                fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType, "L");
                        blnEncrypted = true;
                        break;

                    // Audio is also always fetched at size L.
                    case "AUD":
                        arrBin =
                            base.ExportResources.GetMediaBytes(
                                fld.MediaId.ToString("0000000000000000000000000000") + "." + fld.MediaType, "L");
                        break;
                }
                if (blnEncrypted)
                {
                    string strSigningKey = fld.GetSigningKey();
                    arrBin = base.ExportResources.DecryptBytes(arrBin, strSigningKey);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
            }
            return arrBin;
        }

        /// <summary>
        /// Layout is OutputFolder\FormState\FormId[\FileNameSuffixAdded]. For example, FormId
        /// 1042.7 in state Issued with suffix "A" gives OutputFolder\Issued\1042\A.
        /// </summary>
        protected string GetSaveFolder(IFpExportForm frm, bool blnCreateFolderStructure)
        {
            // The state level uses the enum name from FormState.ToString(). Only this first
            // CheckDirectoryExists is outside the try, so a failure creating it propagates to the
            // caller, while later failures return the path built so far.
            string strFolder = Path.Combine(_documentFolderPath, frm.FormState.ToString());
            CheckDirectoryExists(strFolder, blnCreateFolderStructure);

            try
            {
                strFolder = Path.Combine(strFolder, DecimalToString(frm.FormId));
                CheckDirectoryExists(strFolder, blnCreateFolderStructure);

                if (!String.IsNullOrEmpty(_filenameSuffixAdded))
                {
                    strFolder = Path.Combine(strFolder, _filenameSuffixAdded);
                    CheckDirectoryExists(strFolder, blnCreateFolderStructure);
                }
            }
            catch (Exception ex)
            {

            }
            return strFolder;
        }

        /// <summary>
        /// Returns whether strPath exists after the optional create, and callers in this class
        /// ignore the result. Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        private bool CheckDirectoryExists(string strPath, bool blnCreate)
        {
            bool blnOut = Directory.Exists(strPath);
            if (!blnOut & blnCreate)
            {
                Directory.CreateDirectory(strPath);
                blnOut = Directory.Exists(strPath);
            }
            return blnOut;
        }

        /// <summary>
        /// Takes the first property whose name matches strPropName exactly, including case, and
        /// converts its text with Convert.ChangeType in the current culture. A missing or empty
        /// value gives default(T); text that does not convert, such as "abc" for int, throws to the
        /// caller.
        /// </summary>
        protected T GetFormPropertyValue<T>(IFpExportForm frm, string strPropName)
        {
            T value = default(T);
            string strTemporal = (from d in frm.FormProperties where d.PropertyName == strPropName select d.PropertyValue).FirstOrDefault();
            if (!String.IsNullOrEmpty(strTemporal))
                value = (T)Convert.ChangeType(strTemporal, typeof(T));
            return value;
        }

        /// <summary>
        /// The key is upper-cased to match ResolveMappingValues, so "image" finds a mapping whose
        /// RemoteName is "Image". When T is object the stored value is returned as it is; otherwise
        /// a value of another type goes through Convert.ChangeType, so the string "12" read as int
        /// gives 12. A missing key, a null stored value or a failed conversion all give default(T).
        /// </summary>
        protected T GetResolvedMappingValue<T>(string strKey)
        {
            T strOut = default(T);
            try
            {
                if (_resolvedMappingValues != null && _resolvedMappingValues.Any())
                {
                    string strKV = strKey.ToUpper();
                    if (_resolvedMappingValues.ContainsKey(strKV))
                    {
                        object val = _resolvedMappingValues[strKV];
                        if(typeof(T) == typeof(object))
                            strOut = (T) val;
                        else
                        { 
                            if(val.GetType() == typeof(T))
                                strOut = (T) val;
                            else
                                strOut = (T) Convert.ChangeType(val, typeof(T));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }

            return strOut;
        }

        /// <summary>
        /// Writes a message to the log, respecting verbose mode setting
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="intEntryType"></param>
        /// <param name="strMethod"></param>
        /// <param name="forVerbose"></param>
        protected void WriteLogIntermediate(string strMessage, EntryType intEntryType, string strMethod, bool forVerbose, decimal decFormId = 0)
        {
            // Entries with forVerbose false are always written; flagged ones only when VerboseMode
            // was loaded as true. The message is prefixed with the connector name, and the method
            // is logged as ConnectorName.strMethod.
            if (!forVerbose || (forVerbose && _verboseMode))
                WriteLog($"({ConnectorName}) {strMessage}", intEntryType, $"{ConnectorName}.{strMethod}", decFormId);
        }

        /// <summary>
        /// Implements the setting regarding only issued forms being processsed/exported
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="issuedOnly"></param>
        /// <returns></returns>
        protected bool CanBeProcessedBasedOnIssueStatus(IFpExportForm frm, bool issuedOnly)
        {
            var blnOut = false;
            // Returns false only when issuedOnly is set and the form's state is anything other
            // than Issued.
            if (!issuedOnly)
            {
                blnOut = true;
            }
            else
            {
                if (frm.FormState == FormState.Issued)
                    blnOut = true;
            }
            return blnOut;
        }

        /// <summary>
        /// Returns the form's UserId property, optionally removing the UPN domain suffix
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        protected string GetUserId(IFpExportForm frm, bool blnStripUPN)
        {
            // Defaults to "1234" when frm is null or UserId is empty. The value comes through
            // GetPropertyByPropertyName, so it is already cut to 40 characters, with underscores
            // and invalid file-name characters turned into '-', before the UPN part is removed.
            // For example "j_doe@corp" with blnStripUPN gives "j-doe".
            string strOut = "1234";
            if (frm != null)
            {
                string strTemporal = GetPropertyByPropertyName(frm, "UserId", 40).Trim();
                if (!string.IsNullOrEmpty(strTemporal))
                    if (blnStripUPN && strTemporal.Contains("@"))
                        strOut = strTemporal.Substring(0, strTemporal.IndexOf("@"));
                    else
                        strOut = strTemporal;
            }
            return strOut;
        }

        /// <summary>
        /// Return sets of name-value pairs based on the provided property name
        /// EG. If _fileNamePrefix1 = "SIGNED_BY" then the value of the property "SIGNED_BY" is sought from the form properties
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected string GetPropertyByPropertyName(IFpExportForm frm, string propertyName, int intMaxLength)
        {
            // The name is upper-cased before lookup. In the result every invalid file-name
            // character and every underscore becomes '-', and the text is then cut to
            // intMaxLength; for example "Site_A/1" becomes "Site-A-1". A null form or an empty
            // name gives "".
            string strOut = "";
            if (frm != null)
            {
                if (!String.IsNullOrEmpty(propertyName))
                {
                    //do this so we can get system fields
                    strOut = frm.GetFormProperty(propertyName.ToUpper());
                    foreach (char c in Path.GetInvalidFileNameChars())
                    {
                        strOut = strOut.Replace(c, '-');
                    }
                    strOut = strOut.Replace('_', '-');
                }
            }
            if (strOut.Length > intMaxLength)
            {
                strOut = strOut.Left(intMaxLength);
            }
            return strOut;
        }

        /// <summary>
        /// Gets the formatted text of the specified field rather than the ELEMENT-based text
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="altFieldName"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        protected string GetFormattedTextByAltFieldName(IFpExportForm frm, string altFieldName, int maxLength)
        {

            // FindField resolves the alternative field name. A missing field or an empty name
            // gives ""; otherwise the formatted text is cut to maxLength.
            if (!String.IsNullOrEmpty(altFieldName))
            {
                var fld = base.FindField(frm, altFieldName);
                return fld != null ? fld.TextValueFormatted.Left(maxLength) : "";
            }
            return "";
        }

        /// <summary>
        /// Method to remove illegal characters from the filename that was built
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        protected string GetSafeFilename(string filename)
        {
            try
            {
                // Each invalid file-name character becomes '_', so on Windows "Q1:2" gives "Q1_2".
                // On an exception, such as a null filename, the input is returned unchanged.
                return string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
            }
            catch (Exception ex)
            {
                return filename;
            }
        }

        protected bool BoolParse(string value)
        {
            // Matching ignores case: "true", "yes" and "1" are true. Null, empty and any other
            // text, including "y" or "on", are false.
            if (String.IsNullOrEmpty(value)) return false;
            value = value.ToLower();
            if (value == "true" || value == "yes" || value == "1")
            {
                return true;
            }
            return false;
        }

        private double ParseImageDimension(string strCandidate)
        {
            // Example: "12.5" gives 12.5 in a culture that writes '.' for decimals. "", "abc" and
            // "0" all give -1, because TryParse leaves 0 on failure and 0 is mapped to the
            // default.
            double dblOut = DEFAULT_IMAGE_DIMENSION;
            if (!String.IsNullOrEmpty(strCandidate))
            {
                Double.TryParse(strCandidate, out dblOut);
                if (dblOut == 0) dblOut = DEFAULT_IMAGE_DIMENSION;
            }
            return dblOut;
        }

        private string DecimalToString(decimal decValue)
        {
            // Drops the fractional part toward zero: 1042.7 gives "1042" and -3.9 gives "-3".
            // Folder names and state-file names both use it, so they agree on the same form id.
            return Math.Truncate(decValue).ToString();
        }

        /// <summary>
        /// Builds one filled document from strTemplateFilename, saves it in each enabled format,
        /// and records one path for mailing. strSaveFolder is set as soon as the folder is known,
        /// so ExportItem can find the state file and the produced files; a failure inside
        /// CreateDocument leaves it "". Returns "OK" or the exception message, and any other text
        /// stops ExportItem from processing further templates.
        /// </summary>
        private string EditAndSaveDocument(IFpExportForm frm, string strTemplateFilename, int intSuffixId, out string strSaveFolder)
        {
            strSaveFolder = "";
            try
            {
                // A new generator is made for each template, and its log handler is attached
                // before CreateDocument so that messages raised during generation reach the log.
                DocGenerator docGenerator = new DocGenerator();
                docGenerator.RaiseWriteLogEvent += OnManageMessage;
                Document doc = docGenerator.CreateDocument(base.ExportResources, 
                        frm, strTemplateFilename, _templateFolderPath, 
                        true,  _exportAbandonedSubForms, null, _YesNoFtxtValues, _SubFormTemplateSuffix, false);


                // Every template of a form resolves to this same folder, so their files sit
                // together with the state file that EmailAttachments writes.
                string formFolder = GetSaveFolder(frm, true);
                if (!Directory.Exists(formFolder))
                    Directory.CreateDirectory(formFolder);
                strSaveFolder = formFolder;


                // intSuffixId is the 1-based template position, so templates that share the folder
                // get distinct names ending _1, _2 and so on.
                string strFilename = CreateFilename(frm, intSuffixId);
                string strFolder = Path.Combine(formFolder, strFilename);

                string file = "";

                if (_setDocsReadOnly)
                {
                    // Protection is set on the in-memory document before any of the saves below.
                    doc.Protect(ProtectionType.ReadOnly, "<document-protection-password>");
                }

                // Formats are saved in the order TIFF, DOC, DOCX, PDF, and file is overwritten
                // each time, so only the last one saved is recorded: PDF when enabled, else DOCX,
                // else DOC, else TIFF. With no format enabled, nothing is saved or recorded and
                // the method still returns "OK".
                if (_saveTiff)
                {
                    file = strFolder + ".tiff";
                    doc.Save(file, SaveFormat.Tiff);
                }
                if (_saveDoc)
                {
                    file = strFolder + ".doc";
                    doc.Save(file, SaveFormat.Doc);
                }
                if (_saveDocx)
                {
                    file = strFolder + ".docx";
                    doc.Save(file, SaveFormat.Docx);
                }
                if (_savePdf)
                {
                    file = strFolder + ".pdf";
                    doc.Save(file, SaveFormat.Pdf);
                }

                //Add a reference to the file we just created.
                if (file != "")
                {
                    _emailAttachmentPaths.Add(file);
                }

                return "OK";
            }
            catch (Exception ex)
            {
                // Logged with the form id; the same message becomes the status text that
                // ExportItem stores.
                WriteLog(ex.Message, EntryType.Exception, GetType().Name + ".EditAndSaveDocument", frm.FormId);
                return ex.Message;
            }
        }

        /// <summary>
        /// Forwards generator log events with their own entry type, location and form id.
        /// </summary>
        private void OnManageMessage(Object sender, WriteLogEventArgs e)
        {
            WriteLog(e.Message, e.EvtType, e.Location, e.FormId);
        }

        /// <summary>
        /// Returns true when mail should be sent: on the first attempt (count 0) or when no state
        /// file exists. On the first attempt an existing state file is deleted, so a fresh export
        /// always mails again; on a retry an existing state file gives false and the mail is
        /// skipped. Errors from building the name, such as a missing folder, are rethrown to
        /// EmailAttachments.
        /// </summary>
        private bool CheckStateFile(string strFormID, string strFolder, int intAttemptCount)
        {
            bool blnOut = false;
            try
            {
                string strStateFile = GenerateStateFileName(strFormID, strFolder);
                if (intAttemptCount == 0 || !File.Exists(strStateFile))
                {
                    //Reset the send status to allow for retries- check for the state file
                    File.Delete(strStateFile);
                    blnOut = true;
                }              
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blnOut;
        }

        /// <summary>
        /// Written only after a send that raised no exception event; its presence is what makes
        /// later retries skip the mail.
        /// </summary>
        private void CreateStateFile(string strFormID, string strFolder)
        {
            try
            {
                string strStateFile = GenerateStateFileName(strFormID, strFolder);
                string strMessage = "SendMail for form [" + strFormID + "] completed.\r\n";
                File.WriteAllText(strStateFile, strMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Produces strFolder\&lt;id&gt;_sendmail.state; form id "1042" gives
        /// ...\1042_sendmail.state. An empty id or folder, or a folder that does not exist, throws.
        /// The name ends in "state", so GetAllFilenamesProduced leaves it out.
        /// </summary>
        private string GenerateStateFileName(string strFormID, string strFolder)
        {
            string strOut = "";
            string strStateFileName = "_sendmail.state";
            try
            {
                if (String.IsNullOrEmpty(strFormID)) throw new NullReferenceException("The form id must be provided for email state checking");
                if (String.IsNullOrEmpty(strFolder)) throw new NullReferenceException("The folder name must be provided when email state checking");
                if (!Directory.Exists(strFolder)) throw new DirectoryNotFoundException("The export directory must exist when email state checking");
                strOut = Path.Combine(strFolder, strFormID + strStateFileName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strOut;
        }

        /// <summary>
        /// Returns "OK" when the mail is sent, when the state file shows it was sent already, and
        /// when no SMTP server address is configured; in that last case nothing is sent and no
        /// state file is written. Any thrown error becomes the returned message, which ExportItem
        /// treats as a failure.
        /// </summary>
        private string EmailAttachments(IFpExportForm frm, string strFolder, int intAttemptCount)
        {
            try
            {
                // A new mailer for each call, so recipients and attachments never carry over from
                // an earlier export.
                this._msg = new Emailer();
                this._msg.EmailEventMessage += EmailMailEventMessage;
                if (CheckStateFile(DecimalToString(frm.FormId), strFolder, intAttemptCount))
                {
                    if (!string.IsNullOrEmpty(_smtpServerAddress))
                    {
                        _msg.Initialize(_smtpServerAddress, _smtpPort, _smtpEnableSsl, _smtpUserName,
                            _smtpPassword, _addressOfSender, _senderName, _replyToAddress, _replyToName, _allowNullCreds);


                        string subject = CreateSubject(frm);
                        _msg.SetSubject(subject);
                        // The body is the two fixed texts joined by CRLF; when both are empty it
                        // is only the line break.
                        _msg.SetBody(_bodyPreText + "\r\n" + _bodyPostText);

                        // These are the paths EditAndSaveDocument recorded, one per successful
                        // template in its last-saved format.
                        if (_emailAttachmentPaths != null && _emailAttachmentPaths.Count > 0)
                        {
                            for (int i = 0; i <= _emailAttachmentPaths.Count - 1; i++)
                            {
                                _msg.AddAttachment(_emailAttachmentPaths[i]);
                            }
                        }

                        string strAdd = "";
                        string strType = "";
                        // An address error is logged with its role and stops further address
                        // adding, but the send below still goes ahead with the recipients already
                        // added.
                        try
                        {
                            var dctAddresses = GetRecipients(frm);
                            foreach (KeyValuePair<string, string> pair in dctAddresses)
                            {
                                strType = pair.Value.ToUpper();
                                strAdd = pair.Key;
                                switch (strType)
                                {

                                    case "TO":
                                        _msg.AddRecipient(strAdd);
                                        break;
                                    case "CC":
                                        _msg.AddCc(strAdd);
                                        break;
                                    case "BCC":
                                        _msg.AddBc(strAdd);
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLog(ex.Message, EntryType.Exception, GetType().Name + ".ExportForm.AddressAdding(" + strType + ")", frm.FormId);
                        }

                        // The mail is sent before the state file is written. Emailer reports
                        // a failed send as an exception event, which is thrown here, so no state
                        // file is written and a retry sends again.
                        string sendError = null;
                        _msg.EmailEventMessage += (sender, e) => { if (e.IsException) sendError = e.GetDetails(); };
                        _msg.SendMail();
                        if (sendError != null) throw new Exception(sendError);
                        CreateStateFile(DecimalToString(frm.FormId), strFolder);
                    }
                }
                return "OK";
            }
            catch (Exception ex)
            {
                // Tears down the mailer when the send, the state file or setup throws.
                _msg.Dispose();
                return ex.Message;
            }
        }

        /// <summary>
        /// Keys are addresses and values are roles, so each address appears once and keeps the
        /// first role it was added with. Order: the form's user email, FixedAddress and each
        /// DynamicAddress field as TO, then FixedCC as CC and FixedBCC as BCC. For example, if
        /// FixedCC equals FixedAddress, that address stays TO and no CC entry is made. An exception
        /// returns the entries gathered before it.
        /// </summary>
        protected Dictionary<string, string> GetRecipients(IFpExportForm frm)
        {
            Dictionary<string, string> dctOut = new Dictionary<string, string>();
            try
            {
                
                string strTemporal = frm.GetFormProperty(FormProperty.UserEmail);
                if (!String.IsNullOrEmpty(strTemporal) && !dctOut.ContainsKey(strTemporal))
                    dctOut.Add(strTemporal, "TO");

                //don't really want to split these, but can do if needed
                strTemporal = _fixedAddress;
                if (!string.IsNullOrEmpty(strTemporal) && !dctOut.ContainsKey(strTemporal))
                    dctOut.Add(strTemporal, "TO");

                // Every field matching the DynamicAddress name adds its formatted text, so
                // repeating fields can add several To addresses.
                List<IFpExportField> dynamicEmails = FindFields(frm, _dynamicAddress);
                if (dynamicEmails != null && dynamicEmails.Any())
                {
                    foreach (IFpExportField fld in dynamicEmails)
                    {
                        strTemporal = fld.TextValueFormatted;
                        if (!String.IsNullOrEmpty(strTemporal) && !dctOut.ContainsKey(strTemporal))
                            dctOut.Add(strTemporal, "TO");
                    }
                }

                strTemporal = _fixedCc;
                if (!string.IsNullOrEmpty(strTemporal) && !dctOut.ContainsKey(strTemporal))
                    dctOut.Add(strTemporal, "CC");

                strTemporal = _fixedBcc;
                if (!string.IsNullOrEmpty(strTemporal) && !dctOut.ContainsKey(strTemporal))
                    dctOut.Add(strTemporal, "BCC");

            }
            catch (Exception ex)
            {
            }
            return dctOut;
        }

        /// <summary>
        /// Exception events are logged as EntryType.Exception and all others as Event; a null
        /// argument is ignored.
        /// </summary>
        private void EmailMailEventMessage(Object sender, EmailEventArgs e)
        {
            if (e != null)
            {
                string strMessage = e.GetDetails();
                EntryType entryType = e.IsException ? EntryType.Exception : EntryType.Event;
                base.WriteLog(strMessage, entryType, "EmailerClass");
            }
        }

        /// <summary>
        /// Joins, in order, prefix 1, prefix 2, the form reference, suffix 1, suffix 2,
        /// FileNameSuffixAdded and the template number. Each non-empty part except the number is
        /// followed by '_'. Example: prefix 1 resolving to "North", an empty FormRef, FormId 1042,
        /// suffix added "A" and template 2 give "North_1042_A_2". A null form gives an empty name.
        /// </summary>
        private string CreateFilename(IFpExportForm frm, int intSuffixId)
        {
            StringBuilder sb = new StringBuilder();
            if (frm != null)
            {
                string strFileNamePrefix1 = GetPropertyByPropertyName(frm, _fileNamePrefix1, 40);
                if (strFileNamePrefix1 == "")
                {
                  strFileNamePrefix1 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix1, 40);
                }
                string strFileNamePrefix2 = GetPropertyByPropertyName(frm, _fileNamePrefix2, 40);
                if (strFileNamePrefix2 == "")
                {
                   strFileNamePrefix2 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix2, 40);
                }
                string strFormID = "";
                // FormRef wins when present. Otherwise the full FormId is used in invariant
                // culture, so 1042.5 stays "1042.5" here while GetSaveFolder truncates it to
                // "1042".
                if (frm.GetFormProperty(FormProperty.FormRef) == "")
                {
                  strFormID = frm.FormId.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                  strFormID = frm.GetFormProperty(FormProperty.FormRef);
                }
                string strFileNameSuffix1 = GetPropertyByPropertyName(frm, _fileNameSuffix1, 40);
                if (strFileNameSuffix1 == "")
                {
                    strFileNameSuffix1 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix1, 40);
                }
                string strFileNameSuffix2 = GetPropertyByPropertyName(frm, _fileNameSuffix2, 40);
                if (strFileNameSuffix2 == "")
                {
                    strFileNameSuffix2 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix2, 40);
                }

                if (strFileNamePrefix1 != "")
                {
                    sb.Append(strFileNamePrefix1 + "_");
                }
                if (strFileNamePrefix2 != "")
                {
                    sb.Append(strFileNamePrefix2 + "_");
                }

                sb.Append(strFormID + "_");
                if (strFileNameSuffix1 != "")
                {
                    sb.Append(strFileNameSuffix1 + "_");
                }
                if (strFileNameSuffix2 != "")
                {
                    sb.Append(strFileNameSuffix2 + "_");
                }
                if (!String.IsNullOrEmpty(_filenameSuffixAdded))
                {
                    sb.Append(_filenameSuffixAdded + "_");
                }
                if (intSuffixId > 0)
                {
                    sb.Append(intSuffixId.ToString(CultureInfo.InvariantCulture));
                }
            }
            // This last pass turns any invalid file-name characters into '_'; text from the
            // AltFieldName fallback is not cleaned before this point.
            return GetSafeFilename(sb.ToString());
        }

        /// <summary>
        /// Each non-empty piece is followed by one space, and the field parts use the first
        /// matching field's formatted text. Example: SubjectPreText "Report", a SubjectDefName1
        /// field reading "North", SubjectPostText "ready" and IncludeFormRef "true" with FormId
        /// 1042 give "Report North ready 1042". Without the form id, the subject ends with a
        /// trailing space.
        /// </summary>
        private string CreateSubject(IFpExportForm frm)
        {
            string strPreText = _subjectPreText;
            string strDefName1Text = "";
            string strDefName2Text = "";
            string strPostText = _subjectPostText;
            string strFormID = "";

            if (strPreText != "")
            {
                strPreText = strPreText + " ";
            }
            if (_subjectDefName1 != "")
            {
                var lstDefName1 = base.FindFields(frm, _subjectDefName1);
                if (lstDefName1 != null && lstDefName1.Any())
                {
                    strDefName1Text = lstDefName1.First().TextValueFormatted;
                }
                if (strDefName1Text != "")
                {
                    strDefName1Text = strDefName1Text + " ";
                }
            }
            if (_subjectDefName2 != "")
            {
                var  lstDefName2 = base.FindFields(frm, _subjectDefName2);
                if (lstDefName2 != null && lstDefName2.Any())
                {
                    strDefName2Text = lstDefName2.First().TextValueFormatted;
                }
                if (strDefName2Text != "")
                {
                    strDefName2Text = strDefName2Text + " ";
                }
            }
            if (strPostText != "")
            {
                strPostText = strPostText + " ";
            }
            if (_includeFormRef.ToUpper() == "TRUE")
            {
                // Uses the current culture, unlike the invariant form used for filenames, so a
                // fractional id can appear with a comma in some cultures.
                strFormID = frm.FormId.ToString(CultureInfo.CurrentCulture);
            }
            //Produces: SubjectPreText + DefinitionName1Text + DefinitionName2Text + SubjectPostText + FormNumber
            return strPreText + strDefName1Text + strDefName2Text + strPostText + strFormID;
        }

        /// <summary>
        /// Lists only the files directly in strFolder, not in subfolders, and skips any whose name
        /// ends in "state" in any case. An empty or missing folder is logged as an error and gives
        /// an empty list.
        /// </summary>
        private List<string> GetAllFilenamesProduced(string strFolder)
        {
            var lstOut = new List<string>();

            if (!string.IsNullOrEmpty(strFolder) && Directory.Exists(strFolder))
            {
                // need to exclude the state file
                lstOut = Directory.EnumerateFiles(strFolder).Where(x=>!x.ToLower().EndsWith("state")).ToList();
            }
            else
            {
                base.WriteLog($"Folder [{strFolder}] was empty string or couldn't be found", EntryType.Error, "ExportConnectorHelperBase.GetAllFilenamesProduced");
            }
            return lstOut;
        }

        /// <summary>
        /// Takes the mapping info in the utility and allocates a map name that can be used in later logic
        /// Eg a mapping with LocalName=FIELD|IMAG and RemoteName=IMAGE will get expanded to IMAGE=<Binary>
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="intMaxLen"></param>
        private Dictionary<string, object> ResolveMappingValues(IFpExportForm frm, int intMaxLen)
        {
            // Each value is stored under RemoteName upper-cased. A LocalName containing '|' splits
            // at the first '|': the tail IMAG fetches the named field's image bytes at size L, and
            // any other tail gives the field's formatted text capped at intMaxLen. Without '|' the
            // LocalName is read as a form property, and an empty LocalName stores "". Example:
            // "Photo|imag" with RemoteName "Image" stores Photo's bytes under "IMAGE". Duplicate
            // upper-cased RemoteNames make Add throw, and the catch rethrows it.
            var dctOut = new Dictionary<string, object>();
            try
            { 
                var strDelimiter = "|";
                foreach (var t in _baseAssignmentMappings)
                {
                    string strLeft = t.LocalName;
                    string strRight = t.RemoteName;
                    object obj = "";
                    if (!String.IsNullOrEmpty(strLeft))
                    {
                        if (strLeft.Contains(strDelimiter))
                        {
                            // we want to extract the suffix; if it is a media type we ought to get the bytes straight away for use in the class, otherwise return what was asked for
                            int idx = strLeft.IndexOf(strDelimiter);
                            var strTail = strLeft.Substring(idx + 1).Trim().ToUpper();
                            // Only the tail is trimmed; the field name keeps any spaces before the
                            // '|'.
                            strLeft = strLeft.Substring(0, strLeft.IndexOf(strDelimiter));
                            // pull the image as bytes straight away
                            var fldPic = base.FindField(frm, strLeft);
                            switch (strTail)
                            {
                                case "IMAG":
                                    // If no field matches, GetMediaAsBytes receives null and
                                    // returns null, so the key maps to null.
                                    obj = GetMediaAsBytes(fldPic, strTail, 'L');
                                    break;
                                    
                                default:
                                    obj = GetFormattedTextByAltFieldName(frm, strLeft, intMaxLen);
                                    break;
                            }
                        }
                        else
                        {
                            // The property lookup matches case exactly, and a missing property
                            // stores null.
                            obj = GetFormPropertyValue<string>(frm, strLeft);
                        }
                    }

                    dctOut.Add(strRight.ToUpper(), obj);                    
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dctOut;
        }
        #endregion

    }
}
