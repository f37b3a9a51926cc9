/*
 * Creates or updates one pipeline definition for a repository and needs RunPipelines permission.
 * ValidateRepositoryRules loads the definition being edited into the _definition field.
 * ExecuteCore uses that field to choose between insert and update, so it relies on validation
 * having run first on the same instance. Text fields are trimmed, and variables are combined with
 * the stored JSON through the protector. The result is committed and mapped with the pipeline
 * listing's Map.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.DevOps;
using Belnero.Backend.GeneratedMappings;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class SaveRepositoryPipelineDefinitionUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IDevOpsVariableProtector protector,
    IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<SavePipelineDefinitionCommand, ResponseDevOpsPipelineDefinition>(loggedUser, repositories, provider), ISaveRepositoryPipelineDefinitionUseCase
{
    private readonly IDevOpsPipelineDefinitionStore _definitions = definitions;
    private readonly IDevOpsVariableProtector _protector = protector;
    private readonly IUnityOfWork _unitOfWork = unitOfWork;
    /// <summary>
    /// Null means a new definition will be created; it is set only when the command carries a
    /// DefinitionId that resolves.
    /// </summary>
    private DevOpsPipelineDefinition? _definition;
    protected override long RepositoryId(SavePipelineDefinitionCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(SavePipelineDefinitionCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(SavePipelineDefinitionCommand request) => DevOpsRepositoryPermission.RunPipelines;
    protected override async Task ValidateRepositoryRules(SavePipelineDefinitionCommand command)
    {
        // A DefinitionId that matches nothing in this company and repository returns 404 instead
        // of falling through to creation.
        if (command.DefinitionId is { } id) _definition = await _definitions.GetPipelineAsync(id, CompanyId, Repository!.Id, command.CancellationToken) ?? throw HttpError.NotFound("Definicao de pipeline nao encontrada.");
        // The duplicate check uses the trimmed workflow file name. When editing id 5, finding id 5
        // passes, but finding id 7 gives 409; on create, any match conflicts because
        // _definition?.Id is null.
        var duplicate = await _definitions.GetPipelineByWorkflowAsync(CompanyId, Repository!.Id, command.Request.WorkflowFileName.Trim(), command.CancellationToken);
        if (duplicate is not null && duplicate.Id != _definition?.Id) throw HttpError.Conflict("Este workflow ja possui uma definicao de pipeline.");
    }
    protected override async Task<ResponseDevOpsPipelineDefinition> ExecuteCore(SavePipelineDefinitionCommand command)
    {
        if (_definition is null)
        {
            // A new entity is added to the store before the shared trimming below, and the commit
            // later persists it with its final values.
            _definition = command.Request.MapToDevOpsPipelineDefinition();
            _definition.CompanyId = CompanyId;
            _definition.RepositoryId = Repository!.Id;
            await _definitions.AddPipelineAsync(_definition, command.CancellationToken);
        }
        else
        {
            // The raw values copied here are overwritten by the trimmed ones below; this branch
            // matters mainly for Enabled and the Revision increment.
            _definition.Name = command.Request.Name;
            _definition.WorkflowFileName = command.Request.WorkflowFileName;
            _definition.Description = command.Request.Description;
            _definition.DefaultReference = command.Request.DefaultReference;
            _definition.Enabled = command.Request.Enabled;
            _definition.Revision++;
        }
        // Trimming after both branches means create and update store identical text; a null
        // Description stays null.
        _definition.Name = command.Request.Name.Trim();
        _definition.WorkflowFileName = command.Request.WorkflowFileName.Trim();
        _definition.Description = command.Request.Description?.Trim();
        _definition.DefaultReference = command.Request.DefaultReference.Trim();
        // SaveVariables receives the request's variables together with the current VariablesJson
        // and the protector, and its result replaces the stored JSON.
        _definition.VariablesJson = DevOpsDefinitionSerialization.SaveVariables(command.Request.Variables, _definition.VariablesJson, _protector);
        // Every save stamps UpdatedAt in UTC and forces Active to true.
        _definition.UpdatedAt = DateTimeOffset.UtcNow; _definition.Active = true;
        await _unitOfWork.CommitAsync();
        return ListRepositoryPipelineDefinitionsUseCase.Map(_definition);
    }
}
