/*
 * Sends mail through one SMTP server over SSL with fixed credentials and turns each outcome into a
 * status instead of an exception. Every overload ends in SmtpClient.Send, and the array overload
 * sends one message per recipient and combines the results.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace System.Net.Mail
{
    public class SendMail
    {
        SmtpClient sendmail = null;

        public SendMail(string mailhost, int sslport, string username, string password)
        {
            sendmail = new SmtpClient(mailhost, sslport)
            {
                EnableSsl = true,
                Credentials = new NetworkCredential(username, password)
            };
        }

        /// <summary>
        /// Any exception from sending, such as a rejected login or an unreachable host, becomes
        /// Fail.
        /// </summary>
        public MailSendStatus Send(MailMessage mail)
        {
            try
            {
                sendmail.Send(mail);
                return MailSendStatus.OK;
            }
            catch (Exception)
            {
                return MailSendStatus.Fail;
            }
        }

        public MailSendStatus Send(MailAddress frommail, MailAddress tomail, string subject, string body)
        {
            try
            {
                // Only this overload marks the body as HTML; the string overloads leave
                // MailMessage's default of plain text.
                MailMessage mail = new MailMessage(frommail, tomail)
                {
                    Subject = subject,
                    Body = body,
                    IsBodyHtml = true
                };

                sendmail.Send(mail);
                return MailSendStatus.OK;
            }
            catch (Exception)
            {
                return MailSendStatus.Fail;
            }
        }

        public MailSendStatus Send(string from, string to, string subject, string body)
        {
            return Send(new MailMessage(from, to, subject, body));
        }

        /// <summary>
        /// Each recipient gets a separate message, so a failure for one address does not stop the
        /// others. The result is OK when all succeed, Any when some do and Fail when none do. An
        /// empty array yields OK, because All is true for no elements.
        /// </summary>
        public MailSendStatus Send(string from, string[] to, string subject, string body)
        {
            bool[] successes = new bool[to.Length];
            to.ToList().ForEach(mailto =>
            {
                try
                {
                    successes[Array.IndexOf(to, mailto)] = Send(new MailMessage(from, mailto, subject, body)) == MailSendStatus.OK;
                }
                catch (Exception)
                {
                    successes[Array.IndexOf(to, mailto)] = false;
                }
            });

            return successes.All(b => b == true) ? MailSendStatus.OK : successes.Any(b => b == true) ? MailSendStatus.Any : MailSendStatus.Fail;
        }
    }
}
