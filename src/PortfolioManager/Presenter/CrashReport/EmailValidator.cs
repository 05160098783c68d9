namespace PortfolioManager.Presenter.CrashReport
{
    using System.Linq;
    using MimeKit;

    /// <summary>
    /// Tells whether the text the user typed is one e-mail address (local part, '@', domain), so
    /// that the crash report can be sent from it.
    /// </summary>
    internal static class EmailValidator
    {
        /// <param name="allowInternational">false rejects addresses with characters outside ASCII.</param>
        public static bool IsValid(string email, bool allowInternational)
        {
            if (!allowInternational && email.Any(c => c > 127))
            {
                return false;
            }

            var at = email.IndexOf('@');
            return at > 0 && at < email.Length - 1
                && MailboxAddress.TryParse(email, out var mailbox)
                && mailbox.Address == email;
        }
    }
}
