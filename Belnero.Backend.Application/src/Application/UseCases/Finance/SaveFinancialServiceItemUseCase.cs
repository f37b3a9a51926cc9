/*
 * Creates or updates a priced service item of the user's current company. Validation checks the
 * code, name and price and, for a positive Id, loads the existing item. Execution copies the
 * request onto that item or a new one, adds it to the repository only when it is new, commits, and
 * maps the in-memory entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.Application.UseCases.Finance;

public sealed class SaveFinancialServiceItemUseCase(
    ILoggedUser loggedUser,
    IFinanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFinancialServiceItem, ResponseFinancialServiceItem>, ISaveFinancialServiceItemUseCase
{
    private readonly ILoggedUser _loggedUser = loggedUser;
    private readonly IFinanceRepository _repository = repository;
    private readonly IUnityOfWork _unityOfWork = unityOfWork;
    private long _companyId;
    private Belnero.Backend.Domain.Entities.FinancialServiceItem? _existing;

    protected override async Task ValidateBusinessRules(RequestFinancialServiceItem request)
    {
        _companyId = await ListFinanceBoardUseCase.CurrentCompany(_loggedUser);
        // Errors are collected, so a missing code, a missing name and a negative price are
        // reported together.
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.Code)) errors.Add((nameof(request.Code), "Codigo do servico e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add((nameof(request.Name), "Nome do servico e obrigatorio."));
        // Zero is accepted as a unit price; only negative prices fail.
        if (request.UnitPrice < 0) errors.Add((nameof(request.UnitPrice), "Valor nao pode ser negativo."));
        // The lookup is scoped by company id and runs only for a positive Id. Otherwise _existing
        // stays null and a new item is created.
        if (request.Id > 0 && (_existing = await _repository.GetServiceItemAsync(request.Id, _companyId)) == null)
            errors.Add((nameof(request.Id), "Servico/preco nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseFinancialServiceItem> ExecuteCore(RequestFinancialServiceItem request)
    {
        var item = _existing ?? new() { CompanyId = _companyId };
        item.Code = request.Code.Trim();
        item.Name = request.Name.Trim();
        // A blank category and a blank item type both default to Service.
        item.Category = string.IsNullOrWhiteSpace(request.Category) ? "Service" : request.Category.Trim();
        item.ItemType = string.IsNullOrWhiteSpace(request.ItemType) ? "Service" : request.ItemType.Trim();
        item.Description = ListFinanceBoardUseCase.Normalize(request.Description);
        item.UnitPrice = request.UnitPrice;
        // A blank currency defaults to BRL. Any other value is trimmed and upper-cased, so " eur "
        // becomes EUR.
        item.Currency = string.IsNullOrWhiteSpace(request.Currency) ? "BRL" : request.Currency.Trim().ToUpperInvariant();
        // These values are copied as sent, with no defaulting.
        item.AutoGenerateReceivable = request.AutoGenerateReceivable;
        item.DisplayOrder = request.DisplayOrder;
        if (_existing == null) await _repository.AddServiceItemAsync(item);
        await _unityOfWork.CommitAsync();
        // Unlike the payable and receivable saves, the result is mapped from the entity held in
        // memory, without reloading it.
        return FinanceMapper.Map(item);
    }
}
