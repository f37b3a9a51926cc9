/*
 * Declares CBO concept lookups: list all, fetch by code with null when absent, search by term
 * capped at maxResults (default 50), and return the code system.
 */
using Belnero.Backend.Domain.ValueObjects;

namespace Belnero.Backend.Domain.Interfaces;

public interface ICboService
{
    IEnumerable<CboConcept> GetAll();
    CboConcept? GetByCode(string code);
    IEnumerable<CboConcept> Search(string term, int maxResults = 50);
    CboCodeSystem GetCodeSystem();
}
