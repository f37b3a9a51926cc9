/*
 * Lists a repository's releases and, before returning them, tries to refresh their deployment
 * state from the git provider's pipeline runs. ExecuteCore loads the releases and fetches runs
 * once. It then lets each release, newest update first, sync against those runs, marks changed
 * releases for update and commits through the unit of work. Finally it maps every release through
 * Map. A provider failure is swallowed, so the list is still returned.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;
using Belnero.Backend.GeneratedMappings;

namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class ListRepositoryReleasesUseCase(
    ILoggedUser loggedUser,
    IDevOpsRepositoryStore repositories,
    IGitProvider provider,
    IDevOpsPipelineDefinitionStore definitions,
    IUnityOfWork unitOfWork)
    : RepositoryUseCaseBase<RepositoryReleasesQuery, IReadOnlyList<ResponseDevOpsRelease>>(loggedUser, repositories, provider), IListRepositoryReleasesUseCase
{
    private readonly IDevOpsPipelineDefinitionStore _definitions = definitions;
    private readonly IUnityOfWork _unitOfWork = unitOfWork;
    protected override long RepositoryId(RepositoryReleasesQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(RepositoryReleasesQuery request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(RepositoryReleasesQuery request) => DevOpsRepositoryPermission.View;
    protected override async Task<IReadOnlyList<ResponseDevOpsRelease>> ExecuteCore(RepositoryReleasesQuery request)
    {
        var releases = await _definitions.ListReleasesAsync(CompanyId, Repository!.Id, request.CancellationToken);
        // When the repository has no releases, the provider is not called and nothing is
        // committed.
        if (releases.Count > 0)
        {
            try
            {
                // The run list comes from a single call with 1 and 100 as its paging arguments, so
                // runs outside that result are not seen by the sync.
                var runs = await Provider.ListPipelineRunsAsync(Repository.Owner, Repository.Name, 1, 100, request.CancellationToken);
                // One set is shared across the whole loop, so whatever SynchronizeDeploymentRuns
                // records in it for a release is visible to every release handled after it.
                var matched = new HashSet<long>();
                // Ordering by UpdatedAt descending gives the most recently updated release the
                // first pass over the shared set.
                foreach (var release in releases.OrderByDescending(item => item.UpdatedAt))
                    if (DevOpsDefinitionSerialization.SynchronizeDeploymentRuns(release, runs, matched)) _definitions.UpdateReleaseStatus(release);
                await _unitOfWork.CommitAsync();
            }
            catch (GitProviderException) { }
        }
        return releases.Select(Map).ToList();
    }
    internal static ResponseDevOpsRelease Map(DevOpsRelease release)
    {
        // RequestedBy is filled from RequestedByName, and Stages are parsed into stage statuses
        // from StagesJson.
        var response = release.MapToResponseDevOpsRelease();
        response.RequestedBy = release.RequestedByName;
        response.Stages = DevOpsDefinitionSerialization.ToStageStatuses(release.StagesJson);
        return response;
    }
}
