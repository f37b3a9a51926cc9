/*
 * Lists the release definitions of one repository and maps each into a response. It hooks into the
 * base class the same way as pipeline listing and also needs only View permission. Map expands
 * both the variables and the stages JSON columns into response lists, and the release definition
 * save use case reuses it.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;
using Belnero.Backend.GeneratedMappings;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryReleaseDefinitionsUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions)
    : RepositoryUseCaseBase<RepositoryReleaseDefinitionsQuery, IReadOnlyList<ResponseDevOpsReleaseDefinition>>(loggedUser, repositories, provider),
        IListRepositoryReleaseDefinitionsUseCase
{
    private readonly IDevOpsPipelineDefinitionStore _definitions = definitions;
    protected override long RepositoryId(RepositoryReleaseDefinitionsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryReleaseDefinitionsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryReleaseDefinitionsQuery request) => DevOpsRepositoryPermission.View;
    /// <summary>
    /// Release definitions come from the same pipeline definition store, scoped by company and by
    /// the loaded repository's Id.
    /// </summary>
    protected override async Task<IReadOnlyList<ResponseDevOpsReleaseDefinition>> ExecuteCore(RepositoryReleaseDefinitionsQuery request)
        => (await _definitions.ListReleaseDefinitionsAsync(CompanyId, Repository!.Id, request.CancellationToken)).Select(Map).ToList();
    internal static ResponseDevOpsReleaseDefinition Map(DevOpsReleaseDefinition definition)
    {
        // Variables and Stages are assigned after the generated mapping, so the parsed JSON
        // overwrites anything it set. Stages go through ToStageResponses, which is not the
        // ToStageStatuses used for individual releases.
        var response = definition.MapToResponseDevOpsReleaseDefinition();
        response.Variables = DevOpsDefinitionSerialization.ToVariableResponses(definition.VariablesJson);
        response.Stages = DevOpsDefinitionSerialization.ToStageResponses(definition.StagesJson);
        return response;
    }
}
