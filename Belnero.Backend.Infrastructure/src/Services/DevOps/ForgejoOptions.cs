/*
 * Holds connection settings for an external API: base URL, API token, default owner, an owner kind
 * that defaults to Organization, and a timeout that defaults to 30 seconds.
 */
namespace Belnero.Backend.Infrastructure.Services.DevOps;

public sealed class ForgejoOptions
{
    public string BaseUrl { get; set; } = string.Empty;
    public string ApiToken { get; set; } = string.Empty;
    public string DefaultOwner { get; set; } = string.Empty;
    public string OwnerKind { get; set; } = "Organization";
    public int TimeoutSeconds { get; set; } = 30;
}
