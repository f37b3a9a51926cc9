/*
 * Creates or updates a commercial customer for the current company. Validation resolves the
 * company id, checks the name and, for a positive Id, loads the stored customer into a field.
 * ExecuteCore then uses that field to choose between insert and update, so both steps must run in
 * that order on the same instance.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Commercial;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Commercial;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public sealed class SaveCommercialCustomerUseCase(ILoggedUser loggedUser, ICommercialRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestCommercialCustomer, ResponseCommercialCustomer>, ISaveCommercialCustomerUseCase
{
    private long _companyId;
    private CommercialCustomer? _existing;

    protected override async Task ValidateBusinessRules(RequestCommercialCustomer request)
    {
        _companyId = await ListCommercialBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add(("Name", "Nome do cliente e obrigatorio."));
        // An Id of zero or less means a new customer. A positive Id that is not found for this
        // company is reported together with any name error in one 422 response.
        if (request.Id > 0 && (_existing = await repository.GetCustomerAsync(request.Id, _companyId, CancellationToken.None)) is null)
            errors.Add(("Id", "Cliente comercial nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseCommercialCustomer> ExecuteCore(RequestCommercialCustomer request)
    {
        var item = _existing ?? new CommercialCustomer { CompanyId = _companyId };
        // The number comes from the request, otherwise from the stored customer, otherwise from a
        // new CLI- value built from the UTC time down to milliseconds.
        item.CustomerNumber = ListCommercialBoardUseCase.Normalize(request.CustomerNumber) ?? _existing?.CustomerNumber ?? $"CLI-{DateTime.UtcNow:yyyyMMddHHmmssfff}";
        // Trim is safe because validation rejected a null or blank name. Every later field is
        // overwritten from the request, with no fallback to the stored value.
        item.Name = request.Name.Trim();
        item.LegalName = ListCommercialBoardUseCase.Normalize(request.LegalName);
        item.CustomerType = ListCommercialBoardUseCase.NormalizeOrDefault(request.CustomerType, "Company");
        item.Document = ListCommercialBoardUseCase.Normalize(request.Document);
        item.Email = ListCommercialBoardUseCase.Normalize(request.Email);
        item.Phone = ListCommercialBoardUseCase.Normalize(request.Phone);
        item.Website = ListCommercialBoardUseCase.Normalize(request.Website);
        item.Segment = ListCommercialBoardUseCase.NormalizeOrDefault(request.Segment, "General");
        item.Source = ListCommercialBoardUseCase.NormalizeOrDefault(request.Source, "Manual");
        item.Status = ListCommercialBoardUseCase.NormalizeOrDefault(request.Status, "Active");
        item.AddressLine = ListCommercialBoardUseCase.Normalize(request.AddressLine);
        item.City = ListCommercialBoardUseCase.Normalize(request.City);
        item.State = ListCommercialBoardUseCase.Normalize(request.State);
        item.ZipCode = ListCommercialBoardUseCase.Normalize(request.ZipCode);
        item.Country = ListCommercialBoardUseCase.Normalize(request.Country);
        item.Notes = ListCommercialBoardUseCase.Normalize(request.Notes);
        if (_existing is null) await repository.AddCustomerAsync(item, CancellationToken.None);
        else repository.UpdateCustomer(item);
        await unityOfWork.CommitAsync();
        // Reads the customer back after the commit, and maps the in-memory item if that read
        // returns null.
        return CommercialMapper.Map(await repository.GetCustomerAsync(item.Id, _companyId, CancellationToken.None) ?? item);
    }
}
