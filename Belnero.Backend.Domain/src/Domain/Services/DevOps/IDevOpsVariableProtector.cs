/*
 * Pairs Protect and Unprotect, each of which maps one string value to another.
 */
namespace Belnero.Backend.Domain.Services.DevOps;

public interface IDevOpsVariableProtector
{
    string Protect(string value);
    string Unprotect(string value);
}
