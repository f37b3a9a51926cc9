/*
 * Creates or updates a commercial contact that belongs to the logged-in user's company.
 * ValidateBusinessRules runs first: it resolves the company id, checks the name and any customer
 * reference, and loads the existing contact when an Id is given. ExecuteCore depends on that
 * state. It copies the request onto the loaded or new entity, saves it with one commit and returns
 * the contact as it reads back after the save.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Commercial;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public sealed class SaveCommercialContactUseCase(ILoggedUser loggedUser, ICommercialRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestCommercialContact, ResponseCommercialContact>, ISaveCommercialContactUseCase
{
    /// <summary>
    /// Both fields are set in ValidateBusinessRules and read in ExecuteCore, so ExecuteCore needs
    /// validation to have run first on the same instance.
    /// </summary>
    private long _companyId;
    private CommercialContact? _existing;

    protected override async Task ValidateBusinessRules(RequestCommercialContact request)
    {
        // Every lookup below is scoped to this company id, so a customer or contact id from
        // another company is reported as invalid or not found.
        _companyId = await ListCommercialBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add(("Name", "Nome do contato e obrigatorio."));
        if (request.CustomerId.HasValue && await repository.GetCustomerAsync(request.CustomerId.Value, _companyId, CancellationToken.None) is null)
            errors.Add(("CustomerId", "Cliente comercial invalido."));
        if (request.Id > 0)
        {
            _existing = await repository.GetContactAsync(request.Id, _companyId, CancellationToken.None);
            if (_existing is null) errors.Add(("Id", "Contato comercial nao encontrado."));
        }

        // All errors are collected and thrown together before anything is written, so a request
        // that fails validation changes nothing.
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseCommercialContact> ExecuteCore(RequestCommercialContact request)
    {
        // The contact loaded during validation is reused when the Id is positive. Otherwise a new
        // contact is created under the current company, and the request's Id is never copied onto
        // the entity.
        var item = _existing ?? new CommercialContact { CompanyId = _companyId };
        item.CustomerId = request.CustomerId;
        item.Name = request.Name.Trim();
        item.RoleTitle = ListCommercialBoardUseCase.Normalize(request.RoleTitle);
        item.Department = ListCommercialBoardUseCase.Normalize(request.Department);
        item.Email = ListCommercialBoardUseCase.Normalize(request.Email);
        item.Phone = ListCommercialBoardUseCase.Normalize(request.Phone);
        item.MobilePhone = ListCommercialBoardUseCase.Normalize(request.MobilePhone);
        item.PreferredChannel = ListCommercialBoardUseCase.NormalizeOrDefault(request.PreferredChannel, "Email");
        item.DecisionRole = ListCommercialBoardUseCase.NormalizeOrDefault(request.DecisionRole, "Influencer");
        item.Status = ListCommercialBoardUseCase.NormalizeOrDefault(request.Status, "Active");
        item.IsPrimary = request.IsPrimary;
        item.Notes = ListCommercialBoardUseCase.Normalize(request.Notes);
        if (_existing is null) await repository.AddContactAsync(item, CancellationToken.None);
        else repository.UpdateContact(item);
        await unityOfWork.CommitAsync();
        // The contact is read back after the commit. If that lookup returns null, the in-memory
        // entity is mapped instead.
        return CommercialMapper.Map(await repository.GetContactAsync(item.Id, _companyId, CancellationToken.None) ?? item);
    }
}
