/*
 * Lists the jobs that the repository reports as available to the logged-in user's current company.
 * ValidateBusinessRules resolves the company and stores it in _companyId. ExecuteCore passes that
 * id to the repository and maps each job through JobResponseMapper.
 */
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Job;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Queries.List;

public class ListJobsUseCase : UseCaseBase<RequestJob, IList<ResponseJob>>, IListJobsUseCase
{
    private readonly IJobReadOnlyRepository _jobRepository;
    private readonly ILoggedUser _loggedUser;
    private long _companyId;

    public ListJobsUseCase(IJobReadOnlyRepository jobRepository, ILoggedUser loggedUser)
    {
        _jobRepository = jobRepository;
        _loggedUser = loggedUser;
    }

    protected override async Task ValidateBusinessRules(RequestJob request)
    {
        // A user without a current company stops the call here, before any repository query.
        var user = await _loggedUser.User();
        if (user.CurrentCompanyId is null)
        {
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("CurrentCompanyId", "Usuario sem empresa atual.") }, "Falha na validacao");
        }

        _companyId = user.CurrentCompanyId.Value;
    }

    protected override async Task<IList<ResponseJob>> ExecuteCore(RequestJob request)
    {
        var jobs = await _jobRepository.GetAvailableForCompany(_companyId);
        // Results keep the order in which the repository returns them.
        return jobs.Select(JobResponseMapper.Map).ToList();
    }
}
