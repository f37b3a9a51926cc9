/*
 * Returns a workshop quote found by its public token. Validation loads it into _quote and throws
 * not found when it is absent, and ExecuteCore maps the loaded quote with no further query.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class GetPublicWorkshopQuoteUseCase : UseCaseBase<Guid, ResponseWorkshopQuote>, IGetPublicWorkshopQuoteUseCase
{
    private readonly IWorkshopRepository _repository; private WorkshopQuote? _quote;
    public GetPublicWorkshopQuoteUseCase(IWorkshopRepository repository) { _repository = repository; }
    protected override async Task ValidateBusinessRules(Guid token) { _quote = await _repository.GetQuoteByTokenAsync(token); if (_quote == null) throw HttpError.NotFound("Orcamento nao encontrado."); }
    protected override Task<ResponseWorkshopQuote> ExecuteCore(Guid token) => Task.FromResult(WorkshopMapper.Map(_quote!));
}
