/*
 * Returns one job by id, limited to the current user's company. ValidateBusinessRules rejects a
 * non-positive id or a user without a current company, and stores that company in _companyId.
 * ExecuteCore reads _companyId, so it depends on validation having run first on the same instance.
 */
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.Job;

namespace Belnero.Backend.Application.UseCases.Job.Queries.GetById;

public sealed class GetJobByIdUseCase : UseCaseBase<long, ResponseJob>, IGetJobByIdUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IJobReadOnlyRepository _jobReadOnlyRepository;
    /// <summary>
    /// Set in ValidateBusinessRules. It stays 0 until then.
    /// </summary>
    private long _companyId;

    public GetJobByIdUseCase(ILoggedUser loggedUser, IJobReadOnlyRepository jobReadOnlyRepository)
    {
        _loggedUser = loggedUser;
        _jobReadOnlyRepository = jobReadOnlyRepository;
    }

    protected override async Task ValidateBusinessRules(long request)
    {
        if (request <= 0)
        {
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("Id", "Cargo invalido.") }, "Falha na validacao");
        }

        var user = await _loggedUser.User();
        if (user.CurrentCompanyId is null)
        {
            throw HttpError.UnprocessableEntity(new List<(string PropertyName, string ErrorMessage)> { ("CurrentCompanyId", "Usuario sem empresa atual.") }, "Falha na validacao");
        }

        _companyId = user.CurrentCompanyId.Value;
    }

    protected override async Task<ResponseJob> ExecuteCore(long request)
    {
        var job = await _jobReadOnlyRepository.GetById(request);
        // A missing job and a job of another company both yield null. For example, a job with
        // company 7 asked for by a user in company 9 gives null. A job whose CompanyId is null is
        // returned to any company.
        return job is null || (job.CompanyId is not null && job.CompanyId != _companyId) ? null! : JobResponseMapper.Map(job);
    }
}
