/*
 * Updates a job visible to the logged user's current company. Validation throws at once for a
 * missing company or a job that is not found, then adds the code-uniqueness check to the request's
 * field errors. ExecuteCore applies the request to the loaded job, updates it and commits.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Commands.Update;

public sealed class UpdateJobUseCase(
    ILoggedUser loggedUser,
    IJobReadOnlyRepository jobReadOnlyRepository,
    IJobUpdateOnlyRepository jobUpdateOnlyRepository,
    IUnityOfWork unityOfWork) : UseCaseBase<RequestJob, ResponseJob>, IUpdateJobUseCase
{
    private long _companyId;
    private Domain.Entities.Job? _job;

    protected override async Task ValidateBusinessRules(RequestJob request)
    {
        var errors = JobRequestApplier.Validate(request);
        var user = await loggedUser.User();
        // Unlike registration, a missing current company ends validation immediately.
        if (user.CurrentCompanyId is null)
            throw HttpError.UnprocessableEntity("CurrentCompanyId", "Usuario sem empresa atual.", "Falha na validacao do cargo");
        _companyId = user.CurrentCompanyId.Value;

        _job = await jobUpdateOnlyRepository.GetById(request.Id);
        // A job with no CompanyId counts as shared and can be updated from any company. A job
        // owned by another company is reported as not found.
        if (_job is null || (_job.CompanyId is not null && _job.CompanyId != _companyId))
            throw HttpError.NotFound("Cargo nao encontrado.");

        // The job being updated is excluded from the code check, so keeping its own code passes.
        if (errors.Count == 0 && await jobReadOnlyRepository.ExistsAnotherByCode(request.Code.Trim(), request.Id))
            errors.Add((nameof(request.Code), "Ja existe um cargo com esse codigo."));

        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao do cargo");
    }

    protected override async Task<ResponseJob> ExecuteCore(RequestJob request)
    {
        // _job is set in validation, which is why this non-null assertion needs
        // ValidateBusinessRules to run first.
        var job = _job!;
        JobRequestApplier.Apply(job, request, _companyId);
        jobUpdateOnlyRepository.Update(job);
        await unityOfWork.CommitAsync();
        return JobResponseMapper.Map(job);
    }
}
