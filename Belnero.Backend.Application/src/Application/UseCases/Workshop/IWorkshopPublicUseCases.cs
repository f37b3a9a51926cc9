/*
 * Declares two asynchronous quote contracts keyed by a Guid token. One reads by token alone, and
 * the other takes the token paired with a RequestWorkshopQuoteDecision in a named tuple. Both
 * return ResponseWorkshopQuote.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public interface IGetPublicWorkshopQuoteUseCase
{
    Task<ResponseWorkshopQuote> Execute(Guid token);
}

public interface IDecidePublicWorkshopQuoteUseCase
{
    Task<ResponseWorkshopQuote> Execute((Guid Token, RequestWorkshopQuoteDecision Decision) request);
}
