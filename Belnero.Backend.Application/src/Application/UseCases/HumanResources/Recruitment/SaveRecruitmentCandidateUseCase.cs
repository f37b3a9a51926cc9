/*
 * Creates or updates a recruitment candidate in the logged user's current company.
 * ValidateBusinessRules resolves the company and checks the required fields. It also checks that
 * any referenced opening, stage or candidate belongs to that company, and keeps a loaded candidate
 * in _existing. ExecuteCore copies the request onto that entity or a new one, adds or updates it,
 * commits, and maps the result.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class SaveRecruitmentCandidateUseCase(ILoggedUser loggedUser, IRecruitmentRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestRecruitmentCandidate, ResponseRecruitmentCandidate>, ISaveRecruitmentCandidateUseCase
{
    private long _companyId;
    /// <summary>
    /// This stays null for a new candidate (Id 0 or less). For an update it holds the entity loaded
    /// for the current company.
    /// </summary>
    private RecruitmentCandidate? _existing;

    protected override async Task ValidateBusinessRules(RequestRecruitmentCandidate request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add((nameof(request.Name), "Nome do candidato e obrigatorio."));
        if (string.IsNullOrWhiteSpace(request.Email)) errors.Add((nameof(request.Email), "E-mail do candidato e obrigatorio."));
        // Opening and stage are optional. When given, each must be found under the current
        // company, otherwise it is reported as not found.
        if (request.JobOpeningId.HasValue && await repository.GetJobOpeningAsync(request.JobOpeningId.Value, _companyId) is null)
            errors.Add((nameof(request.JobOpeningId), "Vaga nao encontrada."));
        if (request.CurrentStageId.HasValue && await repository.GetPipelineStageAsync(request.CurrentStageId.Value, _companyId) is null)
            errors.Add((nameof(request.CurrentStageId), "Etapa nao encontrada."));
        // The assignment inside the condition runs only when Id > 0. An Id of 0 skips the lookup,
        // leaves _existing null, and leads to an insert.
        if (request.Id > 0 && (_existing = await repository.GetCandidateAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Candidato nao encontrado."));
        // All problems are collected before throwing, so one response lists every failing field.
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentCandidate> ExecuteCore(RequestRecruitmentCandidate request)
    {
        // A new entity takes the company from validation. An existing one keeps its own, because
        // only the request fields below are overwritten.
        var item = _existing ?? new RecruitmentCandidate { CompanyId = _companyId };
        item.JobOpeningId = request.JobOpeningId;
        item.CurrentStageId = request.CurrentStageId;
        item.Name = request.Name.Trim();
        item.Email = request.Email.Trim();
        item.Phone = ListRecruitmentBoardUseCase.Normalize(request.Phone);
        item.Source = ListRecruitmentBoardUseCase.Normalize(request.Source);
        // When Normalize returns null, the status falls back to New.
        item.Status = ListRecruitmentBoardUseCase.Normalize(request.Status) ?? "New";
        item.ExpectedSalary = request.ExpectedSalary;
        item.AvailableFrom = ListRecruitmentBoardUseCase.EnsureUtc(request.AvailableFrom);
        item.ResumeUrl = ListRecruitmentBoardUseCase.Normalize(request.ResumeUrl);
        item.LinkedinUrl = ListRecruitmentBoardUseCase.Normalize(request.LinkedinUrl);
        item.PortfolioUrl = ListRecruitmentBoardUseCase.Normalize(request.PortfolioUrl);
        item.Notes = ListRecruitmentBoardUseCase.Normalize(request.Notes);
        // Whether to add or update is decided by the entity loaded in validation, not by
        // re-reading the request Id.
        if (_existing is null) await repository.AddCandidateAsync(item);
        else repository.UpdateCandidate(item);
        // Mapping happens after the commit and reads from the entity itself, not from the request.
        await unityOfWork.CommitAsync();
        return RecruitmentMapper.Map(item);
    }
}
