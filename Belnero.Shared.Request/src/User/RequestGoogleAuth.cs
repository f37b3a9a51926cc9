namespace Belnero.Shared.Request.User;

public class RequestGoogleAuth
{
    /// <summary>
    /// Credential defaults to an empty string when the client omits it.
    /// </summary>
    public string Credential { get; set; } = string.Empty;
}
