/*
 * Search request with a term and a result cap defaulting to 50.
 */
namespace Belnero.Shared.Request.Cbo;

public class RequestCboSearch
{
    public string Term { get; set; } = string.Empty;

    public int MaxResults { get; set; } = 50;
}
