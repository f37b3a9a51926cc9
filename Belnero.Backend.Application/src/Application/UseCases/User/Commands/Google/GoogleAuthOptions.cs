/*
 * Holds the Google client id and an optional hosted domain read by GoogleAuthUseCase; both default
 * to empty.
 */
namespace Belnero.Backend.Application.UseCases.User.Commands.Google;

public sealed class GoogleAuthOptions
{
    public string ClientId { get; set; } = string.Empty;
    public string HostedDomain { get; set; } = string.Empty;
}
