/*
 * Records a payment against an existing payable of the user's current company. Validation resolves
 * the company and stores the payable in a field. Execution appends a payment, recomputes the
 * payable's totals and status, commits, and returns the reloaded payable. ExecuteCore depends on
 * that field, so validation must run first.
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

public sealed class RegisterFinancialPayablePaymentUseCase(
    ILoggedUser loggedUser,
    IFinanceRepository repository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestFinancialPayablePayment, ResponseFinancialPayable>, IRegisterFinancialPayablePaymentUseCase
{
    private readonly ILoggedUser _loggedUser = loggedUser;
    private readonly IFinanceRepository _repository = repository;
    private readonly IUnityOfWork _unityOfWork = unityOfWork;
    private long _companyId;
    private FinancialPayable? _payable;

    protected override async Task ValidateBusinessRules(RequestFinancialPayablePayment request)
    {
        _companyId = await ListFinanceBoardUseCase.CurrentCompany(_loggedUser);
        // Errors are collected instead of thrown one by one, so a zero amount and an unknown
        // payable are reported together.
        var errors = new List<(string Field, string Message)>();
        if (request.Amount <= 0) errors.Add((nameof(request.Amount), "Valor pago deve ser maior que zero."));
        // The lookup is scoped by company id, so a payable that belongs to another company counts
        // as not found.
        if ((_payable = await _repository.GetPayableAsync(request.PayableId, _companyId)) == null)
            errors.Add((nameof(request.PayableId), "Conta a pagar nao encontrada."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseFinancialPayable> ExecuteCore(RequestFinancialPayablePayment request)
    {
        var payment = new FinancialPayablePayment
        {
            CompanyId = _companyId,
            PayableId = request.PayableId,
            PaidAt = ListFinanceBoardUseCase.EnsureUtc(request.PaidAt == default ? DateTime.UtcNow : request.PaidAt),
            Amount = request.Amount,
            Method = string.IsNullOrWhiteSpace(request.Method) ? "Pix" : request.Method.Trim(),
            Reference = ListFinanceBoardUseCase.Normalize(request.Reference),
            Notes = ListFinanceBoardUseCase.Normalize(request.Notes)
        };
        _payable!.Payments.Add(payment);
        // Recomputes the payable's figures from its active payments, so the new payment counts.
        // For example, a total of 100 with 40 already paid and 70 now gives paid 110 and balance
        // 0.
        SaveFinancialPayableUseCase.Recalculate(_payable);
        await _unityOfWork.CommitAsync();
        // Reloads the payable after the commit and falls back to the in-memory entity if the
        // lookup returns null.
        return FinanceMapper.Map(await _repository.GetPayableAsync(_payable.Id, _companyId) ?? _payable);
    }
}
