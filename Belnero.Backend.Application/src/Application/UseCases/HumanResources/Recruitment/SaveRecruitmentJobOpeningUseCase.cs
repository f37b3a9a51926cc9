/*
 * Creates or updates a job opening in the logged user's current company. ValidateBusinessRules
 * resolves the company and checks the title, the optional linked job, the salary range and the
 * headcount. It loads the existing opening when Id > 0. ExecuteCore overwrites every field from
 * the request on that opening or a new one, adds or updates it, and commits.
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

public sealed class SaveRecruitmentJobOpeningUseCase(
    ILoggedUser loggedUser,
    IRecruitmentRepository repository,
    IJobReadOnlyRepository jobRepository,
    IUnityOfWork unityOfWork)
    : UseCaseBase<RequestRecruitmentJobOpening, ResponseRecruitmentJobOpening>, ISaveRecruitmentJobOpeningUseCase
{
    private long _companyId;
    private RecruitmentJobOpening? _existing;

    protected override async Task ValidateBusinessRules(RequestRecruitmentJobOpening request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);
        if (string.IsNullOrWhiteSpace(request.Title)) errors.Add((nameof(request.Title), "Titulo da vaga e obrigatorio."));
        // The linked job is optional. When given, this only checks that the job exists through the
        // job repository.
        if (request.JobId.HasValue && await jobRepository.GetById(request.JobId.Value) is null)
            errors.Add((nameof(request.JobId), "Cargo nao encontrado."));
        // Equal bounds pass, so 3000 to 3000 is accepted, while a minimum of 5000 with a maximum
        // of 4000 is rejected.
        if (request.SalaryMin > request.SalaryMax)
            errors.Add((nameof(request.SalaryMin), "Salario minimo deve ser menor ou igual ao maximo."));
        // Headcount must be at least 1, so 0 or a negative count is reported.
        if (request.Headcount < 1) errors.Add((nameof(request.Headcount), "Quantidade de vagas deve ser ao menos 1."));
        // This loads the opening only for Id > 0 and only within the current company. Otherwise
        // _existing stays null and a new opening is created.
        if (request.Id > 0 && (_existing = await repository.GetJobOpeningAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Vaga nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentJobOpening> ExecuteCore(RequestRecruitmentJobOpening request)
    {
        // Every field below is assigned from the request, so on an update any field left out of
        // the request is overwritten too.
        var item = _existing ?? new RecruitmentJobOpening { CompanyId = _companyId };
        item.JobId = request.JobId;
        item.Title = request.Title.Trim();
        item.Department = ListRecruitmentBoardUseCase.Normalize(request.Department)!;
        item.Location = ListRecruitmentBoardUseCase.Normalize(request.Location)!;
        item.WorkMode = request.WorkMode;
        item.EmploymentType = request.EmploymentType;
        item.Headcount = request.Headcount;
        item.SalaryMin = request.SalaryMin;
        item.SalaryMax = request.SalaryMax;
        item.Status = request.Status;
        // Both dates pass through EnsureUtc. A null ClosedAt stays null, which leaves an opening
        // without a closing date.
        item.OpenedAt = ListRecruitmentBoardUseCase.EnsureUtc(request.OpenedAt);
        item.ClosedAt = ListRecruitmentBoardUseCase.EnsureUtc(request.ClosedAt);
        item.Description = ListRecruitmentBoardUseCase.Normalize(request.Description)!;
        item.Requirements = ListRecruitmentBoardUseCase.Normalize(request.Requirements)!;
        item.Benefits = ListRecruitmentBoardUseCase.Normalize(request.Benefits)!;
        // Add for a new opening, update for the loaded one, then a single commit before mapping.
        if (_existing is null) await repository.AddJobOpeningAsync(item);
        else repository.UpdateJobOpening(item);
        await unityOfWork.CommitAsync();
        return RecruitmentMapper.Map(item);
    }
}
