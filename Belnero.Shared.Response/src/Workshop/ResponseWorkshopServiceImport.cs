/*
 * Import tally of imported, updated and rejected counts, plus a list of error strings.
 */
namespace Belnero.Shared.Response.Workshop;

public sealed class ResponseWorkshopServiceImport
{
    public int Imported { get; set; }
    public int Updated { get; set; }
    public int Rejected { get; set; }
    public List<string> Errors { get; set; } = [];
}
