/*
 * Creates or updates a catalogue service for the logged-in user's company. Validation resolves the
 * company and, for a positive Id, loads the existing service or throws an unprocessable-entity
 * error. ExecuteCore applies the request, normalises the text fields and commits, adding the
 * entity only when it is new.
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

public sealed class SaveWorkshopServiceUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork) : UseCaseBase<RequestWorkshopService, ResponseWorkshopService>, ISaveWorkshopServiceUseCase
{
    private long _companyId;
    private WorkshopService? _existing;

    protected override async Task ValidateBusinessRules(RequestWorkshopService request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(loggedUser);
        // An Id of zero or less skips the lookup and leaves _existing null, which makes
        // ExecuteCore create.
        if (request.Id > 0 && (_existing = await repository.GetServiceAsync(request.Id, _companyId)) is null) throw HttpError.UnprocessableEntity([(nameof(request.Id), "Servico nao encontrado.")]);
    }

    protected override async Task<ResponseWorkshopService> ExecuteCore(RequestWorkshopService request)
    {
        var item = _existing ?? new WorkshopService { CompanyId = _companyId };
        item.ApplyFromRequestWorkshopService(request);
        Normalize(item);
        if (_existing is null) await repository.AddAsync(item);
        await unitOfWork.CommitAsync();
        return WorkshopMapper.Map(item);
    }

    /// <summary>
    /// Shared text clean-up for WorkshopService, internal so other code in this assembly can reuse
    /// it. Required fields are trimmed, and Brand, Model and Notes go through the board's Normalize
    /// helper.
    /// </summary>
    internal static void Normalize(WorkshopService item)
    {
        // The code is also uppercased, so " ab12 " becomes "AB12".
        item.Code = item.Code.Trim().ToUpperInvariant();
        item.Name = item.Name.Trim();
        item.Category = item.Category.Trim();
        item.Segment = item.Segment.Trim();
        item.Brand = ListWorkshopBoardUseCase.Normalize(item.Brand);
        item.Model = ListWorkshopBoardUseCase.Normalize(item.Model);
        item.Complexity = item.Complexity.Trim();
        item.Source = item.Source.Trim();
        item.Notes = ListWorkshopBoardUseCase.Normalize(item.Notes);
    }
}
