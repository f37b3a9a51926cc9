/*
 * Phone entry whose number and extension are both nullable strings.
 */
namespace Belnero.Shared.Response.User;

public class ResponsePhone
{
    public long Id { get; set; }
    public string? Number { get; set; }
    public string? Extension { get; set; }
}
