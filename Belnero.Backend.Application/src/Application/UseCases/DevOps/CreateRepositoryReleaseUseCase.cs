/*
 * Creates a release record for a repository from a stored release definition, pinned to a
 * caller-given commit and reference. ValidateRepositoryRules loads the definition for the current
 * company and repository into _definition and rejects missing or disabled ones. ExecuteCore then
 * reads that field, so it relies on validation having run first on the same instance. The release
 * number comes from the definition store, and the new entity is added, committed through the unit
 * of work and mapped to a response.
 */
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class CreateRepositoryReleaseUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<CreateReleaseCommand, ResponseDevOpsRelease>(loggedUser, repositories, provider), ICreateRepositoryReleaseUseCase
{
    /// <summary>
    /// Set by ValidateRepositoryRules and read by ExecuteCore, so each instance carries per-request
    /// state between the two calls.
    /// </summary>
    private DevOpsReleaseDefinition? _definition;

    protected override long RepositoryId(CreateReleaseCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(CreateReleaseCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(CreateReleaseCommand request) => DevOpsRepositoryPermission.Execute;

    protected override async Task ValidateRepositoryRules(CreateReleaseCommand command)
    {
        // The lookup is scoped by CompanyId and Repository.Id, so a definition id from another
        // repository ends in not found.
        _definition = await definitions.GetReleaseDefinitionAsync(
                          command.Request.ReleaseDefinitionId,
                          CompanyId,
                          Repository.Id,
                          command.CancellationToken)
                      ?? throw HttpError.NotFound("Definicao de release nao encontrada.");
        if (!_definition.Enabled)
            throw HttpError.Conflict("A definicao de release esta desabilitada.");
    }

    protected override async Task<ResponseDevOpsRelease> ExecuteCore(CreateReleaseCommand command)
    {
        var user = await LoggedUser.User();
        var definitionResponse = ListRepositoryReleaseDefinitionsUseCase.Map(_definition!);
        // A blank or whitespace reference falls back to the definition's default; otherwise it is
        // trimmed, e.g. " release/1 " is stored as "release/1".
        var reference = string.IsNullOrWhiteSpace(command.Request.Reference)
            ? _definition!.DefaultReference
            : command.Request.Reference.Trim();
        var number = await definitions.NextReleaseNumberAsync(CompanyId, _definition!.Id, command.CancellationToken);
        var now = DateTimeOffset.UtcNow;
        // Copies the definition's variables and stage JSON into the release, and deployment reads
        // these copies, so later definition edits don't change this release. The name joins
        // definition name and number, e.g. "api" and 7 give "api-7".
        var release = new DevOpsRelease
        {
            CompanyId = CompanyId,
            RepositoryId = Repository.Id,
            ReleaseDefinitionId = _definition.Id,
            Number = number,
            Name = $"{_definition.Name}-{number}",
            Description = command.Request.Description?.Trim(),
            Status = "created",
            SourceReference = reference,
            SourceCommitSha = command.Request.SourceCommitSha.ToLowerInvariant(),
            RequestedByUserId = user.Id,
            RequestedByName = user.Name,
            VariablesJson = _definition.VariablesJson,
            DefinitionStagesJson = _definition.StagesJson,
            StagesJson = DevOpsDefinitionSerialization.CreateStageStatusSnapshot(definitionResponse.Stages),
            CreatedAt = now,
            UpdatedAt = now
        };

        // Nothing is saved until CommitAsync runs after the add.
        await definitions.AddReleaseAsync(release, command.CancellationToken);
        await unitOfWork.CommitAsync();
        return ListRepositoryReleasesUseCase.Map(release);
    }
}
