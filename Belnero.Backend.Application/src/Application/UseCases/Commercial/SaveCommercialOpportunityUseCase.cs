/*
 * Creates or updates a sales opportunity for the logged-in user's company. ValidateBusinessRules
 * checks the title, probability, amount and any linked customer, contact or existing record, all
 * scoped to the company id. It leaves that id and the loaded opportunity in fields for
 * ExecuteCore. ExecuteCore fills the entity, applying defaults for stage, source and currency, and
 * generating a number when none is given. It then adds or updates the entity, commits once and
 * maps the reloaded record.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Commercial;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public sealed class SaveCommercialOpportunityUseCase(ILoggedUser loggedUser, ICommercialRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestCommercialOpportunity, ResponseCommercialOpportunity>, ISaveCommercialOpportunityUseCase
{
    /// <summary>
    /// Filled by ValidateBusinessRules and consumed by ExecuteCore. _existing stays null for a new
    /// opportunity, which is what makes ExecuteCore add rather than update.
    /// </summary>
    private long _companyId;
    private CommercialOpportunity? _existing;

    protected override async Task ValidateBusinessRules(RequestCommercialOpportunity request)
    {
        _companyId = await ListCommercialBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.Title)) errors.Add(("Title", "Titulo da oportunidade e obrigatorio."));
        // The bounds are inclusive: 0 and 100 pass, while -1 and 101 are rejected.
        if (request.Probability is < 0 or > 100) errors.Add(("Probability", "Probabilidade deve ficar entre 0 e 100."));
        if (request.EstimatedAmount < 0) errors.Add(("EstimatedAmount", "Valor estimado nao pode ser negativo."));
        if (request.CustomerId.HasValue && await repository.GetCustomerAsync(request.CustomerId.Value, _companyId, CancellationToken.None) is null)
            errors.Add(("CustomerId", "Cliente comercial invalido."));
        // Customer and contact are optional and are checked independently. The code does not check
        // that the contact belongs to the given customer.
        if (request.ContactId.HasValue && await repository.GetContactAsync(request.ContactId.Value, _companyId, CancellationToken.None) is null)
            errors.Add(("ContactId", "Contato comercial invalido."));
        if (request.Id > 0)
        {
            _existing = await repository.GetOpportunityAsync(request.Id, _companyId, CancellationToken.None);
            if (_existing is null) errors.Add(("Id", "Oportunidade nao encontrada."));
        }

        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseCommercialOpportunity> ExecuteCore(RequestCommercialOpportunity request)
    {
        var item = _existing ?? new CommercialOpportunity { CompanyId = _companyId };
        item.CustomerId = request.CustomerId;
        item.ContactId = request.ContactId;
        // A blank number is replaced by "OPP-" followed by the current UTC time as 14 digits, from
        // the four-digit year down to the second. A supplied number is only trimmed.
        item.OpportunityNumber = string.IsNullOrWhiteSpace(request.OpportunityNumber) ? $"OPP-{DateTime.UtcNow:yyyyMMddHHmmss}" : request.OpportunityNumber.Trim();
        item.Title = request.Title.Trim();
        item.Stage = ListCommercialBoardUseCase.NormalizeOrDefault(request.Stage, "Qualification");
        item.Source = ListCommercialBoardUseCase.NormalizeOrDefault(request.Source, "Manual");
        item.Probability = request.Probability;
        item.EstimatedAmount = request.EstimatedAmount;
        // The currency is upper-cased after the default is applied, so "usd" becomes "USD" and a
        // blank value becomes "BRL".
        item.Currency = ListCommercialBoardUseCase.NormalizeOrDefault(request.Currency, "BRL").ToUpperInvariant();
        item.ExpectedCloseDate = ListCommercialBoardUseCase.EnsureUtc(request.ExpectedCloseDate);
        item.ClosedAt = ListCommercialBoardUseCase.EnsureUtc(request.ClosedAt);
        item.LostReason = ListCommercialBoardUseCase.Normalize(request.LostReason);
        item.Description = ListCommercialBoardUseCase.Normalize(request.Description);
        item.NextStep = ListCommercialBoardUseCase.Normalize(request.NextStep);
        item.Notes = ListCommercialBoardUseCase.Normalize(request.Notes);
        // Won and Lost stamp ClosedAt with the current time only when no close date was supplied.
        // Other stages leave ClosedAt as the request set it.
        if (item.Stage is "Won" or "Lost") item.ClosedAt ??= DateTime.UtcNow;
        if (_existing is null) await repository.AddOpportunityAsync(item, CancellationToken.None);
        else repository.UpdateOpportunity(item);
        await unityOfWork.CommitAsync();
        // The record is reloaded after the commit and mapped. The in-memory entity is the fallback
        // if the reload returns null.
        return CommercialMapper.Map(await repository.GetOpportunityAsync(item.Id, _companyId, CancellationToken.None) ?? item);
    }
}
