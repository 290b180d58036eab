using System;

namespace Priveno.Net.Fp.Exporter.SendMailer
{
    /// <summary>
    /// Carries one Emailer event: either a plain status message or an exception together with
    /// whether the send was cancelled.
    /// </summary>
    public class EmailEventArgs: EventArgs
    {
        private readonly string _message;
        private readonly Exception _exception;
        private readonly bool _cancelled;

        public EmailEventArgs(string message)
        {
            _message = message;
        }

        public EmailEventArgs(Exception ex, bool cancelled)
        {
            _exception = ex;
            _cancelled = cancelled;
        }

        public bool IsException
        {
            get { return _exception != null; }
        }

        /// <summary>
        /// Gives the message text, or for an exception its message, the inner exception's message
        /// when there is one, and the cancelled flag.
        /// </summary>
        public string GetDetails()
        {
            if (_exception == null)
            {
                return _message ?? "";
            }

            string details = _exception.Message;
            if (_exception.InnerException != null)
            {
                details += " Inner: " + _exception.InnerException.Message;
            }

            return details + " Cancelled: " + _cancelled;
        }
    }
}
