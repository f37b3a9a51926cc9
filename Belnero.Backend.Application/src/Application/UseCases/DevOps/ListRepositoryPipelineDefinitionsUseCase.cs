/*
 * Lists the pipeline definitions stored for one repository of the current company and turns each
 * into a response. The class hooks into the repository use case base by taking the repository id
 * and cancellation token from the query and asking for View permission. ExecuteCore reads from the
 * definition store, and Map builds each response; the save use case reuses Map.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;
using Belnero.Backend.GeneratedMappings;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryPipelineDefinitionsUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions)
    : RepositoryUseCaseBase<RepositoryPipelineDefinitionsQuery, IReadOnlyList<ResponseDevOpsPipelineDefinition>>(loggedUser, repositories, provider),
        IListRepositoryPipelineDefinitionsUseCase
{
    private readonly IDevOpsPipelineDefinitionStore _definitions = definitions;
    protected override long RepositoryId(RepositoryPipelineDefinitionsQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryPipelineDefinitionsQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryPipelineDefinitionsQuery request) => DevOpsRepositoryPermission.View;
    /// <summary>
    /// Filters by CompanyId and the Id of the loaded Repository rather than the raw request id, and
    /// ToList turns the mapped sequence into a concrete list.
    /// </summary>
    protected override async Task<IReadOnlyList<ResponseDevOpsPipelineDefinition>> ExecuteCore(RepositoryPipelineDefinitionsQuery request)
        => (await _definitions.ListPipelinesAsync(CompanyId, Repository!.Id, request.CancellationToken)).Select(Map).ToList();
    internal static ResponseDevOpsPipelineDefinition Map(DevOpsPipelineDefinition definition)
    {
        // The generated mapping copies the plain fields, and Variables is then rebuilt from the
        // serialized VariablesJson text and replaces whatever the mapping set.
        var response = definition.MapToResponseDevOpsPipelineDefinition();
        response.Variables = DevOpsDefinitionSerialization.ToVariableResponses(definition.VariablesJson);
        return response;
    }
}
