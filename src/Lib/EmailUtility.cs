/*
 * Sends one message over SMTP with SSL and the given credentials, and reports the outcome as a
 * boolean instead of throwing.
 */
using System.Net;
using System.Net.Mail;

namespace TorvoLin.Lib;

public class EmailUtility
{
    public static bool SendEmail(string smtpServer, int smtpPort, string userName, string password, string emailFrom, string emailTo, string subject, string body, bool isBodyHtml)
    {
        bool sent = false;
        // Every exception is swallowed, including a malformed address or an SMTP failure, so false
        // is the only sign of failure.
        try
        {
            using MailMessage message = new MailMessage { From = new MailAddress(emailFrom) };
            message.To.Add(emailTo);
            message.Subject = subject;
            message.Body = body;
            message.IsBodyHtml = isBodyHtml;

            using SmtpClient client = new SmtpClient(smtpServer, smtpPort)
            {
                Credentials = new NetworkCredential(userName, password),
                EnableSsl = true
            };
            client.Send(message);
            sent = true;
        }
        catch (Exception)
        {
        }

        return sent;
    }
}
