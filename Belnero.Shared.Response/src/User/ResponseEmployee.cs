/*
 * Flat employee summary made of ids, an active flag, a name and an email. The three nullable id
 * links carry no nested objects and stay null when unset.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponseEmployee
{
    public long Id { get; set; }
    public Guid UserIdentifier { get; set; }
    public bool Active { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public long? CurrentCompanyId { get; set; }
    public long? JobId { get; set; }
    public long? ReportsToUserId { get; set; }
}
