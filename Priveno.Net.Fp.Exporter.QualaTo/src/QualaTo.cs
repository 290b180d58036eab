/*
 * Export connector that sends issued forms and their emailed attachments to a web endpoint. When
 * the send reports an invalid job number, it emails the form's user. The two template methods
 * declare the settings and mappings the connector needs. LoadSettingDerived stores the supplied
 * values in private fields, so it must run before ExportItemDerived reads them.
 * SendDataToWebService copies those fields into a PrivenoConfig and passes it to one of two helper
 * classes, chosen by the EndPointMethodUrl setting. It turns any failure into a returned message
 * rather than an exception, and that message becomes the export result and decides whether the
 * error email is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priveno.Net.Fp.Exporter.ConnectorBase;
using Priveno.Net.Fp.Exporter.SendMailer;

namespace Priveno.Net.Fp.Exporter.QualaTo
{
    /// <summary>
    /// Configuration lives in instance fields, so one instance carries a single set of settings
    /// across all of its exports.
    /// </summary>
    public class QualaTo : ExportConnectorHelperBase
    {
        /// <summary>
        /// Send timeout in minutes, passed to each helper. It starts at 2 and only
        /// EvaluateTimeoutMins changes it, never downward.
        /// </summary>
        private int _sendTimeoutMins = 2;
        /// <summary>
        /// Set from WEBSERVICEBASEADDRESS. Each helper is constructed with it, and it is also
        /// copied to PrivenoConfig.EndPointUrl.
        /// </summary>
        private string _endPointBaseAddress = "";
        /// <summary>
        /// Compared without regard to case against SURVEILLANCELOG and UPLOAD to pick both the
        /// helper and the error email body. Any other value, including the empty initial one, sends
        /// nothing.
        /// </summary>
        private string _endPointMethodUrl = "";
        private string _documentPath = "";
        private string _templatesPath = "";
        /// <summary>
        /// The four flags are parsed from text settings with Convert.ToBoolean and copied unchanged
        /// into each PrivenoConfig.
        /// </summary>
        private bool _pdfIsCompleted = false;
        private bool _pdfIsPublished = false;
        private bool _docIsCompleted = false;
        private bool _docIsPublished = false;
        /// <summary>
        /// Stays empty until a SAVEDFILENAME setting is loaded. After that it is never empty.
        /// </summary>
        private string _fileName = "";

        /// <summary>
        /// Passes an identifier, the display name, a description and a flag to the base class.
        /// Nothing else is set up here, so the fields keep their initial values until settings
        /// load.
        /// </summary>
        public QualaTo() : base("a988c26f-ffff-aaaa-bd54-400000000789", "QualaTo", "Exports pdf document to wcf web service", true)
        {
        }

        /// <summary>
        /// Adds ten setting templates, all mandatory and all of type Text, including the four
        /// boolean flags and the timeout. LoadSettingDerived later parses these from their text and
        /// matches the upper-case forms of these names.
        /// </summary>
        protected override void GetRequiredSettingsDerived(ref List<IFpExportSettingTemplate> st)
        {
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "WebServiceBaseAddress",
                SettingDescription = "Base Address of End Point",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = ""
            });
            // The default "api/saveitem" is neither SURVEILLANCELOG nor UPLOAD, so with it
            // SendDataToWebService sends nothing and returns its unknown-endpoint message.
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "EndPointMethodUrl",
                SettingDescription = "Client Save Method example api/transfer/saveitem",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = "api/saveitem"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "DocumentsPath",
                SettingDescription = "Document path to save files to",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"C:\Priveno"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "TemplatesPath",
                SettingDescription = "Templates path to save files to",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"C:\Priveno"
            });
            // Stored as the text "false". Convert.ToBoolean accepts true or false in any letter
            // case and throws FormatException for other text.
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "WordDocumentCompleted",
                SettingDescription = "Is the word document complete",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"false"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "WordDocumentPublished",
                SettingDescription = "Is the word document published",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"false"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "PDFDocumentCompleted",
                SettingDescription = "Is the pdf document complete",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"false"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "PDFDocumentPublished",
                SettingDescription = "Is the pdf document published",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"false"
            });
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "SavedFileName",
                SettingDescription = "Name of file to save as",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"PrivenoLog"
            });

            // The default of 2 equals the field's starting value, and EvaluateTimeoutMins only
            // accepts larger numbers. This setting can therefore lengthen the timeout but never
            // set it below 2.
            st.Add(new FpExportSettingTemplate()
            {
                SettingName = "SendToCogTimeoutMins",
                SettingDescription = "How long to wait (mins) when sending to CoG",
                IsMandatory = true,
                SettingType = ExportSettingType.Text,
                SettingValueDefault = @"2"
            });

        }

        /// <summary>
        /// Declares fourteen mapping templates, and only Job Number is mandatory. The types include
        /// Decimal for the job number, several Boolean flags, a DateTime and an embedded image for
        /// the signature.
        /// </summary>
        protected override void GetRequiredMappingsDerived(ref List<IFpExportMappingTemplate> mt)
        {
            // The error paths read the job reference from the form's first exportable field rather
            // than looking up this target name.
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Job Number",
                IsMandatory = true,
                MappingDataType = ExportDataType.Decimal,
                TargetName = "JobId"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Subjects Name",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "SubjectsName"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Log Entry Date",
                IsMandatory = false,
                MappingDataType = ExportDataType.DateTime,
                TargetName = "LogEntryDate"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Operatives Names",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "OperativesNames"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Direct Visual",
                IsMandatory = false,
                MappingDataType = ExportDataType.Boolean,
                TargetName = "DirectVisual"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Subject Sighted",
                IsMandatory = false,
                MappingDataType = ExportDataType.Boolean,
                TargetName = "SubjectSighted"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Subjects Clothing",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "SubjectsClothing"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Distance Walked",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "DistanceWalked"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Distance Travelled",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "DistanceTravelled"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Distance Driver or Passenger",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "DistanceDriverPassenger"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "ID Confirmed",
                IsMandatory = false,
                MappingDataType = ExportDataType.Boolean,
                TargetName = "IDConfirmed"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Method of Identification",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "MethodOfIdentification"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "SD Cards Used",
                IsMandatory = false,
                MappingDataType = ExportDataType.String,
                TargetName = "SDCardsUsed"
            });
            mt.Add(new FpExportMappingTemplate()
            {
                Description = "Operative Signature",
                IsMandatory = false,
                MappingDataType = ExportDataType.ImageEmbedded,
                TargetName = "OperativeSignature"
            });

        }

        /// <summary>
        /// Matches exact upper-case setting names, and any other name falls to default and is
        /// ignored. A boolean setting whose text is neither true nor false throws FormatException
        /// out of this method, while a null boolean value gives false.
        /// </summary>
        protected override void LoadSettingDerived(string strSetting, string strValue)
        {

            switch (strSetting)
            {
                case "WEBSERVICEBASEADDRESS":
                    _endPointBaseAddress = strValue;
                    break;
                case "ENDPOINTMETHODURL":
                    _endPointMethodUrl = strValue;
                    break;
                case "DOCUMENTSPATH":
                    _documentPath = strValue;
                    break;
                case "TEMPLATESPATH":
                    _templatesPath = strValue;
                    break;
                case "WORDDOCUMENTCOMPLETED":
                    _docIsCompleted = Convert.ToBoolean(strValue);
                    break;
                case "WORDDOCUMENTPUBLISHED":
                    _docIsPublished = Convert.ToBoolean(strValue);
                    break;
                case "PDFDOCUMENTCOMPLETED":
                    _pdfIsCompleted = Convert.ToBoolean(strValue);
                    break;
                case "PDFDOCUMENTPUBLISHED":
                    _pdfIsPublished = Convert.ToBoolean(strValue);
                    break;
                case "SAVEDFILENAME":
                    // A null or empty value falls back to "Priveno", not to the template default
                    // "PrivenoLog"; other values are trimmed.
                    _fileName = string.IsNullOrEmpty(strValue) ? "Priveno" : strValue.Trim();
                    break;
                // Routed through EvaluateTimeoutMins instead of being assigned, so a non-numeric
                // or smaller value keeps the current timeout.
                case "SENDTOCOGTIMEOUTMINS":
                    EvaluateTimeoutMins(strValue);
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Returns early with "OK" when the base class's issue-status check rejects the form. Past
        /// that check, only forms in the Issued state are sent. For any other state, strMessage is
        /// left as the caller passed it.
        /// </summary>
        protected override void ExportItemDerived(IFpExportItem exportItem, object exportAssignment, IFpExportForm frm, bool issuedOnly,
                                List<EmailAttachmentInfo> fileNames, IEnumerable<IFpSetting> assignedSettings, IEnumerable<IFpMapping> assignedMappings, ref string strMessage)
        {
            string strReturn = "9999999";
            try
            {

                if (!CanBeProcessedBasedOnIssueStatus(frm, issuedOnly))
                {
                    strMessage = "OK";
                    return;
                }

                if (frm.FormState == FormState.Issued)
                {
                    // Reduces the attachment info list to plain file names for the helpers.
                    List<string> filenames = EmailAttachmentInfo.GetFileNameCollection(fileNames);
                    strReturn = SendDataToWebService(frm, filenames, assignedMappings);
                    strMessage = strReturn;

                    // Matches, in lower case, the "Invalid Job Number : " prefix that
                    // SendDataToWebService builds when the endpoint's exception message mentions
                    // an invalid job number. Any other failure text is returned without an email.
                    if (strMessage.ToLower().Contains("invalid job number"))
                    {
                        //we need to send an email
                        Emailer msg = new Emailer();

                        //get the form properties for where to send the email error job number notice
                        var smtpPassword = GetAppSetting("SMTPPassword");
                        var smtpServerAddress = GetAppSetting("SMTPServerAddress");
                        var smtpUserName = GetAppSetting("SMTPUserName");
                        var stmpPortStr = GetAppSetting("SMTPPort");
                        // An empty port setting becomes 25, and a non-numeric one makes TryParse
                        // leave smtpPort at 0.
                        if (string.IsNullOrEmpty(stmpPortStr))
                            stmpPortStr = "25";
                        int smtpPort;
                        int.TryParse(stmpPortStr, out smtpPort);
                        bool smtpEnableSsl = BoolParse(GetAppSetting("SMTPEnableSSL"));
                        var smtpAddressOfSender = GetAppSetting("SMTPAddressOfSender");
                        var smtpSenderName = GetAppSetting("SMTPSenderName");
                        var smtpReplyToAddress = GetAppSetting("SMTPReplyToAddress");
                        var smtpReplyToName = GetAppSetting("SMTPReplyToName");

                        var bwSignatures = GetAppSetting("BWSignatures");

                        msg.Initialize(smtpServerAddress, smtpPort, smtpEnableSsl, smtpUserName, smtpPassword,
                                        smtpAddressOfSender, smtpSenderName, smtpReplyToAddress, smtpReplyToName, true);

                        var stbSubject = "You have entered an invalid job number";
                        msg.SetSubject(stbSubject);
                        // The body is set only for the two endpoint names that
                        // SendDataToWebService dispatches on. It quotes the formatted text of the
                        // form's first exportable field as the reference.
                        if (_endPointMethodUrl.ToUpper() == "SURVEILLANCELOG")
                        {
                            msg.SetBody(("Your Form " + frm.GetFormProperty(FormProperty.FormName)) + " contains an invalid CoG reference number : " + frm.ExportableFields[0].TextValueFormatted);
                        }
                        else if (_endPointMethodUrl.ToUpper() == "UPLOAD")
                        {
                            msg.SetBody(("Your Form " + frm.GetFormProperty(FormProperty.FormName)) + " contains an invalid CoG reference number : " + frm.ExportableFields[0].TextValueFormatted);
                        }
                        // The notice goes to the email address held on the form, not to a
                        // configured address.
                        string userEmail = frm.GetFormProperty(FormProperty.UserEmail);

                        msg.AddRecipient(userEmail);
                        msg.EmailEventMessage += Msg_EmailEventMessage;
                        // Task.Run starts the send without awaiting it. This method therefore
                        // returns before the mail goes out, and errors from the send do not reach
                        // the catch below.
                        System.Threading.Tasks.Task.Run(() => msg.SendMailAsync());

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Reports OnlyEmailedFileNames through the ref parameter as this connector's attachment
        /// category.
        /// </summary>
        protected override void GetFileNameCollectionTypeDerived(ref ExportConnectorHelperBase.FileAttachmentsCateogories intSelection)
        {
            intSelection = ExportConnectorHelperBase.FileAttachmentsCateogories.OnlyEmailedFileNames;
        }

        /// <summary>
        /// Returns "OK" when no exception occurs. When the endpoint name matches neither known value,
        /// nothing is sent and an error message is returned. The helpers' return values are not used.
        /// </summary>
        private string SendDataToWebService(IFpExportForm frm, List<string> strFileName, IEnumerable<IFpMapping> _mappings )
        {
            var strvalue = "OK";

            try
            {
                //package the config to send to each method
                var objConfig = new Model.PrivenoConfig();
                // Copies the loaded settings into a new config on every call, with the user taken
                // from the form, so the helpers see the settings as they stand at send time.
                objConfig.DocumentPath = _documentPath;
                objConfig.TemplatesPath = _templatesPath;
                objConfig.docIsCompleted = _docIsCompleted;
                objConfig.docIsPublished = _docIsPublished;
                objConfig.pdfIsCompleted = _pdfIsCompleted;
                objConfig.pdfIsPublished = _pdfIsPublished;
                objConfig.FileName = _fileName;
                objConfig.EndPointUrl = _endPointBaseAddress;
                objConfig.User = frm.GetFormProperty(FormProperty.User);

                // ToUpper makes the match case-insensitive, so "SurveillanceLog" and
                // "surveillancelog" both take this branch.
                if (_endPointMethodUrl.ToUpper() == "SURVEILLANCELOG")
                {
                    // Each send constructs a new helper bound to the base address.
                    Helpers.SurveilanceLog surv = new Helpers.SurveilanceLog(_endPointBaseAddress);
                    var resp = surv.SendDataToWebService(frm, _mappings, strFileName, objConfig, _sendTimeoutMins);
                }
                else if (_endPointMethodUrl.ToUpper() == "UPLOAD")
                {
                    Helpers.UploadDocument upload = new Helpers.UploadDocument(_endPointBaseAddress);
                    var resp = upload.SendDataToWebService(frm, _mappings, strFileName, objConfig, _sendTimeoutMins);
                }
                else
                {
                    strvalue = "Unknown EndPointMethodUrl (" + _endPointMethodUrl + "), nothing was sent";
                }

            }
            catch (Exception ex)
            {
                // Every failure is logged against the form's ID and then turned into a message.
                // The exception is not rethrown.
                WriteLogIntermediate("SendToWebService Failed " + ex.Message, EntryType.Error, ex.Message, false, frm.FormId);
                if (ex.Message.ToString().ToLower().Contains("invalid job number"))
                {
                    // Uses the unformatted TextValue of the first exportable field, whereas the
                    // email body uses TextValueFormatted.
                    strvalue = "Invalid Job Number : " + frm.ExportableFields[0].TextValue;
                }
                else
                {
                    strvalue = "An exception occurred (" + ex.Message + ")";
                }
            }

            return strvalue;

        }

        /// <summary>
        /// Attached to each error mailer before sending. The event details are dropped.
        /// </summary>
        private void Msg_EmailEventMessage(object sender, EmailEventArgs e)
        {
            //DoNothig...
        }

        /// <summary>
        /// Example with the timeout at 2: "5" raises it to 5, a later "3" leaves it at 5, and "abc"
        /// leaves it unchanged. Int32.TryParse writes 0 on failure and overwrites the preloaded
        /// value, so only the greater-than comparison keeps the old timeout.
        /// </summary>
        private void EvaluateTimeoutMins(string strVal)
        {
            try
            {
                var tempMinimum = _sendTimeoutMins;
                Int32.TryParse(strVal, out tempMinimum);
                if (tempMinimum > _sendTimeoutMins)
                    _sendTimeoutMins = tempMinimum;
            }
            catch (Exception)
            {
            }
        }
    }
}
