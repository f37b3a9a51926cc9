/*
 * Creates or updates a receivable of the user's current company. Validation resolves the company,
 * checks the customer and lines and, for a positive Id, loads the existing receivable. Execution
 * reuses that entity or builds a new one, copies the request onto it through ApplyReceivable, adds
 * it to the repository only when it is new, commits, and returns the reloaded receivable.
 * Recalculate is also called by RegisterFinancialPaymentUseCase after that class adds a payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.Application.UseCases.Finance;

public sealed class SaveFinancialReceivableUseCase(
    ILoggedUser loggedUser,
    IFinanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFinancialReceivable, ResponseFinancialReceivable>, ISaveFinancialReceivableUseCase
{
    private readonly ILoggedUser _loggedUser = loggedUser;
    private readonly IFinanceRepository _repository = repository;
    private readonly IUnityOfWork _unityOfWork = unityOfWork;
    private long _companyId;
    private FinancialReceivable? _existing;

    protected override async Task ValidateBusinessRules(RequestFinancialReceivable request)
    {
        _companyId = await ListFinanceBoardUseCase.CurrentCompany(_loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.CustomerName)) errors.Add((nameof(request.CustomerName), "Cliente e obrigatorio."));
        // An empty line list fails. A unit amount of zero is allowed, but the quantity must be
        // positive.
        if (request.Lines.Count == 0) errors.Add((nameof(request.Lines), "Informe ao menos um item."));
        if (request.Lines.Any(x =>
                x.Quantity <= 0 || x.UnitAmount < 0 || string.IsNullOrWhiteSpace(x.Description)))
            errors.Add((nameof(request.Lines), "Itens precisam de descricao, quantidade positiva e valor valido."));
        // Only a positive Id triggers the company-scoped lookup. Zero or a negative Id leaves
        // _existing null and creates a new receivable.
        if (request.Id > 0 && (_existing = await _repository.GetReceivableAsync(request.Id, _companyId)) == null)
            errors.Add((nameof(request.Id), "Conta a receber nao encontrada."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseFinancialReceivable> ExecuteCore(RequestFinancialReceivable request)
    {
        // A new receivable gets a number built from the current UTC time down to the second. An
        // existing receivable keeps its number.
        var item = _existing ?? new() { CompanyId = _companyId, ReceivableNumber = $"AR-{DateTime.UtcNow:yyyyMMddHHmmss}" };
        ApplyReceivable(item, request, _companyId);
        if (_existing == null) await _repository.AddReceivableAsync(item);
        await _unityOfWork.CommitAsync();
        // Reloads after the commit and falls back to the in-memory entity if the lookup returns
        // null.
        return FinanceMapper.Map(await _repository.GetReceivableAsync(item.Id, _companyId) ?? item);
    }

    /// <summary>
    /// Overwrites the header from the request and replaces the lines. Blank source and customer
    /// types default to Manual and Customer. A blank currency defaults to BRL, and any other
    /// currency is trimmed and upper-cased.
    /// </summary>
    internal static void ApplyReceivable(FinancialReceivable item, RequestFinancialReceivable request, long companyId)
    {
        item.SourceType = string.IsNullOrWhiteSpace(request.SourceType) ? "Manual" : request.SourceType.Trim();
        item.SourceId = request.SourceId;
        item.CustomerType = string.IsNullOrWhiteSpace(request.CustomerType) ? "Customer" : request.CustomerType.Trim();
        item.CustomerId = request.CustomerId;
        item.CustomerName = request.CustomerName.Trim();
        item.CustomerDocument = ListFinanceBoardUseCase.Normalize(request.CustomerDocument);
        // A default issue or due date means none was sent and becomes the current UTC time.
        item.IssueDate = ListFinanceBoardUseCase.EnsureUtc(request.IssueDate == default ? DateTime.UtcNow : request.IssueDate);
        item.DueDate = ListFinanceBoardUseCase.EnsureUtc(request.DueDate == default ? DateTime.UtcNow : request.DueDate);
        item.Description = request.Description.Trim();
        item.Currency = string.IsNullOrWhiteSpace(request.Currency) ? "BRL" : request.Currency.Trim().ToUpperInvariant();
        item.PaymentTerms = ListFinanceBoardUseCase.Normalize(request.PaymentTerms);
        item.Notes = ListFinanceBoardUseCase.Normalize(request.Notes);
        // Old lines are deactivated, not removed, and the request lines are appended, so only the
        // request's lines count toward the total.
        foreach (var det in item.Lines) det.Active = false;
        foreach (var line in request.Lines)
            item.Lines.Add(new()
            {
                CompanyId = companyId,
                ServiceItemId = line.ServiceItemId,
                Description = line.Description.Trim(),
                Quantity = line.Quantity,
                UnitAmount = line.UnitAmount,
                TotalAmount = Math.Round(line.Quantity * line.UnitAmount, 2),
                SourceType = ListFinanceBoardUseCase.Normalize(line.SourceType),
                SourceId = line.SourceId
            });
        Recalculate(item);
    }

    /// <summary>
    /// Sums only active lines and active payments and clamps the balance at zero, so a total of 80
    /// and 100 paid give balance 0. Status is computed last, from these values.
    /// </summary>
    internal static void Recalculate(FinancialReceivable item)
    {
        item.TotalAmount = item.Lines.Where(x => x.Active).Sum(x => x.TotalAmount);
        item.PaidAmount = item.Payments.Where(x => x.Active).Sum(x => x.Amount);
        item.BalanceAmount = Math.Max(0, item.TotalAmount - item.PaidAmount);
        item.Status = FinanceMapper.CalculateStatus(item);
    }
}
