/*
 * Creates or updates a payable of the user's current company. Validation resolves the company,
 * checks the vendor and lines and, for a positive Id, loads the existing payable. Execution reuses
 * that entity or builds a new one, copies the request onto it through ApplyPayable, adds it to the
 * repository only when it is new, commits, and returns the reloaded payable. Recalculate is also
 * called by RegisterFinancialPayablePaymentUseCase after that class adds a payment.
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

public sealed class SaveFinancialPayableUseCase(
    ILoggedUser loggedUser,
    IFinanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFinancialPayable, ResponseFinancialPayable>, ISaveFinancialPayableUseCase
{
    private readonly ILoggedUser _loggedUser = loggedUser;
    private readonly IFinanceRepository _repository = repository;
    private readonly IUnityOfWork _unityOfWork = unityOfWork;
    private long _companyId;
    private FinancialPayable? _existing;

    protected override async Task ValidateBusinessRules(RequestFinancialPayable request)
    {
        _companyId = await ListFinanceBoardUseCase.CurrentCompany(_loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (string.IsNullOrWhiteSpace(request.VendorName)) errors.Add((nameof(request.VendorName), "Fornecedor e obrigatorio."));
        // An empty line list fails. A unit amount of zero is allowed, but the quantity must be
        // positive.
        if (request.Lines.Count == 0) errors.Add((nameof(request.Lines), "Informe ao menos um item."));
        if (request.Lines.Any(x =>
                x.Quantity <= 0 || x.UnitAmount < 0 || string.IsNullOrWhiteSpace(x.Description)))
            errors.Add((nameof(request.Lines), "Itens precisam de descricao, quantidade positiva e valor valido."));
        // Only a positive Id triggers the company-scoped lookup. Zero or a negative Id leaves
        // _existing null and creates a new payable.
        if (request.Id > 0 && (_existing = await _repository.GetPayableAsync(request.Id, _companyId)) == null)
            errors.Add((nameof(request.Id), "Conta a pagar nao encontrada."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseFinancialPayable> ExecuteCore(RequestFinancialPayable request)
    {
        // A new payable gets a number built from the current UTC time down to the second. An
        // existing payable keeps its number.
        var item = _existing ?? new() { CompanyId = _companyId, PayableNumber = $"AP-{DateTime.UtcNow:yyyyMMddHHmmss}" };
        ApplyPayable(item, request, _companyId);
        if (_existing == null) await _repository.AddPayableAsync(item);
        await _unityOfWork.CommitAsync();
        // Reloads after the commit and falls back to the in-memory entity if the lookup returns
        // null.
        return FinanceMapper.Map(await _repository.GetPayableAsync(item.Id, _companyId) ?? item);
    }

    /// <summary>
    /// Overwrites the header from the request and replaces the lines. Blank source and vendor types
    /// default to Manual and Supplier. A blank currency defaults to BRL, and any other currency is
    /// trimmed and upper-cased, so " usd " becomes USD.
    /// </summary>
    internal static void ApplyPayable(FinancialPayable item, RequestFinancialPayable request, long companyId)
    {
        item.SourceType = string.IsNullOrWhiteSpace(request.SourceType) ? "Manual" : request.SourceType.Trim();
        item.SourceId = request.SourceId;
        item.VendorType = string.IsNullOrWhiteSpace(request.VendorType) ? "Supplier" : request.VendorType.Trim();
        item.VendorId = request.VendorId;
        item.VendorName = request.VendorName.Trim();
        item.VendorDocument = ListFinanceBoardUseCase.Normalize(request.VendorDocument);
        item.FiscalDocumentNumber = ListFinanceBoardUseCase.Normalize(request.FiscalDocumentNumber);
        // A default issue or due date means none was sent and becomes the current UTC time. A null
        // competence date stays null.
        item.IssueDate = ListFinanceBoardUseCase.EnsureUtc(request.IssueDate == default ? DateTime.UtcNow : request.IssueDate);
        item.DueDate = ListFinanceBoardUseCase.EnsureUtc(request.DueDate == default ? DateTime.UtcNow : request.DueDate);
        item.CompetenceDate = request.CompetenceDate is null
            ? null
            : ListFinanceBoardUseCase.EnsureUtc(request.CompetenceDate.Value);
        item.Description = request.Description.Trim();
        item.Currency = string.IsNullOrWhiteSpace(request.Currency) ? "BRL" : request.Currency.Trim().ToUpperInvariant();
        item.PaymentTerms = ListFinanceBoardUseCase.Normalize(request.PaymentTerms);
        item.CostCenter = ListFinanceBoardUseCase.Normalize(request.CostCenter);
        item.Category = ListFinanceBoardUseCase.Normalize(request.Category);
        item.Notes = ListFinanceBoardUseCase.Normalize(request.Notes);
        // Existing lines are deactivated instead of removed, and the request lines are appended as
        // new ones. The active set then matches the request, while the old rows remain.
        foreach (var det in item.Lines) det.Active = false;
        foreach (var line in request.Lines)
            item.Lines.Add(new()
            {
                CompanyId = companyId,
                Description = line.Description.Trim(),
                Quantity = line.Quantity,
                UnitAmount = line.UnitAmount,
                TotalAmount = Math.Round(line.Quantity * line.UnitAmount, 2),
                CostCenter = ListFinanceBoardUseCase.Normalize(line.CostCenter),
                Category = ListFinanceBoardUseCase.Normalize(line.Category),
                SourceType = ListFinanceBoardUseCase.Normalize(line.SourceType),
                SourceId = line.SourceId
            });
        Recalculate(item);
    }

    /// <summary>
    /// Sums only active lines and active payments, so lines deactivated by earlier saves are
    /// ignored. The balance is clamped at zero, so a total of 100 and 120 paid give balance 0.
    /// Status is computed last, from these values.
    /// </summary>
    internal static void Recalculate(FinancialPayable item)
    {
        item.TotalAmount = item.Lines.Where(x => x.Active).Sum(x => x.TotalAmount);
        item.PaidAmount = item.Payments.Where(x => x.Active).Sum(x => x.Amount);
        item.BalanceAmount = Math.Max(0, item.TotalAmount - item.PaidAmount);
        item.Status = FinanceMapper.CalculateStatus(item);
    }
}
