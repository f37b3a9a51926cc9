/*
 * Turns a recruitment candidate into an employee of the current company. Validation resolves the
 * company, loads the candidate into _candidate and rejects missing, already-converted or
 * e-mail-clashing candidates. ExecuteCore relies on both stored fields. Registration itself is
 * delegated to IRegisterEmployeeUseCase, with missing job and salary filled from the candidate's
 * accepted offer. The candidate is then marked as hired and linked to the new employee before the
 * unit of work commits.
 */
using Belnero.Backend.Application.UseCases.HumanResources.SaveEmployee;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class ConvertCandidateToEmployeeUseCase : UseCaseBase<RequestConvertCandidate, ResponseEmployee>,
    IConvertCandidateToEmployeeUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IRecruitmentRepository _repository;
    private readonly IUserReadOnlyRepository _userRepository;
    private readonly IRegisterEmployeeUseCase _registerEmployeeUseCase;
    private readonly IUnityOfWork _unityOfWork;
    private long _companyId;
    private RecruitmentCandidate? _candidate;

    public ConvertCandidateToEmployeeUseCase(
        ILoggedUser loggedUser,
        IRecruitmentRepository repository,
        IUserReadOnlyRepository userRepository,
        IRegisterEmployeeUseCase registerEmployeeUseCase,
        IUnityOfWork unityOfWork)
    {
        _loggedUser = loggedUser;
        _repository = repository;
        _userRepository = userRepository;
        _registerEmployeeUseCase = registerEmployeeUseCase;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestConvertCandidate request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(_loggedUser);
        _candidate = await _repository.GetCandidateAsync(request.CandidateId, _companyId);
        // The checks are chained with else-if, so at most one error is reported. The e-mail lookup
        // only runs for a candidate that exists and has no ConvertedUserId yet.
        if (_candidate is null)
            errors.Add((nameof(request.CandidateId), "Candidato nao encontrado."));
        else if (_candidate.ConvertedUserId.HasValue)
            errors.Add((nameof(request.CandidateId), "Candidato ja convertido."));
        else if (await _userRepository.ExistUserByEmailAsync(_candidate.Email))
            errors.Add((nameof(_candidate.Email), "Ja existe usuario com o e-mail do candidato."));

        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseEmployee> ExecuteCore(RequestConvertCandidate request)
    {
        // Request values take priority, and the accepted offer only fills gaps. For example, if
        // AgreedSalary is null and the accepted offer's salary is 5000, the employee gets 5000.
        // With no accepted offer, both JobId and AgreedSalary stay null unless the request
        // supplies them.
        var acceptedOffer = await _repository.GetAcceptedOfferByCandidateAsync(_candidate!.Id, _companyId);
        var employee = await _registerEmployeeUseCase.Execute(new RequestEmployee
        {
            Name = _candidate.Name,
            Email = _candidate.Email,
            JobId = request.JobId ?? acceptedOffer?.JobId,
            AgreedSalary = request.AgreedSalary ?? acceptedOffer?.Salary,
            StartDate = request.StartDate,
            EmployeeNumber = request.EmployeeNumber,
            EmploymentType = request.EmploymentType,
            WorkLocation = request.WorkLocation,
            OnboardingNotes = $"Convertido do processo seletivo em {DateTime.UtcNow:yyyy-MM-dd}. Candidato #{_candidate.Id}."
        });
        // Setting ConvertedUserId is what makes a second conversion of this candidate fail
        // validation with the "already converted" error. It must be set after registration,
        // because employee.Id comes from the registered employee.
        _candidate.ConvertedUserId = employee.Id;
        _candidate.ConvertedAt = DateTime.UtcNow;
        _candidate.Status = "Hired";
        _repository.UpdateCandidate(_candidate);
        // The candidate update is only persisted by this commit, which runs after the employee
        // registration has returned.
        await _unityOfWork.CommitAsync();
        return employee;
    }
}
