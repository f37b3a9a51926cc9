/*
 * Creates or updates a service order and, when asked, the financial receivable that bills it.
 * Validation resolves the company, requires a valid customer, and checks the optional contact,
 * opportunity and existing order. It also rejects negative amounts, and a billing request with no
 * positive amount. ExecuteCore saves the order first so its Id is available. It then builds a
 * receivable request from the order and hands it to
 * SaveFinancialReceivableUseCase.ApplyReceivable. The receivable's id is linked back onto the
 * order, and a final commit stores that link.
 */
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Commercial;
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public sealed class SaveCommercialServiceOrderUseCase(
    ILoggedUser loggedUser,
    ICommercialRepository repository,
    IFinanceRepository financeRepository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestCommercialServiceOrder, ResponseCommercialServiceOrder>, ISaveCommercialServiceOrderUseCase
{
    private long _companyId;
    /// <summary>
    /// _existing decides between add and update in ExecuteCore. _customer is captured during
    /// validation so the receivable can carry the customer's name and document without another
    /// lookup.
    /// </summary>
    private CommercialServiceOrder? _existing;
    private CommercialCustomer? _customer;

    protected override async Task ValidateBusinessRules(RequestCommercialServiceOrder request)
    {
        _companyId = await ListCommercialBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.Title)) errors.Add(("Title", "Titulo da ordem de servico e obrigatorio."));
        // Unlike the other use cases, the customer is mandatory here. A CustomerId of 0 or less
        // short-circuits the check, so no lookup happens and _customer is not assigned.
        if (request.CustomerId <= 0 || (_customer = await repository.GetCustomerAsync(request.CustomerId, _companyId, CancellationToken.None)) is null)
            errors.Add(("CustomerId", "Cliente comercial invalido."));
        if (request.ContactId.HasValue && await repository.GetContactAsync(request.ContactId.Value, _companyId, CancellationToken.None) is null)
            errors.Add(("ContactId", "Contato comercial invalido."));
        if (request.OpportunityId.HasValue && await repository.GetOpportunityAsync(request.OpportunityId.Value, _companyId, CancellationToken.None) is null)
            errors.Add(("OpportunityId", "Oportunidade invalida."));
        if (request.EstimatedAmount < 0 || request.ActualAmount < 0) errors.Add(("Amount", "Valores nao podem ser negativos."));
        // Billing needs at least one positive amount. With actual 0 and estimated 150 the maximum
        // is 150 and the request passes. With both at 0 it fails.
        if (request.GenerateReceivable && Math.Max(request.ActualAmount, request.EstimatedAmount) <= 0)
            errors.Add(("GenerateReceivable", "Informe valor estimado ou realizado para faturar a OS."));
        if (request.Id > 0)
        {
            _existing = await repository.GetServiceOrderAsync(request.Id, _companyId, CancellationToken.None);
            if (_existing is null) errors.Add(("Id", "Ordem de servico nao encontrada."));
        }

        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseCommercialServiceOrder> ExecuteCore(RequestCommercialServiceOrder request)
    {
        var item = _existing ?? new CommercialServiceOrder { CompanyId = _companyId };
        item.CustomerId = request.CustomerId;
        item.ContactId = request.ContactId;
        item.OpportunityId = request.OpportunityId;
        item.OrderNumber = string.IsNullOrWhiteSpace(request.OrderNumber) ? $"OS-{DateTime.UtcNow:yyyyMMddHHmmss}" : request.OrderNumber.Trim();
        item.Title = request.Title.Trim();
        item.Description = ListCommercialBoardUseCase.Normalize(request.Description);
        item.ServiceType = ListCommercialBoardUseCase.NormalizeOrDefault(request.ServiceType, "General");
        item.Priority = ListCommercialBoardUseCase.NormalizeOrDefault(request.Priority, "Normal");
        item.Status = ListCommercialBoardUseCase.NormalizeOrDefault(request.Status, "Open");
        // A RequestedAt left at default(DateTime) is treated as not provided and replaced by the
        // current UTC time.
        item.RequestedAt = ListCommercialBoardUseCase.EnsureUtc(request.RequestedAt == default ? DateTime.UtcNow : request.RequestedAt);
        item.ScheduledAt = ListCommercialBoardUseCase.EnsureUtc(request.ScheduledAt);
        item.DueAt = ListCommercialBoardUseCase.EnsureUtc(request.DueAt);
        item.StartedAt = ListCommercialBoardUseCase.EnsureUtc(request.StartedAt);
        item.CompletedAt = ListCommercialBoardUseCase.EnsureUtc(request.CompletedAt);
        item.AssignedToUserId = request.AssignedToUserId;
        item.Location = ListCommercialBoardUseCase.Normalize(request.Location);
        item.EstimatedAmount = request.EstimatedAmount;
        item.ActualAmount = request.ActualAmount;
        item.Currency = ListCommercialBoardUseCase.NormalizeOrDefault(request.Currency, "BRL").ToUpperInvariant();
        item.GenerateReceivable = request.GenerateReceivable;
        item.ReceivableDueDate = ListCommercialBoardUseCase.EnsureUtc(request.ReceivableDueDate);
        item.Resolution = ListCommercialBoardUseCase.Normalize(request.Resolution);
        item.Notes = ListCommercialBoardUseCase.Normalize(request.Notes);
        // Completed stamps CompletedAt only when the request left it empty. That date later feeds
        // the receivable's due-date fallback.
        if (item.Status == "Completed") item.CompletedAt ??= DateTime.UtcNow;
        if (_existing is null) await repository.AddServiceOrderAsync(item, CancellationToken.None);
        else repository.UpdateServiceOrder(item);
        // The order is committed before the receivable is built, because the receivable number,
        // SourceId and line SourceId are all derived from order.Id. The second commit stores the
        // FinancialReceivableId that UpsertServiceOrderReceivable sets on the order after its own
        // commit.
        await unityOfWork.CommitAsync();
        if (item.GenerateReceivable)
        {
            await UpsertServiceOrderReceivable(item);
            await unityOfWork.CommitAsync();
        }

        return CommercialMapper.Map(await repository.GetServiceOrderAsync(item.Id, _companyId, CancellationToken.None) ?? item);
    }

    private async Task UpsertServiceOrderReceivable(CommercialServiceOrder order)
    {
        // The actual amount wins when it is positive, otherwise the estimate is used. With actual
        // 0 and estimated 200, the receivable line is for 200.
        var amount = order.ActualAmount > 0 ? order.ActualAmount : order.EstimatedAmount;
        if (amount <= 0) return;
        // The receivable is found by source type and order id. Saving the same order again updates
        // its receivable instead of creating a second one.
        var existingReceivable = await financeRepository.GetReceivableBySourceAsync(_companyId, "CommercialServiceOrder", order.Id, CancellationToken.None);
        var receivable = existingReceivable ?? new FinancialReceivable
        {
            CompanyId = _companyId,
            ReceivableNumber = $"OS-{order.Id:D6}",
            SourceType = "CommercialServiceOrder",
            SourceId = order.Id
        };
        var request = new RequestFinancialReceivable
        {
            SourceType = "CommercialServiceOrder",
            SourceId = order.Id,
            CustomerType = "CommercialCustomer",
            CustomerId = order.CustomerId,
            CustomerName = _customer?.Name ?? $"Cliente #{order.CustomerId}",
            CustomerDocument = _customer?.Document,
            IssueDate = DateTime.UtcNow,
            DueDate = order.ReceivableDueDate ?? order.CompletedAt ?? order.DueAt ?? DateTime.UtcNow.AddDays(7),
            Description = "Ordem de servico - " + order.Title,
            Currency = order.Currency,
            PaymentTerms = "A receber",
            Notes = order.Notes,
            Lines =
            [
                new RequestFinancialReceivableLine
                {
                    Description = order.Title,
                    Quantity = 1m,
                    UnitAmount = amount,
                    SourceType = "CommercialServiceOrder",
                    SourceId = order.Id
                }
            ]
        };

        // New and existing receivables both receive the same request through ApplyReceivable. Only
        // a new one is added to the repository before the commit.
        SaveFinancialReceivableUseCase.ApplyReceivable(receivable, request, _companyId);
        if (existingReceivable is null) await financeRepository.AddReceivableAsync(receivable, CancellationToken.None);
        await unityOfWork.CommitAsync();
        // After the commit, the order is linked to the receivable only when the id is positive and
        // differs from the current link. A repeat save with an unchanged link therefore skips the
        // update.
        if (receivable.Id > 0 && order.FinancialReceivableId != receivable.Id)
        {
            order.FinancialReceivableId = receivable.Id;
            repository.UpdateServiceOrder(order);
        }
    }
}
