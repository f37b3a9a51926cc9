/*
 * Creates or updates the single cost settings record of the current company. Validation resolves
 * the company, loads any stored settings and rejects impossible figures. ExecuteCore copies the
 * request onto the stored record or onto fresh defaults, adds it only when it is new and commits.
 * It returns the result with WorkshopMapper's derived hourly figures.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class SaveWorkshopCostSettingsUseCase : UseCaseBase<RequestWorkshopCostSettings, ResponseWorkshopCostSettings>, ISaveWorkshopCostSettingsUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IWorkshopRepository _repository;
    private readonly IUnityOfWork _unitOfWork;
    private long _companyId;
    /// <summary>
    /// Null when the company has no settings yet; ExecuteCore uses it both to pick the target
    /// record and to decide whether to add it.
    /// </summary>
    private WorkshopCostSettings? _settings;

    public SaveWorkshopCostSettingsUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestWorkshopCostSettings request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(_loggedUser);
        _settings = await _repository.GetSettingsAsync(_companyId);
        // Counts, days and hours must be positive, and productivity must be above 0 and at most
        // 100. Tax plus margin must stay below 100, so tax 15 with margin 85 is rejected, while 15
        // with 84 passes.
        if (request.TechnicianCount <= 0 ||
            request.WorkingDaysPerMonth <= 0 ||
            request.HoursPerDay <= 0 ||
            request.ProductivityPercent <= 0 ||
            request.ProductivityPercent > 100 ||
            request.TaxPercent + request.DesiredMarginPercent >= 100)
        {
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("CostSettings", "Parametros de custo e produtividade invalidos.") }, "Falha na validacao");
        }
    }

    protected override async Task<ResponseWorkshopCostSettings> ExecuteCore(RequestWorkshopCostSettings request)
    {
        var settings = _settings ?? ListWorkshopBoardUseCase.NewDefaultSettings(_companyId);
        // The Id is captured before the request is applied and restored afterwards, so anything
        // the request mapping writes to Id is discarded. CompanyId is likewise forced back to the
        // user's company.
        var id = settings.Id;
        settings.ApplyFromRequestWorkshopCostSettings(request);
        settings.CompanyId = _companyId;
        settings.Id = id;

        // An existing record is only changed in place before the commit.
        if (_settings is null)
            await _repository.AddAsync(settings);

        await _unitOfWork.CommitAsync();
        return WorkshopMapper.Map(settings);
    }
}
