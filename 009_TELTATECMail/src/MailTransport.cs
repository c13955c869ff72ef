/*
 * Builds one MIME mail from a RequestFile and sends it over SMTP with MailKit, returning the
 * outcome as a SendResponse rather than throwing. Send parses both addresses, reads the body text
 * file and adds each attachment path. It then connects with the chosen security mode,
 * authenticates only when asked, sends and disconnects. Any exception along the way becomes a
 * failed response carrying its message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace TELTATEC.MailTransport;

/// <summary>
/// One mail to one receiver: the SMTP settings, the addresses, the subject, the body file and the
/// attachment paths.
/// </summary>
internal sealed class RequestFile
{
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    /// <summary>
    /// Read by Send: "None", "StartTLS" and "TLS" pick a fixed mode, and any other text, the
    /// default "Auto" included, maps to SecureSocketOptions.Auto.
    /// </summary>
    public string SecurityMode { get; set; } = "Auto";
    public bool ValidateCertificate { get; set; } = true;
    public bool CheckCertificateRevocation { get; set; }
    public bool UseAuthentication { get; set; }
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string Sender { get; set; } = string.Empty;
    public string Receiver { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public string BodyFile { get; set; } = string.Empty;
    /// <summary>
    /// File paths attached in list order; a path that cannot be read ends Send with that error.
    /// </summary>
    public List<string> Attachments { get; } = new();
}

internal sealed class SendResponse
{
    public bool Success { get; set; }
    public string ErrorMessage { get; set; } = string.Empty;
}

/// <summary>
/// Sends a request over SMTP with MailKit. Every failure comes back in the response.
/// </summary>
internal sealed class MailSender
{
    public SendResponse Send(RequestFile request)
    {
        try
        {
            var message = new MimeMessage();
            // Parse throws on an empty or malformed address, so such a request fails before any
            // connection is opened.
            message.From.Add(MailboxAddress.Parse(request.Sender));
            message.To.Add(MailboxAddress.Parse(request.Receiver));
            message.Subject = request.Subject;
            // The body files are written with Encoding.Default, so they are read the same way.
            var body = new BodyBuilder { TextBody = File.ReadAllText(request.BodyFile, Encoding.Default) };
            foreach (string attachment in request.Attachments)
            {
                body.Attachments.Add(attachment);
            }

            message.Body = body.ToMessageBody();

            using var client = new SmtpClient();
            client.CheckCertificateRevocation = request.CheckCertificateRevocation;
            if (!request.ValidateCertificate)
            {
                client.ServerCertificateValidationCallback = (_, _, _, _) => true;
            }

            client.Connect(request.Host, request.Port, request.SecurityMode switch
            {
                "None" => SecureSocketOptions.None,
                "StartTLS" => SecureSocketOptions.StartTls,
                "TLS" => SecureSocketOptions.SslOnConnect,
                _ => SecureSocketOptions.Auto
            });
            if (request.UseAuthentication)
            {
                // Runs only when UseAuthentication is set; otherwise the mail goes out without
                // logging in.
                client.Authenticate(request.Username, request.Password);
            }

            client.Send(message);
            // Passing true sends QUIT before the connection is closed.
            client.Disconnect(true);
            return new SendResponse { Success = true };
        }
        catch (Exception ex)
        {
            // Only the outer exception's message is kept.
            return new SendResponse { Success = false, ErrorMessage = ex.Message };
        }
    }
}
