/*
 * Registers a new company for the signed-in user. Validation rejects missing names and a document
 * number already in use. ExecuteCore then creates the company and links the user to it. It grants
 * the Administrator role every active menu and the company the default commercial modules, then
 * bumps a context version for the company's users. Every write runs inside one ambient
 * TransactionScope that is completed only after the final reread.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Backend.Domain.Repositories.Role;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories;
using Belnero.Shared.Request.Address;
using Belnero.Shared.Request.Company;
using Belnero.Shared.Request.Document;
using Belnero.Shared.Response.Company;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.User;
using System.Transactions;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Register;

public sealed class RegisterCompanyUseCase : UseCaseBase<RequestCompany, ResponseCompany>, IRegisterCompanyUseCase
{
    /// <summary>
    /// Job used for the creator's link to the company when the request has no Owner or Owner.JobId
    /// is null.
    /// </summary>
    private const long DefaultJobId = 1;

    private readonly ICompanyReadOnlyRepository _companyReadOnlyRepository;
    private readonly ICompanyWriteOnlyRepository _companyWriteOnlyRepository;
    private readonly ICompanyUpdateOnlyRepository _companyUpdateOnlyRepository;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IRoleReadOnlyRepository _roleReadOnlyRepository;
    private readonly ILoggedUser _loggedUser;
    private readonly IUnityOfWork _unityOfWork;

    public RegisterCompanyUseCase(
        ICompanyReadOnlyRepository companyReadOnlyRepository,
        ICompanyWriteOnlyRepository companyWriteOnlyRepository,
        ICompanyUpdateOnlyRepository companyUpdateOnlyRepository,
        IUserUpdateOnlyRepository userUpdateOnlyRepository,
        IRoleReadOnlyRepository roleReadOnlyRepository,
        ILoggedUser loggedUser,
        IUnityOfWork unityOfWork)
    {
        _companyReadOnlyRepository = companyReadOnlyRepository;
        _companyWriteOnlyRepository = companyWriteOnlyRepository;
        _companyUpdateOnlyRepository = companyUpdateOnlyRepository;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _roleReadOnlyRepository = roleReadOnlyRepository;
        _loggedUser = loggedUser;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestCompany request)
    {
        var errors = new List<(string name, string error)>();

        if (string.IsNullOrWhiteSpace(request.CorporateName)) errors.Add(("CorporateName", "Informe a razao social."));
        if (string.IsNullOrWhiteSpace(request.TradeName)) errors.Add(("TradeName", "Informe o nome fantasia."));
        // The duplicate check runs only when a number is given. Null is passed where the update
        // passes the company's own id, so here any existing company with that number counts.
        if (!string.IsNullOrWhiteSpace(request.Document?.Number) && await _companyReadOnlyRepository.ExistsByDocumentAsync(request.Document.Number, null))
            errors.Add(("Document.Number", "Ja existe uma empresa com esse documento."));

        if (errors.Any())
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao da empresa");
    }

    protected override async Task<ResponseCompany> ExecuteCore(RequestCompany request)
    {
        var loggedUser = await _loggedUser.User();
        // The role is looked up before anything is written, so a missing Administrator role aborts
        // with a validation error and no company is created.
        var adminRole = await _roleReadOnlyRepository.GetByNameAsync("Administrator")
            ?? throw HttpError.UnprocessableEntity(new List<(string, string)>
            {
                ("Role", "Role Administrator nao encontrada.")
            }, "Falha na validacao da empresa");

        var company = CompanyEntityFactory.Create(request);
        company.IdUserOwner ??= loggedUser.Id;
        // Async flow is enabled so the ambient transaction follows the awaits below; without it
        // the later repository calls would run outside the scope.
        using var scope = new TransactionScope(TransactionScopeAsyncFlowOption.Enabled);
        await _companyWriteOnlyRepository.AddAsync(company);
        // This first commit gives company.Id its stored value, which the link, grant and version
        // calls below depend on.
        await _unityOfWork.CommitAsync();

        await _companyUpdateOnlyRepository.LinkUserAsync(
            loggedUser.Id,
            company.Id,
            request.Owner?.JobId ?? DefaultJobId);

        await _companyUpdateOnlyRepository.GrantAllActiveMenusToRoleAsync(company.Id, adminRole.Id);
        await _companyUpdateOnlyRepository.GrantDefaultCommercialModulesAsync(company.Id);

        await _unityOfWork.CommitAsync();

        // Unix seconds are cast to int under checked, so once the clock passes int.MaxValue
        // (2,147,483,647 seconds) this throws OverflowException instead of wrapping to a negative
        // version.
        var contextVersionUnix = checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        await _userUpdateOnlyRepository.BumpContextVersionForCompanyAsync(company.Id, contextVersionUnix);
        await _unityOfWork.CommitAsync();

        // Read back before Complete so the response reflects stored data; a null read falls back
        // to mapping the in-memory entity.
        var freshCompany = await _companyReadOnlyRepository.GetByIdAsync(company.Id);
        scope.Complete();
        return CompanyResponseMapper.Map(freshCompany ?? company);
    }
}
