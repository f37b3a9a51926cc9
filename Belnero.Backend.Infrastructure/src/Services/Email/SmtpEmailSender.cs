/*
 * Sends an access-invitation email over SMTP using settings read from the "Settings:Smtp"
 * configuration section on every call. If sending is disabled, it logs and returns without
 * sending. Otherwise it builds the message from the configured sender to the invitee, with the
 * invite URL in the body, and sends it through a client built from host, port and SSL settings.
 * The message and the client are both disposed when the method ends.
 */
using System.Net;
using System.Net.Mail;
using Belnero.Backend.Domain.Services.Email;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Belnero.Backend.Infrastructure.Services.Email;

public sealed class SmtpEmailSender(IConfiguration configuration, ILogger<SmtpEmailSender> logger) : IEmailSender
{
    public async Task SendUserInvitationAsync(string email, string name, string inviteUrl, CancellationToken ct = default)
    {
        var smtp = configuration.GetSection("Settings:Smtp");
        // A missing or unparsable "Enabled" value reads as false, so sending stays off unless it
        // is set explicitly.
        if (!smtp.GetValue<bool>("Enabled"))
        {
            logger.LogInformation("SMTP desabilitado: convite para {Email} não enviado.", email);
            return;
        }

        using var message = new MailMessage(new MailAddress(smtp["From"]!, smtp["FromName"]), new MailAddress(email, name))
        {
            Subject = "Convite de acesso",
            Body = $"Olá, {name}.\n\nVocê recebeu um convite de acesso. Para definir sua senha, abra o link:\n{inviteUrl}\n"
        };
        // The port falls back to 587 when "Port" is not configured.
        using var client = new SmtpClient(smtp["Host"], smtp.GetValue("Port", 587)) { EnableSsl = smtp.GetValue<bool>("UseSsl") };
        // Credentials are attached only when a user name is configured; otherwise the client
        // connects without them.
        if (!string.IsNullOrEmpty(smtp["User"]))
            client.Credentials = new NetworkCredential(smtp["User"], smtp["Password"]);

        await client.SendMailAsync(message, ct);
    }
}
