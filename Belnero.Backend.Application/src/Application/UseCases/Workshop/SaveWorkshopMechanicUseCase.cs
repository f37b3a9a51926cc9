/*
 * Creates or updates a workshop mechanic for the logged-in user's company. ValidateBusinessRules
 * resolves the company and, for a positive Id, loads the stored mechanic into _existing, throwing
 * an unprocessable-entity error if none matches in that company. ExecuteCore reads those fields,
 * so it must run after validation on the same instance.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class SaveWorkshopMechanicUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork) : UseCaseBase<RequestWorkshopMechanic, ResponseWorkshopMechanic>, ISaveWorkshopMechanicUseCase
{
    private long _companyId;
    private WorkshopMechanic? _existing;

    protected override async Task ValidateBusinessRules(RequestWorkshopMechanic request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(loggedUser);
        // An Id of zero or less means create, so no lookup happens and _existing stays null.
        if (request.Id > 0 && (_existing = await repository.GetMechanicAsync(request.Id, _companyId)) is null) throw HttpError.UnprocessableEntity([(nameof(request.Id), "Mecanico nao encontrado.")]);
    }

    protected override async Task<ResponseWorkshopMechanic> ExecuteCore(RequestWorkshopMechanic request)
    {
        var item = _existing ?? new WorkshopMechanic { CompanyId = _companyId };
        item.ApplyFromRequestWorkshopMechanic(request);
        item.Name = item.Name.Trim();
        item.Specialty = ListWorkshopBoardUseCase.Normalize(item.Specialty);
        // Only a new mechanic is added to the repository; an edited one is saved by the commit
        // alone.
        if (_existing is null) await repository.AddAsync(item);
        await unitOfWork.CommitAsync();
        return WorkshopMapper.Map(item);
    }
}
