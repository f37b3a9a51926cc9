/*
 * Creates or updates an evaluation of a recruitment candidate for the current company.
 * ValidateBusinessRules resolves the company and the evaluator from the logged-in user, checks the
 * candidate and the scores, and loads any existing evaluation into _existing. ExecuteCore uses
 * that state: it either fills a new entity or overwrites the loaded one, commits, and then reads
 * the saved evaluation back by id for the response.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class SaveRecruitmentEvaluationUseCase : UseCaseBase<RequestRecruitmentEvaluation, ResponseRecruitmentEvaluation>,
    ISaveRecruitmentEvaluationUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IRecruitmentRepository _repository;
    private readonly IUnityOfWork _unityOfWork;
    private long _companyId;
    private long _evaluatorId;
    private RecruitmentEvaluation? _existing;

    public SaveRecruitmentEvaluationUseCase(
        ILoggedUser loggedUser,
        IRecruitmentRepository repository,
        IUnityOfWork unityOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestRecruitmentEvaluation request)
    {
        var user = await _loggedUser.User();
        _companyId = user.CurrentCompanyId ??
                     throw HttpError.UnprocessableEntity(
                         [(nameof(user.CurrentCompanyId), "Usuario sem empresa atual.")],
                         "Falha na validacao");
        _evaluatorId = user.Id;
        var errors = new List<(string Propriedade, string Erro)>();
        if (await _repository.GetCandidateAsync(request.CandidateId, _companyId) is null)
            errors.Add((nameof(request.CandidateId), "Candidato nao encontrado."));
        // Each score must be in 1..5, and one failing score adds a single "Score" error. For
        // example, scores 5, 0, 3 fail because CultureScore is 0. Unlike the conversion use case,
        // these checks are independent, so several errors can be reported together.
        if (request.TechnicalScore is < 1 or > 5 || request.CultureScore is < 1 or > 5 || request.CommunicationScore is < 1 or > 5)
            errors.Add(("Score", "Notas devem ficar entre 1 e 5."));
        // The existing evaluation is only loaded when request.Id is above 0, and the assignment
        // inside the condition is what fills _existing. An Id of 0 or below skips the lookup and
        // leaves _existing null, which means create.
        if (request.Id > 0 && (_existing = await _repository.GetEvaluationAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Parecer nao encontrado."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentEvaluation> ExecuteCore(RequestRecruitmentEvaluation request)
    {
        // CompanyId and EvaluatorUserId are set only for a new evaluation. An update keeps the
        // original evaluator, even when another user edits it.
        var item = _existing ?? new RecruitmentEvaluation { CompanyId = _companyId, EvaluatorUserId = _evaluatorId };
        item.CandidateId = request.CandidateId;
        item.TechnicalScore = request.TechnicalScore;
        item.CultureScore = request.CultureScore;
        item.CommunicationScore = request.CommunicationScore;
        item.Recommendation = request.Recommendation;
        item.Strengths = ListRecruitmentBoardUseCase.Normalize(request.Strengths);
        item.Risks = ListRecruitmentBoardUseCase.Normalize(request.Risks);
        item.Comments = ListRecruitmentBoardUseCase.Normalize(request.Comments);
        if (_existing is null) await _repository.AddEvaluationAsync(item);
        else _repository.UpdateEvaluation(item);
        await _unityOfWork.CommitAsync();
        // Reads the evaluation back by item.Id, scoped to the company, so the response comes from
        // the stored row rather than the in-memory entity.
        return RecruitmentMapper.Map((await _repository.GetEvaluationAsync(item.Id, _companyId))!);
    }
}
