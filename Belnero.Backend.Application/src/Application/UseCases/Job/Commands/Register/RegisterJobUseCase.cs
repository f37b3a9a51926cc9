/*
 * Registers a job for the logged user's current company. Validation collects the request's field
 * errors, a missing current company and a duplicate code into one list and throws them together.
 * ExecuteCore fills a new job through JobRequestApplier, adds it and commits.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Commands.Register;

public sealed class RegisterJobUseCase(
    ILoggedUser loggedUser,
    IJobReadOnlyRepository jobReadOnlyRepository,
    IJobWriteOnlyRepository jobWriteOnlyRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestJob, ResponseJob>, IRegisterJobUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules(RequestJob request)
    {
        // The list returned here is extended below, so every problem reaches the caller in one
        // response.
        var errors = JobRequestApplier.Validate(request);
        var user = await loggedUser.User();
        // A user without a current company is reported as an error alongside the others instead of
        // ending validation at once.
        if (user.CurrentCompanyId is null) errors.Add(("CurrentCompanyId", "Usuario sem empresa atual."));
        else _companyId = user.CurrentCompanyId.Value;

        // The code lookup runs only when no earlier error was found, so a request that is already
        // rejected skips the query.
        if (errors.Count == 0 && await jobReadOnlyRepository.ExistsByCode(request.Code.Trim()))
            errors.Add((nameof(request.Code), "Ja existe um cargo com esse codigo."));

        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao do cargo");
    }

    protected override async Task<ResponseJob> ExecuteCore(RequestJob request)
    {
        var job = new Domain.Entities.Job();
        JobRequestApplier.Apply(job, request, _companyId);
        await jobWriteOnlyRepository.Add(job);
        await unityOfWork.CommitAsync();
        return JobResponseMapper.Map(job);
    }
}
