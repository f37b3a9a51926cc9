/*
 * Declares the single mail operation, which sends a user an invitation link.
 */
namespace Belnero.Backend.Domain.Services.Email;

public interface IEmailSender
{
    Task SendUserInvitationAsync(string email, string name, string inviteUrl, CancellationToken ct = default);
}
