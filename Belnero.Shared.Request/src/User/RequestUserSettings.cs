namespace Belnero.Shared.Request.User;

public class RequestUserSettings
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public long? CurrentCompanyId { get; set; }
}
