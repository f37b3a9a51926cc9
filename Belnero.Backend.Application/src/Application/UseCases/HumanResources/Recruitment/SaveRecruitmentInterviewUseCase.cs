/*
 * Creates or updates a recruitment interview for a candidate of the logged user's current company.
 * Validation checks the candidate and the duration, and loads the existing interview when Id > 0.
 * ExecuteCore copies the request onto that interview or a new one, stores it and commits.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class SaveRecruitmentInterviewUseCase(ILoggedUser loggedUser, IRecruitmentRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestRecruitmentInterview, ResponseRecruitmentInterview>, ISaveRecruitmentInterviewUseCase
{
    private long _companyId;
    /// <summary>
    /// This is null for a new interview. For an update it holds the interview loaded for the
    /// current company.
    /// </summary>
    private RecruitmentInterview? _existing;

    protected override async Task ValidateBusinessRules(RequestRecruitmentInterview request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);
        // The candidate is always required, and it must belong to the current company.
        if (await repository.GetCandidateAsync(request.CandidateId, _companyId) is null)
            errors.Add((nameof(request.CandidateId), "Candidato nao encontrado."));
        // A duration of 0 or any negative number is rejected, so 30 passes and 0 fails.
        if (request.DurationMinutes <= 0) errors.Add((nameof(request.DurationMinutes), "Duracao deve ser maior que zero."));
        // The lookup only runs for Id > 0. Otherwise _existing stays null and ExecuteCore inserts.
        if (request.Id > 0 && (_existing = await repository.GetInterviewAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Entrevista nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentInterview> ExecuteCore(RequestRecruitmentInterview request)
    {
        var item = _existing ?? new RecruitmentInterview { CompanyId = _companyId };
        item.CandidateId = request.CandidateId;
        item.InterviewType = request.InterviewType;
        // ScheduledAt goes through EnsureUtc, so an unspecified time is stored as that same clock
        // time in UTC.
        item.ScheduledAt = ListRecruitmentBoardUseCase.EnsureUtc(request.ScheduledAt);
        item.DurationMinutes = request.DurationMinutes;
        item.Status = request.Status;
        item.LocationOrLink = ListRecruitmentBoardUseCase.Normalize(request.LocationOrLink)!;
        item.Notes = ListRecruitmentBoardUseCase.Normalize(request.Notes)!;
        // Add for a new interview, update for the loaded one, then a single commit.
        if (_existing is null) await repository.AddInterviewAsync(item);
        else repository.UpdateInterview(item);
        await unityOfWork.CommitAsync();
        return RecruitmentMapper.Map(item);
    }
}
