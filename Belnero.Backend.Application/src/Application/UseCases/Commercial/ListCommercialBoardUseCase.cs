/*
 * Builds the commercial board for the logged-in user's current company from four repository lists
 * mapped to responses, plus two totals derived from them. The company id is resolved in
 * ValidateBusinessRules into a field that ExecuteCore then reads, so validation must run first on
 * the same instance. The static helpers pass through to the finance board use case and are used by
 * other commercial use cases, such as the customer save.
 */
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public sealed class ListCommercialBoardUseCase(ILoggedUser loggedUser, ICommercialRepository repository)
    : UseCaseBaseWithoutRequest<ResponseCommercialBoard>, IListCommercialBoardUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    protected override async Task<ResponseCommercialBoard> ExecuteCore()
    {
        // Opportunities and service orders are built first because the totals reuse these lists.
        // For example, two open opportunities at 100 and 40 and one Won at 50 give an
        // OpenPipelineAmount of 140; the stage and status checks are exact string matches.
        var opportunities = (await repository.ListOpportunitiesAsync(_companyId)).Select(CommercialMapper.Map).ToList();
        var serviceOrders = (await repository.ListServiceOrdersAsync(_companyId)).Select(CommercialMapper.Map).ToList();
        return new ResponseCommercialBoard
        {
            Customers = (await repository.ListCustomersAsync(_companyId)).Select(CommercialMapper.Map).ToList(),
            Contacts = (await repository.ListContactsAsync(_companyId)).Select(CommercialMapper.Map).ToList(),
            Opportunities = opportunities,
            ServiceOrders = serviceOrders,
            OpenPipelineAmount = opportunities.Where(x => x.Stage is not ("Won" or "Lost")).Sum(x => x.EstimatedAmount),
            OpenServiceOrderCount = serviceOrders.Count(x => x.Status != "Completed")
        };
    }

    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => ListFinanceBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => ListFinanceBoardUseCase.Normalize(value);

    internal static string NormalizeOrDefault(string? value, string fallback) => Normalize(value) ?? fallback;

    internal static DateTime EnsureUtc(DateTime value) => ListFinanceBoardUseCase.EnsureUtc(value);

    internal static DateTime? EnsureUtc(DateTime? value) => value is null ? null : EnsureUtc(value.Value);
}
