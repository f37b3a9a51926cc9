/*
 * Builds the recruitment board for the logged user's current company. ValidateBusinessRules
 * resolves the company id into _companyId. ExecuteCore then reads six recruitment lists from the
 * repository one after another and maps each element through RecruitmentMapper. The static helpers
 * are reused by the other recruitment and time-attendance use cases.
 */
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class ListRecruitmentBoardUseCase(ILoggedUser loggedUser, IRecruitmentRepository repository)
    : UseCaseBaseWithoutRequest<ResponseRecruitmentBoard>, IListRecruitmentBoardUseCase
{
    /// <summary>
    /// ValidateBusinessRules sets this and ExecuteCore reads it, so validation has to run first;
    /// otherwise every list query is made with the default value 0.
    /// </summary>
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    /// <summary>
    /// The six queries are awaited in sequence, not in parallel, each one finishing before the next
    /// starts.
    /// </summary>
    protected override async Task<ResponseRecruitmentBoard> ExecuteCore() => new()
    {
        JobOpenings = (await repository.ListJobOpeningsAsync(_companyId)).Select(RecruitmentMapper.Map).ToList(),
        PipelineStages = (await repository.ListPipelineStagesAsync(_companyId)).Select(RecruitmentMapper.Map).ToList(),
        Candidates = (await repository.ListCandidatesAsync(_companyId)).Select(RecruitmentMapper.Map).ToList(),
        Interviews = (await repository.ListInterviewsAsync(_companyId)).Select(RecruitmentMapper.Map).ToList(),
        Evaluations = (await repository.ListEvaluationsAsync(_companyId)).Select(RecruitmentMapper.Map).ToList(),
        Offers = (await repository.ListOffersAsync(_companyId)).Select(RecruitmentMapper.Map).ToList()
    };

    /// <summary>
    /// Each of these helpers forwards to the workshop board use case, so recruitment and time
    /// attendance resolve the company and normalize text the same way as the workshop code.
    /// </summary>
    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => Workshop.ListWorkshopBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => Workshop.ListWorkshopBoardUseCase.Normalize(value);

    /// <summary>
    /// An Unspecified value keeps its clock time and is only labelled UTC, so 10:00 stays 10:00. A
    /// Local value is converted with the machine's time zone, so 10:00 at UTC-3 becomes 13:00 UTC.
    /// </summary>
    internal static DateTime EnsureUtc(DateTime value) => value.Kind switch
    {
        DateTimeKind.Utc => value,
        DateTimeKind.Local => value.ToUniversalTime(),
        _ => DateTime.SpecifyKind(value, DateTimeKind.Utc)
    };

    /// <summary>
    /// A null value passes through as null instead of being converted.
    /// </summary>
    internal static DateTime? EnsureUtc(DateTime? value) => value is null ? null : EnsureUtc(value.Value);
}
