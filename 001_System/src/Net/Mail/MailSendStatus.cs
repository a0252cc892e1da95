/*
 * Declares four mail send status values: OK, Fail, Any and All.
 */
namespace System.Net.Mail
{
    public enum MailSendStatus { OK, Fail, Any, All }
}
