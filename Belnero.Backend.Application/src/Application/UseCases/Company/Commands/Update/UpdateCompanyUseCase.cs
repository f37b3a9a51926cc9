/*
 * Updates an existing company. Validation checks the id and the required names, loads the company
 * for update, and rejects a document number held by another company. ExecuteCore applies the
 * request to that loaded entity and saves it. It then bumps the context version of the company's
 * users and returns a fresh read.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Backend.Domain.Repositories;
using Belnero.Shared.Request.Address;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Request.Document;
using Belnero.Shared.Response.Company;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.User;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Update;

public sealed class UpdateCompanyUseCase : UseCaseBase<RequestCompany, ResponseCompany>, IUpdateCompanyUseCase
{
    private readonly ICompanyReadOnlyRepository _companyReadOnlyRepository;
    private readonly ICompanyUpdateOnlyRepository _companyUpdateOnlyRepository;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;
    /// <summary>
    /// Set by ValidateBusinessRules and read by ExecuteCore. Validation must run first on the same
    /// instance, and one instance serving two requests at once would mix their companies.
    /// </summary>
    private Domain.Entities.Company? _company;

    public UpdateCompanyUseCase(
        ICompanyReadOnlyRepository companyReadOnlyRepository,
        ICompanyUpdateOnlyRepository companyUpdateOnlyRepository,
        IUserUpdateOnlyRepository userUpdateOnlyRepository,
        IUnityOfWork unityOfWork)
    {
        _companyReadOnlyRepository = companyReadOnlyRepository;
        _companyUpdateOnlyRepository = companyUpdateOnlyRepository;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestCompany request)
    {
        var errors = new List<(string name, string error)>();

        if (request.Id <= 0) errors.Add((nameof(request.Id), "Empresa invalida."));
        if (string.IsNullOrWhiteSpace(request.CorporateName)) errors.Add(("CorporateName", "Informe a razao social."));
        if (string.IsNullOrWhiteSpace(request.TradeName)) errors.Add(("TradeName", "Informe o nome fantasia."));

        // The database is touched only when the basic checks pass, so a request with Id 0 and no
        // names gets three errors and no lookup.
        if (errors.Count == 0)
        {
            _company = await _companyUpdateOnlyRepository.GetByIdForUpdateAsync(request.Id);
            if (_company is null)
            {
                errors.Add((nameof(request.Id), "Empresa nao encontrada."));
            }
            else if (!string.IsNullOrWhiteSpace(request.Document?.Number) && await _companyReadOnlyRepository.ExistsByDocumentAsync(request.Document.Number, request.Id))
            {
                // Passing request.Id to the check keeps the company's own current number from
                // being reported as a duplicate.
                errors.Add(("Document.Number", "Ja existe uma empresa com esse documento."));
            }
        }

        if (errors.Any())
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao da empresa");
    }

    protected override async Task<ResponseCompany> ExecuteCore(RequestCompany request)
    {
        // The null-forgiving operator relies on validation having thrown whenever no company was
        // found.
        var company = _company!;
        CompanyEntityFactory.Apply(company, request);

        _companyUpdateOnlyRepository.Update(company);
        await _unityOfWork.CommitAsync();
        // Same checked Unix-seconds stamp as registration, so it throws once seconds exceed
        // int.MaxValue.
        var contextVersionUnix = checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        await _userUpdateOnlyRepository.BumpContextVersionForCompanyAsync(company.Id, contextVersionUnix);
        await _unityOfWork.CommitAsync();

        var freshCompany = await _companyReadOnlyRepository.GetByIdAsync(company.Id);
        return CompanyResponseMapper.Map(freshCompany ?? company);
    }
}
