/*
 * Creates or updates a vehicle for a customer of the logged-in user's company. Validation checks
 * that the customer exists and, for a positive Id, loads the existing vehicle, reporting both
 * problems together in one unprocessable-entity error. ExecuteCore applies the request, normalises
 * plate, text and VIN, and commits.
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

public sealed class SaveWorkshopVehicleUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork) : UseCaseBase<RequestWorkshopVehicle, ResponseWorkshopVehicle>, ISaveWorkshopVehicleUseCase
{
    private long _companyId;
    private WorkshopVehicle? _existing;

    protected override async Task ValidateBusinessRules(RequestWorkshopVehicle request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string Field, string Message)>();
        if (await repository.GetCustomerAsync(request.CustomerId, _companyId) is null) errors.Add((nameof(request.CustomerId), "Cliente nao encontrado."));
        // The vehicle is found by its own Id only; the customer check above is separate.
        if (request.Id > 0 && (_existing = await repository.GetVehicleAsync(request.Id, _companyId)) is null) errors.Add((nameof(request.Id), "Veiculo nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors);
    }

    protected override async Task<ResponseWorkshopVehicle> ExecuteCore(RequestWorkshopVehicle request)
    {
        var item = _existing ?? new WorkshopVehicle { CompanyId = _companyId };
        item.ApplyFromRequestWorkshopVehicle(request);
        // Dashes are removed, then the plate is trimmed and uppercased, so " abc-1d23 " becomes
        // "ABC1D23".
        item.Plate = item.Plate.Replace("-", string.Empty, StringComparison.Ordinal).Trim().ToUpperInvariant();
        item.Brand = item.Brand.Trim();
        item.Model = item.Model.Trim();
        item.Segment = item.Segment.Trim();
        // The null-conditional keeps a null result from the Normalize helper null instead of
        // uppercasing it.
        item.Vin = ListWorkshopBoardUseCase.Normalize(item.Vin)?.ToUpperInvariant();
        item.Notes = ListWorkshopBoardUseCase.Normalize(item.Notes);
        if (_existing is null) await repository.AddAsync(item);
        await unitOfWork.CommitAsync();
        return WorkshopMapper.Map(item);
    }
}
