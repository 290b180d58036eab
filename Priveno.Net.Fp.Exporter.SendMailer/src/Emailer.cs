/*
 * Builds and sends one email through System.Net.Mail, and reports progress and failures as events
 * instead of throwing. Initialize must run first. It creates the SMTP client and a fresh
 * MailMessage with sender, reply-to and UTF-8 encodings, and on any exception it raises an error
 * event and returns false. The subject, body, attachments and recipient lists are then added to
 * that shared message. SendMail or SendMailAsync delivers the message and disposes it, so each
 * further email needs another Initialize call.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.IO;
using System.Threading.Tasks;

namespace Priveno.Net.Fp.Exporter.SendMailer
{
    /// <summary>
    /// Holds one SMTP client and one message at a time; callers subscribe to EmailEventMessage to
    /// receive status text and errors.
    /// </summary>
    public class Emailer: IDisposable
    {
        private SmtpClient _smtp;
        /// <summary>
        /// Set to null when credentials are treated as absent, so the client is then given no
        /// credentials at all.
        /// </summary>
        private NetworkCredential _user;
        private Encoding _enc;
        /// <summary>
        /// Created by Initialize and disposed and cleared by either send method; the Set and Add
        /// methods assume it is non-null.
        /// </summary>
        private MailMessage _msg;

        public event EventHandler<EmailEventArgs> EmailEventMessage;
        /// <summary>
        /// Raises an informational event; when nothing is subscribed the text is dropped.
        /// </summary>
        protected virtual void OnSendMailMessage(string strMessage)
        {
            EmailEventArgs e = new EmailEventArgs(strMessage);
            EmailEventMessage?.Invoke(this, e);
        }

        protected virtual void OnSendMailMessage(System.Exception objEx, bool blnCancelled)
        {
            EmailEventArgs e = new EmailEventArgs(objEx, blnCancelled);
            EmailEventMessage?.Invoke(this, e);
        }

        /// <summary>
        /// Attached to the client's SendCompleted event in Initialize.
        /// </summary>
        private void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            string strResult = "Email Sent Ok";
            bool hasError = false;
            // An error counts only when it carries a non-empty message; otherwise the success text
            // is reported.
            if (e.Error != null && !string.IsNullOrEmpty(e.Error.Message))
            {
                hasError = true;
            }

            if (hasError)
            {
                OnSendMailMessage(e.Error, e.Cancelled);
            }
            else
            {
                OnSendMailMessage(strResult);
            }
        }

        public bool Initialize(string smtpServer, int smtpPortNumber,bool useSsl, string smtpUserName, string smtpPassword, string fromAddress, string fromName, string replyTo,
            string replyToName, bool allowNullCreds = true)
        {
            try
            {
                _enc = Encoding.UTF8;
                _user = new NetworkCredential();
                _user.UserName = smtpUserName;
                _user.Password = smtpPassword;

                // With the default allowNullCreds of true this branch is always taken, so supplied
                // credentials are set aside; they are kept only when allowNullCreds is false and
                // both user name and password are non-empty.
                if (allowNullCreds || string.IsNullOrEmpty(smtpUserName) || string.IsNullOrEmpty(smtpPassword))
                {
                    var message = "NULL credentials applied."+
                        " AllowNulls-SetAtConnector:(" + allowNullCreds + ")";
                    if (useSsl)
                    {
                        message += " It may not be possible for your SMTP relay to accept messages in this configuration, check whether useSSL is needed and the correct port "
                            + smtpPortNumber + @"/tcp in AppSettings/Config";
                    }

                    OnSendMailMessage (message);
                    _user = null;
                }

                OnSendMailMessage("Sending via [" + smtpServer + "] at port ["+smtpPortNumber+"] with SSL ["+useSsl+"]");
                // A port of zero or less uses the constructor without a port, leaving the client's
                // default port in place.
                _smtp = smtpPortNumber > 0 ? new SmtpClient(smtpServer, smtpPortNumber) : new SmtpClient(smtpServer);
                _smtp.EnableSsl = useSsl;
                _smtp.UseDefaultCredentials = false;
                // Default credentials were switched off on the line above, so a null _user here
                // means an anonymous send.
                _smtp.Credentials = _user;

                // Specify the method that will be called when sending completes
                _smtp.SendCompleted += SendCompletedCallback;

                // Sending an email via Gmail can take more than 10 seconds
                _smtp.Timeout = 30000;

                _msg = new MailMessage();
                _msg.From = new MailAddress(fromAddress, fromName, _enc);

                _msg.BodyEncoding = _enc;
                _msg.SubjectEncoding = _enc;

                // Only an exact empty string falls back to the sender; a null replyTo makes
                // MailAddress throw, and the catch below turns that into a false result.
                if (replyTo != "")
                {
                    _msg.ReplyToList.Add(new MailAddress(replyTo, replyToName, _enc));
                }
                else
                {
                    _msg.ReplyToList.Add(new MailAddress(fromAddress, fromName, _enc));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure during setup, such as a malformed from address, is reported as a
                // non-cancelled error event.
                OnSendMailMessage(ex, false);
                return false;
            }
        }

        public void SetSubject(string subject)
        {
            // Carriage returns and line feeds are stripped so the subject stays on one header
            // line, for example "Daily\r\nReport" becomes "DailyReport".
            _msg.Subject = subject.Replace("\r", "").Replace("\n", "");
        }

        public void SetBody(string bodyText)
        {
            // The body is added as a text/plain alternate view rather than through the Body
            // property, and each call adds another view.
            _msg.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(bodyText, null, "text/plain"));
        }

        public void AddAttachment(MemoryStream ms, string fileName)
        {
            // The caller owns positioning the stream; the image overload below rewinds its own
            // stream before this step, and disposing the message also disposes its attachments.
            var newAttach = new Attachment(ms, fileName);
            _msg.Attachments.Add(newAttach);
        }

        public void AddAttachment(System.Drawing.Image img, string fileName)
        {
            var ms = new System.IO.MemoryStream();
            // The image is always encoded as JPEG, whatever extension fileName carries.
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            // Rewinds after saving so the attachment content starts at the first byte rather than
            // at the end of the stream.
            ms.Position = 0;

            var newAttach = new Attachment(ms, fileName);
            _msg.Attachments.Add(newAttach);
        }

        public void AddAttachment(string filePath)
        {
            var newAttach = new Attachment(filePath);
            _msg.Attachments.Add(newAttach);
        }

        public string AddRecipient(string address)
        {
            string msg = "OK"; // accumulate errors, send OK if no errors accured

            if (string.IsNullOrEmpty(address)) return msg;

            // Semicolons become commas so either separator works; empty entries, such as from a
            // trailing comma, go to the checker like any other entry.
            address = address.Replace(";", ",");
            // split comma delimited text
            char[] splitter = {','};
            string[] emails = address.Split(splitter);

            // for each valid address, add to messages
            for (int i = 0; i < emails.Count(); i++)
            {
                string to = emails[i];

                // remove whitespace, trim the string then add
                to = to.Replace(" ", "");
                // After spaces are removed, Trim still strips tabs and line breaks at either end.
                to = to.Trim();

                // check regex pattern
                EmailAddressChecker eac = new EmailAddressChecker();
                if (eac.IsValidEmail(to))
                {
                    MailAddress ma = new MailAddress(to);
                    _msg.To.Add(ma);
                }
                else
                {
                    // The rejected entry is recorded in its cleaned form, with spaces already
                    // removed.
                    msg += to + " ";
                }
            }

            return msg;
        }

        /// <summary>
        /// Same splitting and cleaning as AddRecipient, but invalid entries are dropped without any
        /// report.
        /// </summary>
        public void AddCc(string address)
        {
            if (string.IsNullOrEmpty(address)) return;

            address = address.Replace(";", ",");
            // split comma delimited text
            string[] emails = address.Split(','.ToString(CultureInfo.CurrentCulture).ToCharArray());

            for (int i = 0; i < emails.Count(); i++)
            {
                string to = emails[i];

                // remove whitespace, trim the string then add
                to = to.Replace(" ", "");
                to = to.Trim();

                // check regex pattern
                EmailAddressChecker eac = new EmailAddressChecker();
                if (eac.IsValidEmail(to))
                {
                    MailAddress ma = new MailAddress(to);
                    _msg.CC.Add(ma);
                }
            }
        }

        /// <summary>
        /// Same parsing as AddCc, adding valid entries to the Bcc list and silently dropping the
        /// rest.
        /// </summary>
        public void AddBc(string address)
        {
            if (string.IsNullOrEmpty(address)) return;

            address = address.Replace(";", ",");
            // split comma delimited text
            string[] emails = address.Split(','.ToString(CultureInfo.CurrentCulture).ToCharArray());

            for (int i = 0; i < emails.Count(); i++)
            {
                string to = emails[i];

                // remove whitespace, trim the string then add
                to = to.Replace(" ", "");
                to = to.Trim();

                // check regex pattern
                EmailAddressChecker eac = new EmailAddressChecker();
                if (eac.IsValidEmail(to))
                {
                    MailAddress ma = new MailAddress(to);
                    _msg.Bcc.Add(ma);
                }
            }
        }

        /// <summary>
        ///     If SMTP has anonymous send privileges the NetworkCredentials can be null
        /// </summary>
        public async Task SendMailAsync()
        {
            try
            {
                // With no To recipients nothing is sent and no event is raised, yet the message is
                // still disposed below even if CC or Bcc were filled.
                if (_msg.To.Count > 0)
                {
                    // Failures of the awaited send surface here as exceptions and are reported
                    // through the error event rather than rethrown to the caller.
                    await _smtp.SendMailAsync(_msg);
                }
            }
            catch (Exception ex)
            {
                OnSendMailMessage(ex, false);
            }
            finally
            {
                // The message is disposed after every attempt, successful or not, so Initialize
                // must be called again before building another email.
                if (_msg != null)
                {
                    _msg.Dispose();
                    _msg = null;
                }
            }
        }

        /// <summary>
        ///     If SMTP has anonymous send privileges the NetworkCredentials can be null
        /// </summary>
        public void SendMail()
        {
            try
            {
                // Same rule as the async version: without To recipients the message is discarded
                // unsent.
                if (_msg.To.Count > 0)
                {
                    _smtp.Send(_msg);
                }
            }
            catch (Exception ex)
            {
                OnSendMailMessage(ex, false);
            }
            finally
            {
                if (_msg != null)
                {
                    _msg.Dispose();
                    _msg = null;
                }
            }
        }

        // Dispose Pattern
        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false nothing is released.
            if (disposing)
            {
                if (_msg != null)
                {
                    _msg.Dispose();
                }

                if (_smtp != null)
                {
                    _smtp.Dispose();
                }
            }
        }

        /// <summary>
        /// After a send _msg is already null, so only the client is disposed here.
        /// </summary>
        public void Dispose()
        {
            //calls dispose above
            Dispose(true);
            //prevent from being trying to clean up again, as we have done it all in the dispose above, so no need to duplicate
            GC.SuppressFinalize(this);
        }
    }
}
