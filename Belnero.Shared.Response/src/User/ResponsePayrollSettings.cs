/*
 * Bundles rubrics and legal tables into one payload; both lists start empty.
 */
namespace Belnero.Shared.Response.User;

public sealed class ResponsePayrollSettings
{
    public IList<ResponsePayrollRubric> Rubrics { get; set; } = [];
    public IList<ResponsePayrollLegalTable> LegalTables { get; set; } = [];
}
