/*
 * Paging input defaulting to page 1 with 50 items; Active may be left unset.
 */
namespace Belnero.Shared.Request.Shared;

public class PageParams
{
    public int page { get; set; } = 1;

    public int pageSize { get; set; } = 50;

    public bool? Active { get; set; }
}
