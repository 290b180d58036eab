using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Priveno.Net.Fp;
using Priveno.Net.Fp.Exporter.SendMailer;
using System.IO;
using Aspose.Words;
using System.Threading.Tasks;

namespace Priveno.Net.Fp.Exporter.DocBookendConnector
{
    [Obsolete("Deprecated - Bookend functionality is now supported within the DocConnector.")]
    public class ExpDocBookendConnector : FpExportConnectorBase
    {
        List<string> _emailAttachmentPaths = new List<string>();

        #region Constants
        // Export connection settings
        string _smtpPassword = "";
        string _smtpServerAddress = "";
        string _smtpUserName = "";
        string _addressOfSender = "";
        string _senderName = "";
        string _replyToAddress = "";
        string _replyToName = "";
        string _templateFolderPath = "";
        string _documentFolderPath = "";
        string _bwSignatures = "False";
        bool _allowNullCreds = true;
        string _docDbConnString = "";
        #endregion Constants

        #region Variables

        private FpSql _fpSqlData;
        private Emailer _msg;
        private int _smtpPort;
        private bool _smtpEnableSsl;
        private string[] _templateFilename;
        #endregion Variables

        #region Form Settings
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
        private bool _emailIssuedFormsOnly;
        private bool _saveDoc;
        private bool _saveDocx;
        private bool _savePdf;
        private bool _saveTiff;
        private bool _sendToDb;
        private bool _setDocsReadOnly;
        private bool _sendToUser;
        #endregion Form Settings

        #region Properties
        public override Guid ConnectorId => Guid.Parse("a988c26f-f298-4fff-bd54-4b0f281af677");
        public override string ConnectorName => "DocBookendConnector";
        public override string ConnectorDescription => "Exports to various document formats (bookend), with email support";
        public override bool CanAddMappingsAtDesignTime => false; 
        #endregion Properties

        /// <summary>Performs one export task.</summary>
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm frm)
        {
            try
            {
                String result = "OK";

                // Log exportitem activity
                this.WriteLog("DocBookendConnector is executing.", EntryType.Event, "DocConnector.ExportItem", 0);

                // load settings
                LoadSettings();
                _emailAttachmentPaths.Clear();

                // A missing or empty DocumentTemplates setting fails the item at this point,
                // before any file is written or any mail is built.
                if (_templateFilename != null && _templateFilename.Any())
                {
                    for (int i = 0; i <= _templateFilename.Count() - 1; i++)
                    {
                        // Once one template fails, the remaining templates are skipped and result
                        // keeps the first error message, which becomes the status text of the
                        // returned export item.
                        if (result == "OK")
                            result = EditAndSaveDocument(frm, _templateFilename[i], i + 1); // proceed only if we didn't fail an an earlier step
                    }

                    // When EmailIssuedFormsOnly is true, forms that are not issued are still saved
                    // but not emailed, and the export still reports success.
                    if (_emailIssuedFormsOnly == false || frm.FormState == FormState.Issued)
                    {
                        if (result == "OK")
                            result = EmailAttachments(frm);
                    }

                    // prepare success/failure response
                    ExportOutcomeStatus outcome;
                    if (result == "OK")
                    {
                        this.WriteLog("Successfully completed export for " + frm.FormId.ToString(), EntryType.Event, "DocConnector.ExportItem", 0);
                        outcome = ExportOutcomeStatus.Success;
                    }
                    else
                    {
                        this.WriteLog(("Export failed for " + frm.FormId.ToString()) + ": " + result, EntryType.Event, "DocConnector.ExportItem", 0);
                        outcome = ExportOutcomeStatus.Fail;
                    }
                    return (IFpExportItem)new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, outcome, exportItem.AttemptCount, exportItem.ProcessId, result, exportItem.ExportStateData);
                }
                else
                {
                    this.WriteLog("DocConnector failed to export: could not find template file.", EntryType.Event, "DocConnector.ExportItem", 0);
                    // fail with missing template
                    return (IFpExportItem)new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Template file missing", exportItem.ExportStateData);

                }
            }
            catch (Exception ex)
            {
                // Record execption in log
                this.WriteLog((("DocConnector exception with form " + frm.FormId.ToString()) + ": ") + ex.Message, EntryType.Exception, base.GetType().Name + ".ExportForm", frm.FormId);

                // fail with error
                return (IFpExportItem)new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, ExportOutcomeStatus.Fail, exportItem.AttemptCount, exportItem.ProcessId, "Form not passed to export connector.", exportItem.ExportStateData);
            }
        }

        string EditAndSaveDocument(IFpExportForm frm, string strTemplateFilename, int intSuffixId)
        {
            try
            {
                // Create document object
                DocGenerator generator = new DocGenerator();
                Aspose.Words.Document doc = generator.CreateDocument(this.ExportResources, frm, strTemplateFilename, _templateFolderPath, true, false, false);

                // Create directory
                string strDocumentFolderPath = Path.Combine(_documentFolderPath, frm.FormState.ToString());
                DirectoryInfo dir = new DirectoryInfo(strDocumentFolderPath);
                if (!dir.Exists)
                {
                    Directory.CreateDirectory(strDocumentFolderPath);
                }

                // Create filename
                string filename = CreateFilename(frm, intSuffixId);
                string fileWithPath = Path.Combine(strDocumentFolderPath, filename);

                // Save as selected formats                
                string path = "";

                // Protection is applied before any save, so every format written from this
                // document is produced from the protected document.
                if (_setDocsReadOnly)
                {
                    doc.Protect(Aspose.Words.ProtectionType.ReadOnly, "DOC_PROTECTION_PASSWORD");
                }

                if (_saveTiff)
                {
                    path = fileWithPath + ".tiff";
                    doc.Save(path, Aspose.Words.SaveFormat.Tiff);
                }

                if (_saveDoc)
                {
                    path = fileWithPath + ".doc";
                    doc.Save(path, Aspose.Words.SaveFormat.Doc);
                }


                if (_saveDocx)
                {
                    path = fileWithPath + ".docx";
                    doc.Save(path, Aspose.Words.SaveFormat.Docx);
                }


                if (_savePdf)
                {
                    path = fileWithPath + ".pdf";
                    doc.Save(path, Aspose.Words.SaveFormat.Pdf);
                }
                // Only the last format saved for this template is attached. Saves run in the order
                // tiff, doc, docx, pdf, so with PDF enabled the PDF is the file emailed. If no
                // format is enabled, nothing is attached for this template.
                if (path != "")
                    _emailAttachmentPaths.Add(path);

                return "OK";
            }
            catch (Exception ex)
            {

                this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".EditAndSaveDocument", frm.FormId);
                return ex.Message;
            }
        }

        void LoadSettings()
        {
            // Load email connection settings            
            _smtpPassword = GetAppSetting("SMTPPassword");
            _smtpServerAddress = GetAppSetting("SMTPServerAddress");
            _smtpUserName = GetAppSetting("SMTPUserName");
            // Int32.Parse throws on a missing or non-numeric port. The exception propagates to
            // ExportItemAsync and fails the item.
            _smtpPort = Int32.Parse(GetAppSetting("SMTPPort"));
            _smtpEnableSsl = BoolParse(GetAppSetting("SMTPEnableSSL"));

            _addressOfSender = GetAppSetting("SMTPAddressOfSender");
            _senderName = GetAppSetting("SMTPSenderName");
            _replyToAddress = GetAppSetting("SMTPReplyToAddress");
            _replyToName = GetAppSetting("SMTPReplyToName");

            // Other connection settings
            _bwSignatures = GetAppSetting("BWSignatures");


            _templateFolderPath = GetAppSetting("TemplateFolder");
            _documentFolderPath = GetAppSetting("OutputFolder");

            // Assignment settings are read after the app settings, so a BWSIGNATURES entry here
            // overrides the app-level value loaded above.
            if (_baseAssignmentSettings != null)
            {
                var appSettings = _baseAssignmentSettings.ToArray();
                for (int s = 0; s <= appSettings.Count() - 1; s++)
                {
                    // Setting names are upper-cased before matching, so names are matched without
                    // regard to case; "docDbConnString" matches DOCDBCONNSTRING.
                    var settingName = appSettings[s].SettingName.ToUpper();
                    var settingValue = appSettings[s].SettingValue;
                    switch (settingName)
                    {
                        case "ALLOWNULLMAILCREDENTIALS": _allowNullCreds = BoolParse(settingValue); break;
                        case "DOCDBCONNSTRING": _docDbConnString = settingValue; break;
                        case "EMAILISSUEDFORMSONLY": _emailIssuedFormsOnly = BoolParse(settingValue); break;
                        case "SAVEDOC": _saveDoc = BoolParse(settingValue); break;
                        case "SAVEDOCX": _saveDocx = BoolParse(settingValue); break;
                        case "SAVEPDF": _savePdf = BoolParse(settingValue); break;
                        case "SAVETIFF": _saveTiff = BoolParse(settingValue); break;
                        case "SENDTODB": _sendToDb = BoolParse(settingValue); break;
                        case "SETDOCSREADONLY": _setDocsReadOnly = BoolParse(settingValue); break;
                        case "DOCUMENTTEMPLATES":
                            {
                                settingValue = settingValue.Trim();
                                char[] separators = new char[] { ',' };
                                // Only the whole value is trimmed, so entries keep any spaces
                                // around them. For example, "a.docx, b.docx" yields "a.docx" and "
                                // b.docx".
                                _templateFilename = settingValue.Split(separators);
                            }
                            break;
                        case "BODYPRETEXT": _bodyPreText = settingValue; break;
                        case "BODYPOSTTEXT": _bodyPostText = settingValue; break;
                        case "DYNAMICADDRESS": _dynamicAddress = settingValue; break;
                        case "FIXEDADDRESS": _fixedAddress = settingValue; break;
                        case "FIXEDCC": _fixedCc = settingValue; break;
                        case "FIXEDBCC": _fixedBcc = settingValue; break;
                        case "SUBJECTPRETEXT": _subjectPreText = settingValue; break;
                        case "SUBJECTDEFNAME1": _subjectDefName1 = settingValue; break;
                        case "SUBJECTDEFNAME2": _subjectDefName2 = settingValue; break;
                        case "SUBJECTPOSTTEXT": _subjectPostText = settingValue; break;
                        case "INCLUDEFORMREF": _includeFormRef = settingValue; break;
                        case "SENDTOUSER": _sendToUser = BoolParse(settingValue); break;
                        case "BWSIGNATURES": _bwSignatures = settingValue; break;
                        case "FILENAMEPREFIX1": _fileNamePrefix1 = settingValue; break;
                        case "FILENAMEPREFIX2": _fileNamePrefix2 = settingValue; break;
                        case "FILENAMESUFFIX1": _fileNameSuffix1 = settingValue; break;
                        case "FILENAMESUFFIX2": _fileNameSuffix2 = settingValue; break;
                    }
                }
                // The database helper is created only when a connection string is configured.
                if (_docDbConnString != "")
                    _fpSqlData = new FpSql(_docDbConnString);
            }
        }

        /// <summary>
        /// Accepts true, yes or 1 in any letter case. Anything else, including null or empty, is
        /// false.
        /// </summary>
        bool BoolParse(string value)
        {
            if (String.IsNullOrEmpty(value))
                return false;
            value = value.ToLower();
            if (value == "true" || value == "yes" || value == "1")
                return true;
            return false;
        }

        string EmailAttachments(IFpExportForm frm)
        {
            try
            {
                _msg = new Emailer();
                _msg.EmailEventMessage += new EventHandler<EmailEventArgs>(EmailMailEventMessage);
                // Email is attempted only when the server is set, and the user name and password
                // too unless AllowNullMailCredentials is on. Otherwise the method returns "OK"
                // without sending, so missing SMTP settings do not fail the export.
                if (!String.IsNullOrEmpty(_smtpServerAddress) && (_allowNullCreds || (!String.IsNullOrEmpty(_smtpUserName) && !String.IsNullOrEmpty(_smtpPassword))))
                {
                    //Email init
                    _msg.Initialize(_smtpServerAddress, _smtpPort, _smtpEnableSsl, _smtpUserName, _smtpPassword,
                                     _addressOfSender, _senderName, _replyToAddress, _replyToName, _allowNullCreds);

                    // Build subject
                    string subject = CreateSubject(frm);
                    _msg.SetSubject(subject);

                    // The body is the pre-text and post-text separated by CRLF. If both are empty,
                    // the body is just a line break.
                    string bodyText = _bodyPreText + "\r\n" + _bodyPostText;
                    _msg.SetBody(bodyText);

                    if (_emailAttachmentPaths != null && _emailAttachmentPaths.Count > 0)
                    {
                        for (int i = 0; i <= _emailAttachmentPaths.Count - 1; i++)
                        {
                            _msg.AddAttachment(_emailAttachmentPaths[i]);
                        }
                    }

                    // Get dynamicaddress and add recipient
                    try
                    {
                        var emailFields = FindFields(frm, _dynamicAddress);

                        // Every field matching the DynamicAddress name is added as a recipient,
                        // not just the first one.
                        if (emailFields != null && emailFields.Any())
                        {
                            foreach (var field in emailFields)
                            {
                                _msg.AddRecipient(field.TextValueFormatted);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".ExportForm.DynamicAddress", frm.FormId);
                    }

                    // Add fixed address
                    try
                    {
                        if (_fixedAddress != "")
                        {
                            _msg.AddRecipient(_fixedAddress);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".ExportForm.FixedAddress", frm.FormId);
                    }

                    // Add user (if required)
                    try
                    {
                        if (_sendToUser == true)
                        {
                            _msg.AddRecipient(frm.GetFormProperty(FormProperty.UserEmail));
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".ExportForm.SendToUser", frm.FormId);
                    }

                    // Add cc            
                    try
                    {
                        if (_fixedCc != "")
                        {
                            _msg.AddCc(_fixedCc);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".ExportForm.CCAddress", frm.FormId);
                    }


                    // Add bcc
                    try
                    {
                        if (_fixedBcc != "")
                        {
                            _msg.AddBc(_fixedBcc);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.WriteLog(ex.Message, EntryType.Exception, this.GetType().Name + ".ExportForm.BCCAddress", frm.FormId);
                    }

                    // Sending runs on a background task, so this method returns "OK" before the
                    // mail goes out. Send results reach the log only through
                    // EmailMailEventMessage.
                    var msg = _msg;
                    Task.Run(() => msg.SendMailAsync());
                }
                return "OK";
            }
            catch (Exception ex)
            {
                _msg.Dispose();
                return ex.Message;
            }
        }

        /// <summary>Handles Emailer events to link with Connector logging.</summary>
        void EmailMailEventMessage(object sender, EmailEventArgs e)
        {
            if (e != null)
            {
                String details = e.GetDetails();

                // Events flagged as exceptions are logged as Exception entries. All other events
                // are logged with the Event entry type.
                EntryType entryType = e.IsException ? EntryType.Exception : EntryType.Event;

                this.WriteLog(details, entryType, "EmailerClass", 0);
            }
        }

        string CreateSubject(IFpExportForm frm)
        {
            string subjectPre = _subjectPreText;
            string subjectDef1 = "";
            string subjectDef2 = "";
            string subjectPost = _subjectPostText;
            string subjectRef = "";

            if (subjectPre != "")
                subjectPre = subjectPre + " ";

            if (_subjectDefName1 != "")
            {
                var fields = FindFields(frm, _subjectDefName1);
                // Only the first field matching the name contributes to the subject.
                if (fields != null && fields.Any())
                    subjectDef1 = fields.First().TextValueFormatted;
                if (subjectDef1 != "")
                    subjectDef1 = subjectDef1 + " ";
            }

            if (_subjectDefName2 != "")
            {
                var fields = FindFields(frm, _subjectDefName2);
                if (fields != null && fields.Any())
                    subjectDef2 = fields.First().TextValueFormatted;
                if (subjectDef2 != "")
                    subjectDef2 = subjectDef2 + " ";
            }
            if (subjectPost != "")
                subjectPost = subjectPost + " ";

            // Only the text TRUE, in any letter case, turns this on. Unlike BoolParse, "yes" and
            // "1" do not.
            if (_includeFormRef.ToUpper() == "TRUE")
                subjectRef = frm.FormId.ToString(CultureInfo.CurrentCulture);

            // For example, pre "Order", def1 "Smith", def2 empty, post "ref", IncludeFormRef true
            // and FormId 42 give "Order Smith ref 42".
            return subjectPre + subjectDef1 + subjectDef2 + subjectPost + subjectRef;
        }


        /// <summary>
        /// The filename is built as prefix1_prefix2_base_suffix1_suffix2_N. An empty part is
        /// dropped together with its underscore. Each prefix and suffix is tried first as a form
        /// property, then as a field by alt name, then as literal text, and each is cut to 40
        /// characters. For example, prefix1 "Acme", FormRef "F-9" and template 2 give "Acme_F-9_2".
        /// </summary>
        string CreateFilename(IFpExportForm frm, int intSuffixId)
        {
            StringBuilder fileNameBuilder = new StringBuilder();
            if (frm != null)
            {
                string _strBase1 = GetPropertyByPropertyName(frm, _fileNamePrefix1, 40);
                if (_strBase1 == "")
                    _strBase1 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix1, 40);
                if (_strBase1 == "")
                    _strBase1 = GetLiteralText(_fileNamePrefix1, 40);

                string _strBase2 = GetPropertyByPropertyName(frm, _fileNamePrefix2, 40);
                if (_strBase2 == "")
                    _strBase2 = GetFormattedTextByAltFieldName(frm, _fileNamePrefix2, 40);
                if (_strBase2 == "")
                    _strBase2 = GetLiteralText(_fileNamePrefix2, 40);

                string _strBase3;
                // The base falls back to FormId when the form has no FormRef.
                if (frm.GetFormProperty(FormProperty.FormRef) == "")
                {
                    _strBase3 = frm.FormId.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _strBase3 = frm.GetFormProperty(FormProperty.FormRef);
                }

                string _strTag1 = GetPropertyByPropertyName(frm, _fileNameSuffix1, 40);
                if (_strTag1 == "")
                    _strTag1 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix1, 40);
                if (_strTag1 == "")
                    _strTag1 = GetLiteralText(_fileNameSuffix1, 40);

                string _strTag2 = GetPropertyByPropertyName(frm, _fileNameSuffix2, 40);
                if (_strTag2 == "")
                    _strTag2 = GetFormattedTextByAltFieldName(frm, _fileNameSuffix2, 40);
                if (_strTag2 == "")
                    _strTag2 = GetLiteralText(_fileNameSuffix2, 40);

                if (_strBase1 != "")
                    fileNameBuilder.Append(_strBase1 + "_");
                if (_strBase2 != "")
                    fileNameBuilder.Append(_strBase2 + "_");
                fileNameBuilder.Append(_strBase3 + "_");
                if (_strTag1 != "")
                    fileNameBuilder.Append(_strTag1 + "_");
                if (_strTag2 != "")
                    fileNameBuilder.Append(_strTag2 + "_");
                // The suffix id is 1-based per template, so templates in one export get distinct
                // filenames. An id of zero would leave a trailing underscore.
                if (intSuffixId > 0)
                    fileNameBuilder.Append(intSuffixId.ToString(CultureInfo.InvariantCulture));
            }

            return GetSafeFilename(fileNameBuilder.ToString());
        }

        public string GetSafeFilename(string filename)
        {
            try
            {
                // Splitting on invalid characters and rejoining with "_" replaces each invalid
                // character with an underscore; for example, "a/b" becomes "a_b".
                return string.Join("_", filename.Split(Path.GetInvalidFileNameChars()));
            }
            catch (Exception)
            {
                return filename;
            }
        }

        string GetLiteralText(string text, int maxLength)
        {
            if (!String.IsNullOrEmpty(text))
            {
                return text.Left(maxLength);
            }
            return "";
        }

        string GetPropertyByPropertyName(IFpExportForm frm, string propertyName, int intMaxLength)
        {
            string propertyValue = "";
            if (frm != null && !String.IsNullOrEmpty(propertyName))
            {
                propertyValue = frm.GetFormProperty(propertyName.ToUpper());

                // Invalid characters and underscores become hyphens, so a property value cannot
                // add underscores that look like extra part separators.
                foreach (char value in Path.GetInvalidFileNameChars())
                {
                    propertyValue = propertyValue.Replace(value, '-');
                }
                propertyValue = propertyValue.Replace('_', '-');
            }
            // Values are cut to at most intMaxLength characters.
            if (propertyValue.Length > intMaxLength)
                propertyValue = propertyValue.Left(intMaxLength);

            return propertyValue;
        }

        string GetFormattedTextByAltFieldName(IFpExportForm frm, string altFieldName, int maxLength)
        {
            if (!String.IsNullOrEmpty(altFieldName))
            {
                IFpExportField expField = this.FindField(frm, altFieldName);

                if (expField == null)
                    return "";

                // Field text is only cut to length here. Invalid filename characters are replaced
                // later, in GetSafeFilename.
                return expField.TextValueFormatted.Left(maxLength);
            }
            return "";
        }

        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            return new List<IFpExportSettingTemplate>() {
        new FpExportSettingTemplate()
        {
          SettingName = "DocumentTemplates",
          SettingDescription = "Filenames of one or more document templates, separated by commas",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "AllowNullMailCredentials",
          SettingDescription = "If true, and email username+password are empty, null credentials are sent",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "false"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "EmailIssuedFormsOnly",
          SettingDescription = "If true, only completed forms are emailed.",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "true"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SaveDoc",
          SettingDescription = "If true, docs are saved in .doc format.",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "false"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SaveDocx",
          SettingDescription = "If true, docs are saved in .docx format.",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "true"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SavePdf",
          SettingDescription = "If true, docs are saved in .pdf format.",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "true"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SaveTiff",
          SettingDescription = "If true, docs are saved in .tiff format.",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "false"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SendToDb",
          SettingDescription = "If true, docs sent to a document database",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "false"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SetDocsReadOnly",
          SettingDescription = "If true, Word docs are protected read only",
          IsMandatory = true,
          SettingType = ExportSettingType.List,
          SettingValueDefault = "true"
        },
        new FpExportSettingTemplate()
        {
          SettingName = "docDbConnString",
          SettingDescription = "Document database connection string",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SendToUser",
          SettingDescription = "If True, email is sent to user who created the form.",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "BodyPreText",
          SettingDescription = "Fixed text to appear at start of email body.",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "BodyPostText",
          SettingDescription = "Fixed text to appear at end of email body.",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "DynamicAddress",
          SettingDescription = "Data Dictionary name of field containing email address",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FixedAddress",
          SettingDescription = "Fixed email addresses separated by commas",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FixedCC",
          SettingDescription = "Fixed CC email addresses separated by commas",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FixedBCC",
          SettingDescription = "Fixed BCC email addresses separated by commas",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SubjectPreText",
          SettingDescription = "Text to appear at start of subject line",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SubjectDefName1",
          SettingDescription = "Data dictionary name of first field containing subject line text",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SubjectDefName2",
          SettingDescription = "Data dictionary name of second field containing subject line text",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "SubjectPostText",
          SettingDescription = "Text to appear after DefName 1 and DefName 2 on subject line",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "IncludeFormRef",
          SettingDescription = "If true, FormRef is placed at the end of the subject line",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FileNamePrefix1",
          SettingDescription = "AltFieldName of first optional filename prefix",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FileNamePrefix2",
          SettingDescription = "AltFieldName of second optional filename prefix",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FileNameSuffix1",
          SettingDescription = "AltFieldName of first optional filename suffix",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        },
        new FpExportSettingTemplate()
        {
          SettingName = "FileNameSuffix2",
          SettingDescription = "AltFieldName of second optional filename suffix",
          IsMandatory = false,
          SettingType = ExportSettingType.List,
          SettingValueDefault = ""
        }
      };
        }

        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {
            return null;
        }
    }
}
