/*
 * Starts a configured pipeline on a branch and records a release pinned to that branch's current
 * commit. ValidateRepositoryRules requires an enabled pipeline definition for the workflow file
 * and an enabled release definition linked to it. It also resolves the reference to a commit SHA
 * through the Git provider and stores the results in fields. ExecuteCore then dispatches the
 * workflow with that SHA as an input and calls the release creation use case, returning both
 * results together.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class RunRepositoryPipelineUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IDispatchRepositoryPipelineUseCase dispatcher,
    ICreateRepositoryReleaseUseCase releaseCreator)
    : RepositoryUseCaseBase<RunPipelineCommand, ResponseDevOpsPipelineExecution>(loggedUser, repositories, provider), IRunRepositoryPipelineUseCase
{
    private DevOpsReleaseDefinition? _releaseDefinition;
    private string _reference = string.Empty;
    private string _sourceCommitSha = string.Empty;

    protected override long RepositoryId(RunPipelineCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RunPipelineCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RunPipelineCommand request) => DevOpsRepositoryPermission.Execute;

    protected override async Task ValidateRepositoryRules(RunPipelineCommand command)
    {
        var pipelineDefinition = await definitions.GetPipelineByWorkflowAsync(
            CompanyId,
            Repository.Id,
            command.Request.WorkflowFileName.Trim(),
            command.CancellationToken);
        // A missing pipeline definition and a disabled one give the same conflict.
        if (pipelineDefinition is null || !pipelineDefinition.Enabled)
            throw HttpError.Conflict("Configure e habilite a definicao desta pipeline antes de executa-la.");

        var availableReleaseDefinitions = await definitions.ListReleaseDefinitionsAsync(
            CompanyId,
            Repository.Id,
            command.CancellationToken);
        // A release definition matches when it points at this pipeline by id, or, with no pipeline
        // id set, when its workflow file name equals the pipeline's ignoring case. The first
        // enabled match in list order wins.
        _releaseDefinition = availableReleaseDefinitions.FirstOrDefault(definition =>
                                 definition.Enabled &&
                                 (definition.PipelineDefinitionId == pipelineDefinition.Id ||
                                  (definition.PipelineDefinitionId is null &&
                                   definition.WorkflowFileName.Equals(pipelineDefinition.WorkflowFileName, StringComparison.OrdinalIgnoreCase))))
                             ?? throw HttpError.Conflict(
                                 "Vincule uma definicao de release habilitada a esta pipeline antes de executa-la.");

        // The reference is resolved here, in validation, so ExecuteCore and the release it creates
        // use the same value.
        _reference = DevOpsUseCaseSupport.RequiredReference(command.Request.Reference, pipelineDefinition.DefaultReference);
        // Branches are matched by name ignoring case; a reference naming no listed branch ends in
        // not found, so only branch references can run.
        var branches = await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.ListBranchesAsync(Repository.Owner, Repository.Name, Repository.DefaultBranch, command.CancellationToken));
        _sourceCommitSha = branches.FirstOrDefault(branch => branch.Name.Equals(_reference, StringComparison.OrdinalIgnoreCase))?.CommitSha
                           ?? throw HttpError.NotFound("A branch selecionada nao foi encontrada no provedor Git.");
    }

    protected override async Task<ResponseDevOpsPipelineExecution> ExecuteCore(RunPipelineCommand command)
    {
        // The inputs are copied with case-insensitive keys and then source_commit_sha is set, so a
        // caller-supplied source_commit_sha in any casing is replaced by the resolved SHA.
        var operation = await dispatcher.Execute(new DispatchPipelineCommand(Repository.Id,
            new RequestDispatchDevOpsPipeline
            {
                WorkflowFileName = command.Request.WorkflowFileName.Trim(),
                Reference = _reference,
                Inputs = new Dictionary<string, string>(command.Request.Inputs, StringComparer.OrdinalIgnoreCase)
                {
                    ["source_commit_sha"] = _sourceCommitSha
                }
            },
            command.CancellationToken));
        // The release is created only after dispatch returns, with the same reference and SHA that
        // were sent to the workflow; if this call throws, the dispatched run has no release
        // record.
        var release = await releaseCreator.Execute(new CreateReleaseCommand(
            Repository.Id,
            new RequestCreateDevOpsRelease
            {
                ReleaseDefinitionId = _releaseDefinition!.Id,
                Reference = _reference,
                SourceCommitSha = _sourceCommitSha,
                Description = $"Criada automaticamente pela pipeline {command.Request.WorkflowFileName.Trim()}."
            },
            command.CancellationToken));
        return new ResponseDevOpsPipelineExecution
        {
            Operation = operation,
            Release = release
        };
    }
}
