/*
 * Builds the finance board for the logged user's company: service items, receivables and payables
 * mapped through FinanceMapper, plus open and overdue totals. The company id is resolved in
 * ValidateBusinessRules and kept in a field for ExecuteCore, so validation must run first. The
 * static helpers only forward to the workshop and recruitment use cases.
 */
using Belnero.Backend.Application.UseCases.Workshop;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.Application.UseCases.Finance;

public sealed class ListFinanceBoardUseCase(ILoggedUser loggedUser, IFinanceRepository repository)
    : UseCaseBaseWithoutRequest<ResponseFinanceBoard>, IListFinanceBoardUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    protected override async Task<ResponseFinanceBoard> ExecuteCore()
    {
        // today is taken once, so both overdue sums compare against the same UTC date.
        var today = DateTime.UtcNow.Date;
        var receivables = (await repository.ListReceivablesAsync(_companyId)).Select(FinanceMapper.Map).ToList();
        var payables = (await repository.ListPayablesAsync(_companyId)).Select(FinanceMapper.Map).ToList();
        // Open amounts sum BalanceAmount over all items, overdue ones included, while overdue sums
        // cover only items due before today. For example, balances of 50 (overdue) and 30 (not yet
        // due) give an open amount of 80 and an overdue amount of 50.
        return new ResponseFinanceBoard
        {
            ServiceItems = (await repository.ListServiceItemsAsync(_companyId)).Select(FinanceMapper.Map).ToList(),
            Receivables = receivables,
            Payables = payables,
            ReceivableOpenAmount = receivables.Sum(x => x.BalanceAmount),
            ReceivableOverdueAmount = receivables.Where(x => x.DueDate.Date < today).Sum(x => x.BalanceAmount),
            PayableOpenAmount = payables.Sum(x => x.BalanceAmount),
            PayableOverdueAmount = payables.Where(x => x.DueDate.Date < today).Sum(x => x.BalanceAmount)
        };
    }

    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => ListWorkshopBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => ListWorkshopBoardUseCase.Normalize(value);

    internal static DateTime EnsureUtc(DateTime value) => HumanResources.Recruitment.ListRecruitmentBoardUseCase.EnsureUtc(value);
}
