/*
 * Builds the payroll settings view for the signed-in user's current company. It combines the
 * company's rubrics with the legal tables into one ResponsePayrollSettings. ValidateBusinessRules
 * resolves the company and stores it in _companyId, which ExecuteCore then needs, so the two calls
 * must run in that order. Both mappers copy entity fields one by one, so a new entity field only
 * appears in the response once it is added to the matching mapper.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.PayrollSettings;

public sealed class ListPayrollSettingsUseCase : UseCaseBaseWithoutRequest<ResponsePayrollSettings>, IListPayrollSettingsUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IPayrollSettingsRepository _settingsRepository;
    /// <summary>
    /// Set only by ValidateBusinessRules. It stays 0 until that runs, which would make the rubric
    /// query look up company 0.
    /// </summary>
    private long _companyId;

    public ListPayrollSettingsUseCase(ILoggedUser loggedUser, IPayrollSettingsRepository settingsRepository)
    {
        _loggedUser = loggedUser;
        _settingsRepository = settingsRepository;
    }

    protected override async Task ValidateBusinessRules()
    {
        var user = await _loggedUser.User();
        if (!user.CurrentCompanyId.HasValue) throw HttpError.UnprocessableEntity([(nameof(user.CurrentCompanyId), "Usuario sem empresa atual.")], "Falha na validacao");
        _companyId = user.CurrentCompanyId.Value;
    }

    protected override async Task<ResponsePayrollSettings> ExecuteCore()
    {
        // Rubrics are filtered by company, but ListLegalTablesAsync takes no company id. The same
        // legal tables are therefore returned to every company.
        var rubrics = await _settingsRepository.ListRubricsAsync(_companyId);
        var legalTables = await _settingsRepository.ListLegalTablesAsync();
        return new ResponsePayrollSettings
        {
            Rubrics = rubrics.Select(MapRubric).ToList(),
            LegalTables = legalTables.Select(MapLegalTable).ToList()
        };
    }

    /// <summary>
    /// Flat field-by-field copy with no defaults or conversion. Null Notes or ESocialNatureCode
    /// values pass through unchanged.
    /// </summary>
    private static ResponsePayrollRubric MapRubric(PayrollRubric rubric) => new()
    {
        Id = rubric.Id,
        Code = rubric.Code,
        Name = rubric.Name,
        RubricType = rubric.RubricType,
        CalculationType = rubric.CalculationType,
        IsSystem = rubric.IsSystem,
        IsMandatory = rubric.IsMandatory,
        IsTax = rubric.IsTax,
        AffectsNetPay = rubric.AffectsNetPay,
        IncidesInss = rubric.IncidesInss,
        IncidesIrrf = rubric.IncidesIrrf,
        IncidesFgts = rubric.IncidesFgts,
        IncidesThirteenthSalary = rubric.IncidesThirteenthSalary,
        IncidesVacation = rubric.IncidesVacation,
        ESocialNatureCode = rubric.ESocialNatureCode,
        Notes = rubric.Notes
    };

    /// <summary>
    /// Brackets are sorted by Order before mapping, so the response order does not depend on load
    /// order. For example, brackets stored with Order 3, 1, 2 come out as 1, 2, 3. Table.Brackets
    /// must be loaded, because it is enumerated directly.
    /// </summary>
    private static ResponsePayrollLegalTable MapLegalTable(PayrollLegalTable table) => new()
    {
        Id = table.Id,
        Code = table.Code,
        Name = table.Name,
        Country = table.Country,
        EffectiveFrom = table.EffectiveFrom,
        EffectiveTo = table.EffectiveTo,
        DependentDeduction = table.DependentDeduction,
        SimplifiedDiscountLimit = table.SimplifiedDiscountLimit,
        FixedRate = table.FixedRate,
        SourceName = table.SourceName,
        SourceUrl = table.SourceUrl,
        Notes = table.Notes,
        Brackets = table.Brackets.OrderBy(item => item.Order).Select(item => new ResponsePayrollLegalBracket
        {
            LowerLimit = item.LowerLimit,
            UpperLimit = item.UpperLimit,
            Rate = item.Rate,
            Deduction = item.Deduction,
            Order = item.Order
        }).ToList()
    };
}
