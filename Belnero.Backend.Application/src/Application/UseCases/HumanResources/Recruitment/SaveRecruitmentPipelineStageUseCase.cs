/*
 * Creates or updates a recruitment pipeline stage in the logged user's current company. Validation
 * requires a name and, for Id > 0, loads the stage of this company into _existing. ExecuteCore
 * writes the request onto that stage or a new one, stores it and commits.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Recruitment;

public sealed class SaveRecruitmentPipelineStageUseCase(ILoggedUser loggedUser, IRecruitmentRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestRecruitmentPipelineStage, ResponseRecruitmentPipelineStage>, ISaveRecruitmentPipelineStageUseCase
{
    private long _companyId;
    private RecruitmentPipelineStage? _existing;

    protected override async Task ValidateBusinessRules(RequestRecruitmentPipelineStage request)
    {
        var errors = new List<(string Propriedade, string Erro)>();
        _companyId = await ListRecruitmentBoardUseCase.CurrentCompany(loggedUser);
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add((nameof(request.Name), "Nome da etapa e obrigatorio."));
        // The assignment happens only when Id > 0. An Id of 0 leaves _existing null, so a new
        // stage is added.
        if (request.Id > 0 && (_existing = await repository.GetPipelineStageAsync(request.Id, _companyId)) is null)
            errors.Add((nameof(request.Id), "Etapa nao encontrada."));
        if (errors.Count > 0) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseRecruitmentPipelineStage> ExecuteCore(RequestRecruitmentPipelineStage request)
    {
        // A new stage takes the company from validation. An existing stage keeps its own company.
        var item = _existing ?? new RecruitmentPipelineStage { CompanyId = _companyId };
        item.Name = request.Name.Trim();
        // Order, StageType and IsFinal are copied without checks, so duplicate or negative orders
        // are stored as sent.
        item.Order = request.Order;
        item.StageType = request.StageType;
        item.IsFinal = request.IsFinal;
        // Add for a new stage, update for the loaded one, then a single commit before mapping.
        if (_existing is null) await repository.AddPipelineStageAsync(item);
        else repository.UpdatePipelineStage(item);
        await unityOfWork.CommitAsync();
        return RecruitmentMapper.Map(item);
    }
}
