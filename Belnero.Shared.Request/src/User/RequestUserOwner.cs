namespace Belnero.Shared.Request.User;

public class RequestUserOwner
{
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public Guid UserIdentifier { get; set; }
}
