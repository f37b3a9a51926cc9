/*
 * Creates or updates a job offer made to a recruitment candidate in the current company.
 * ValidateBusinessRules resolves the company, checks the candidate, the optional job and the
 * salary, and loads any existing offer into _existing. Every failing check is collected before a
 * single validation error is thrown. ExecuteCore then writes the request onto the new or existing
 * offer, converts its dates with EnsureUtc, commits, and reads the saved offer back for the
 * response.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.Job;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class SaveRecruitmentOfferUseCase : UseCaseBase<RequestRecruitmentOffer, ResponseRecruitmentOffer>, ISaveRecruitmentOfferUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IRecruitmentRepository _repository;
    private readonly IJobReadOnlyRepository _jobRepository;
    private readonly IUnityOfWork _unityOfWork;
    private long _companyId;
    private RecruitmentOffer? _existing;

    public SaveRecruitmentOfferUseCase(
        ILoggedUser loggedUser,
        IRecruitmentRepository repository,
        IJobReadOnlyRepository jobRepository,
        IUnityOfWork unityOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _jobRepository = jobRepository;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestRecruitmentOffer request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(_loggedUser);
        if (await _repository.GetCandidateAsync(request.CandidateId, _companyId) is null)
            errors.Add((nameof(request.CandidateId), "Candidato nao encontrado."));
        // JobId is optional. A null job skips the lookup, and only a supplied id that is not found
        // is an error.
        if (request.JobId.HasValue && await _jobRepository.GetById(request.JobId.Value) is null)
            errors.Add((nameof(request.JobId), "Cargo nao encontrado."));
        // A salary of 0 or a negative value is rejected. This check does not stop the others, so
        // it can be reported alongside a missing candidate.
        if (request.Salary <= 0) errors.Add((nameof(request.Salary), "Salario deve ser maior que zero."));
        // As in the evaluation use case, _existing is assigned inside the condition and only when
        // Id is above 0. Any other Id creates a new offer.
        if (request.Id > 0 && (_existing = await _repository.GetOfferAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Proposta nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentOffer> ExecuteCore(RequestRecruitmentOffer request)
    {
        // Only a new offer receives CompanyId. An existing offer keeps the company it was loaded
        // under, which validation already required to be the current one.
        var item = _existing ?? new RecruitmentOffer { CompanyId = _companyId };
        item.CandidateId = request.CandidateId;
        item.JobId = request.JobId;
        item.Salary = request.Salary;
        // Each date goes through EnsureUtc, so StartDate, SentAt, AcceptedAt and ExpiresAt are all
        // stored the same way.
        item.StartDate = ListRecruitmentBoardUseCase.EnsureUtc(request.StartDate);
        item.ContractType = request.ContractType;
        item.Status = request.Status;
        item.SentAt = ListRecruitmentBoardUseCase.EnsureUtc(request.SentAt);
        item.AcceptedAt = ListRecruitmentBoardUseCase.EnsureUtc(request.AcceptedAt);
        item.ExpiresAt = ListRecruitmentBoardUseCase.EnsureUtc(request.ExpiresAt);
        item.Notes = ListRecruitmentBoardUseCase.Normalize(request.Notes);
        if (_existing is null) await _repository.AddOfferAsync(item);
        else _repository.UpdateOffer(item);
        await _unityOfWork.CommitAsync();
        // Reads the offer back by its id within the company after the commit, so the response
        // reflects what was stored.
        return RecruitmentMapper.Map((await _repository.GetOfferAsync(item.Id, _companyId))!);
    }
}
