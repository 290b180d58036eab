using System.Text.RegularExpressions;

namespace Priveno.Net.Fp.Exporter.SendMailer
{
    public class EmailAddressChecker
    {
        // One '@' with a non-empty local part and a dotted domain, no whitespace.
        private static readonly Regex EmailPattern = new Regex(
            @"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for a plain address such as "name@example.com"; false for empty text, display-name
        /// forms such as "Name &lt;name@example.com&gt;", or text that System.Net.Mail would not
        /// accept as an address.
        /// </summary>
        public bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email) || !EmailPattern.IsMatch(email))
            {
                return false;
            }

            try
            {
                // The regex keeps out display names, so a successful parse gives the same address.
                var address = new System.Net.Mail.MailAddress(email);
                return address.Address == email;
            }
            catch (System.FormatException)
            {
                return false;
            }
        }
    }
}
