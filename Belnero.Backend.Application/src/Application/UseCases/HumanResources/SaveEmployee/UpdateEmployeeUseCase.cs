/*
 * Updates an employee of the logged user's current company. Validation loads the user by
 * identifier within the company, throwing not found when absent, then checks e-mail uniqueness
 * against other users and validates the request. ExecuteCore applies the request, replaces the
 * company job link, commits and maps.
 */
using Belnero.Backend.Application.UseCases.HumanResources.ListEmployees;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;

public sealed class UpdateEmployeeUseCase(
    ILoggedUser loggedUser,
    IUserReadOnlyRepository userReadOnlyRepository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IJobReadOnlyRepository jobRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestEmployee, ResponseEmployee>, IUpdateEmployeeUseCase
{
    private const long DefaultJobId = 1;
    private long _companyId;
    /// <summary>
    /// This is set in validation; ExecuteCore relies on it being loaded, so validation must run
    /// first.
    /// </summary>
    private Domain.Entities.User _user = null!;

    protected override async Task ValidateBusinessRules(RequestEmployee request)
    {
        _companyId = await ListEmployeesUseCase.CurrentCompany(loggedUser);
        // An unknown employee ends validation at once with not found, before any field errors are
        // collected.
        _user = await userReadOnlyRepository.GetEmployeeForUpdateByIdentifierAsync(request.UserIdentifier ?? Guid.Empty, _companyId)
                ?? throw HttpError.NotFound("Colaborador nao encontrado.");
        // The user's own record is excluded, so keeping the same e-mail is not reported as taken.
        var emailTaken = await userReadOnlyRepository.ExistAnotherUserByEmailAsync(request.Email.Trim(), _user.UserIdentifier);
        await EmployeeRequestApplier.Validate(request, _companyId, emailTaken, jobRepository);
    }

    protected override async Task<ResponseEmployee> ExecuteCore(RequestEmployee request)
    {
        EmployeeRequestApplier.Apply(_user, request, _companyId);
        // The company job link is replaced separately from Apply, falling back to DefaultJobId
        // when the request has no JobId, and both changes are saved by the same commit.
        await userUpdateOnlyRepository.ReplaceCompanyJobAsync(_user.Id, _companyId, request.JobId ?? DefaultJobId);
        await unityOfWork.CommitAsync();
        return _user.MapToResponseEmployee();
    }
}
