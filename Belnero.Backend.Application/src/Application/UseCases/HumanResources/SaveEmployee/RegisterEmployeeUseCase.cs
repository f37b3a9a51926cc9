/*
 * Runs validation, builds the user, applies the request and saves the new employee, committing
 * before the response is mapped.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;

/// <summary>
/// Creates the employee's user (without a password) linked to the current company, and commits
/// before returning, so callers can use the new Id.
/// </summary>
public sealed class RegisterEmployeeUseCase(
    ILoggedUser loggedUser,
    IUserReadOnlyRepository userReadOnlyRepository,
    IUserWriteOnlyRepository userWriteOnlyRepository,
    IJobReadOnlyRepository jobRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployee, ResponseEmployee>, IRegisterEmployeeUseCase
{
    /// <summary>
    /// IdStatus is set from this value for every registered employee.
    /// </summary>
    private const long ActiveStatusId = 1;
    /// <summary>
    /// This job is used for the company link when the request has no JobId.
    /// </summary>
    private const long DefaultJobId = 1;
    private long _companyId;

    protected override async Task ValidateBusinessRules(RequestEmployee request)
    {
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        // Any existing user with this trimmed e-mail counts as taken, regardless of company.
        var emailTaken = await userReadOnlyRepository.ExistUserByEmailAsync(request.Email.Trim());
        await EmployeeRequestApplier.Validate(request, _companyId, emailTaken, jobRepository);
    }

    protected override async Task<ResponseEmployee> ExecuteCore(RequestEmployee request)
    {
        // The company link always carries a job id, falling back to DefaultJobId when the request
        // has none.
        var user = new Domain.Entities.User
        {
            UserIdentifier = Guid.NewGuid(),
            CurrentCompanyId = _companyId,
            IdStatus = ActiveStatusId,
            UserCompanies = [new UserCompanyJob { CompanyId = _companyId, JobId = request.JobId ?? DefaultJobId }]
        };
        // Apply runs after the user is built, so the profile and job assignment are added to the
        // new user before AddAsync.
        EmployeeRequestApplier.Apply(user, request, _companyId);
        await userWriteOnlyRepository.AddAsync(user);
        await unityOfWork.CommitAsync();
        return user.MapToResponseEmployee();
    }
}
