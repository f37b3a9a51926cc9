/*
 * Builds the workshop dashboard for the logged user's current company. Validation resolves the
 * company id into a field. ExecuteCore then reads the settings, quotes and lookup lists through
 * the repository, maps them with WorkshopMapper and derives the quote totals. The static helpers
 * resolve the company, build default cost settings and tidy optional text, and the save use cases
 * reuse them.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class ListWorkshopBoardUseCase : UseCaseBaseWithoutRequest<ResponseWorkshopBoard>, IListWorkshopBoardUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IWorkshopRepository _repository;
    /// <summary>
    /// Set by ValidateBusinessRules and read by ExecuteCore, so it only holds the right company
    /// after validation has run.
    /// </summary>
    private long _companyId;

    public ListWorkshopBoardUseCase(ILoggedUser loggedUser, IWorkshopRepository repository)
    {
        _loggedUser = loggedUser;
        _repository = repository;
    }

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(_loggedUser);

    protected override async Task<ResponseWorkshopBoard> ExecuteCore()
    {
        // When the company has no saved settings, the board shows in-memory defaults and nothing
        // is written.
        var settings = await _repository.GetSettingsAsync(_companyId) ?? NewDefaultSettings(_companyId);
        var quotes = (await _repository.ListQuotesAsync(_companyId)).Select(WorkshopMapper.Map).ToList();

        // First instant of the current UTC month; only approved or completed quotes decided from
        // this point on count toward ApprovedThisMonthAmount.
        var monthStart = new DateTimeOffset(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, TimeSpan.Zero);
        // Decided quotes are the denominator of the approval rate. Rejected counts here but not
        // among approved, so 3 approved or completed out of 4 decided gives 75.00. Draft, Sent and
        // any other status fall outside this set.
        var decidedQuotes = quotes.Where(x => x.Status is "Approved" or "Rejected" or "Completed").ToList();
        var approvedQuotes = quotes.Where(x => x.Status is "Approved" or "Completed").ToList();

        return new ResponseWorkshopBoard
        {
            Settings = WorkshopMapper.Map(settings),
            PriceTables = (await _repository.ListPriceTablesAsync(_companyId)).Select(WorkshopMapper.Map).ToList(),
            Customers = (await _repository.ListCustomersAsync(_companyId)).Select(WorkshopMapper.Map).ToList(),
            Vehicles = (await _repository.ListVehiclesAsync(_companyId)).Select(WorkshopMapper.Map).ToList(),
            Mechanics = (await _repository.ListMechanicsAsync(_companyId)).Select(WorkshopMapper.Map).ToList(),
            Services = (await _repository.ListServicesAsync(_companyId)).Select(WorkshopMapper.Map).ToList(),
            Quotes = quotes,
            OpenQuoteCount = quotes.Count(x => x.Status is "Draft" or "Sent"),
            OpenQuoteAmount = quotes.Where(x => x.Status is "Draft" or "Sent").Sum(x => x.TotalAmount),
            ApprovedThisMonthAmount = approvedQuotes.Where(x => x.DecisionAt >= monthStart).Sum(x => x.TotalAmount),
            AverageTicket = approvedQuotes.Count == 0 ? 0 : decimal.Round(approvedQuotes.Average(x => x.TotalAmount), 2),
            ApprovalRatePercent = decidedQuotes.Count == 0 ? 0 : decimal.Round(approvedQuotes.Count * 100m / decidedQuotes.Count, 2)
        };
    }

    /// <summary>
    /// Throws a 422 validation error when the user has no current company, so each caller either
    /// gets a company id or stops.
    /// </summary>
    internal static async Task<long> CurrentCompany(ILoggedUser loggedUser)
    {
        var user = await loggedUser.User();
        return user.CurrentCompanyId ?? throw Shared.Exceptions.Helpers.HttpError.UnprocessableEntity(new List<(string, string)> { ("CurrentCompanyId", "Usuario sem empresa atual.") }, "Falha na validacao");
    }

    /// <summary>
    /// Starting values for a company without stored settings; the cost and tax fields keep their
    /// type defaults.
    /// </summary>
    internal static WorkshopCostSettings NewDefaultSettings(long companyId) => new()
    {
        CompanyId = companyId,
        TechnicianCount = 1,
        WorkingDaysPerMonth = 22,
        HoursPerDay = 8,
        ProductivityPercent = 75,
        DesiredMarginPercent = 20
    };

    /// <summary>
    /// Blank or whitespace-only text becomes null, and anything else is trimmed, so "  x " gives
    /// "x".
    /// </summary>
    internal static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
