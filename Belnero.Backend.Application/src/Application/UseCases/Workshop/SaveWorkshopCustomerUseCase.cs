/*
 * Creates or updates a workshop customer of the current company. Validation resolves the company
 * and, for a positive request Id, loads that customer within the company. ExecuteCore copies the
 * request onto that customer or onto a new one, tidies the text fields, adds it when it is new and
 * commits.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Workshop;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public sealed class SaveWorkshopCustomerUseCase : UseCaseBase<RequestWorkshopCustomer, ResponseWorkshopCustomer>, ISaveWorkshopCustomerUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IWorkshopRepository _repository;
    private readonly IUnityOfWork _unitOfWork;
    private long _companyId;
    /// <summary>
    /// Stays null when the request Id is 0 or below, which is what marks the save as a creation.
    /// </summary>
    private WorkshopCustomer? _existing;

    public SaveWorkshopCustomerUseCase(ILoggedUser loggedUser, IWorkshopRepository repository, IUnityOfWork unitOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestWorkshopCustomer request)
    {
        _companyId = await ListWorkshopBoardUseCase.CurrentCompany(_loggedUser);
        // The lookup is scoped by company, so an Id that belongs to another company is reported as
        // not found with a 422 error.
        if (request.Id > 0 && (_existing = await _repository.GetCustomerAsync(request.Id, _companyId)) == null)
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("Id", "Cliente nao encontrado.") }, "Falha na validacao");
    }

    protected override async Task<ResponseWorkshopCustomer> ExecuteCore(RequestWorkshopCustomer request)
    {
        // A new customer starts with the current company's id, and the request is then applied on
        // top.
        var item = _existing ?? new WorkshopCustomer { CompanyId = _companyId };
        item.ApplyFromRequestWorkshopCustomer(request);
        item.Name = item.Name.Trim();
        item.Document = ListWorkshopBoardUseCase.Normalize(item.Document);
        item.Email = ListWorkshopBoardUseCase.Normalize(item.Email)?.ToLowerInvariant();
        item.Phone = ListWorkshopBoardUseCase.Normalize(item.Phone);
        item.Notes = ListWorkshopBoardUseCase.Normalize(item.Notes);

        // Only a new customer is added; an existing one is changed in place and saved by the same
        // commit.
        if (_existing is null) await _repository.AddAsync(item);
        await _unitOfWork.CommitAsync();

        return WorkshopMapper.Map(item);
    }
}
