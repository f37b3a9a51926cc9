/*
 * Records a payment received against an existing receivable of the user's current company.
 * Validation resolves the company and stores the receivable in a field. Execution appends a
 * payment, recomputes the receivable's totals and status, commits, and returns the reloaded
 * receivable. ExecuteCore depends on that field, so validation must run first.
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

public sealed class RegisterFinancialPaymentUseCase(
    ILoggedUser loggedUser,
    IFinanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFinancialPayment, ResponseFinancialReceivable>, IRegisterFinancialPaymentUseCase
{
    private readonly ILoggedUser _loggedUser = loggedUser;
    private readonly IFinanceRepository _repository = repository;
    private readonly IUnityOfWork _unityOfWork = unityOfWork;
    private long _companyId;
    private FinancialReceivable? _receivable;

    protected override async Task ValidateBusinessRules(RequestFinancialPayment request)
    {
        _companyId = await ListFinanceBoardUseCase.CurrentCompany(_loggedUser);
        // Errors are collected instead of thrown one by one, so a non-positive amount and an
        // unknown receivable are reported together.
        var errors = new List<(string Field, string Message)>();
        if (request.Amount <= 0) errors.Add((nameof(request.Amount), "Valor recebido deve ser maior que zero."));
        // The lookup is scoped by company id, so a receivable that belongs to another company
        // counts as not found.
        if ((_receivable = await _repository.GetReceivableAsync(request.ReceivableId, _companyId)) == null)
            errors.Add((nameof(request.ReceivableId), "Conta a receber nao encontrada."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseFinancialReceivable> ExecuteCore(RequestFinancialPayment request)
    {
        var payment = new FinancialPayment
        {
            CompanyId = _companyId,
            ReceivableId = request.ReceivableId,
            PaidAt = ListFinanceBoardUseCase.EnsureUtc(request.PaidAt == default ? DateTime.UtcNow : request.PaidAt),
            Amount = request.Amount,
            Method = string.IsNullOrWhiteSpace(request.Method) ? "Cash" : request.Method.Trim(),
            Reference = ListFinanceBoardUseCase.Normalize(request.Reference),
            Notes = ListFinanceBoardUseCase.Normalize(request.Notes)
        };
        _receivable!.Payments.Add(payment);
        // Recomputes the receivable's figures from its active payments. For example, a total of 50
        // with 20 paid before and 40 now gives paid 60 and balance 0.
        SaveFinancialReceivableUseCase.Recalculate(_receivable);
        await _unityOfWork.CommitAsync();
        // Reloads the receivable after the commit and falls back to the in-memory entity if the
        // lookup returns null.
        return FinanceMapper.Map(await _repository.GetReceivableAsync(_receivable.Id, _companyId) ?? _receivable);
    }
}
