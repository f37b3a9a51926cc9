/*
 * Fetches a pipeline artifact archive from the Git provider and returns its file name and content,
 * after the generic base resolves the repository from the id and permission supplied by the
 * overrides.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Baixa o zip de um artefato produzido por uma pipeline.
/// </summary>
public sealed class DownloadRepositoryPipelineArtifactUseCase(ILoggedUser loggedUser, Domain.Repositories.DevOps.IDevOpsRepositoryStore repositories, IGitProvider provider) : RepositoryUseCaseBase<DownloadPipelineArtifactQuery, PipelineArtifactDownload>(loggedUser, repositories, provider), IDownloadRepositoryPipelineArtifactUseCase
{
    protected override long RepositoryId(DownloadPipelineArtifactQuery request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DownloadPipelineArtifactQuery request) => request.CancellationToken;
    /// <summary>
    /// Downloading an artifact needs only View permission on the repository.
    /// </summary>
    protected override DevOpsRepositoryPermission RequiredPermission(DownloadPipelineArtifactQuery request) => DevOpsRepositoryPermission.View;

    protected override async Task<PipelineArtifactDownload> ExecuteCore(DownloadPipelineArtifactQuery query)
    {
        // Owner and name come from the resolved Repository rather than the caller; only the
        // artifact id is taken from the query.
        var archive = await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.DownloadPipelineArtifactAsync(Repository.Owner, Repository.Name, query.ArtifactId, query.CancellationToken));
        return new PipelineArtifactDownload(archive.FileName, archive.Content);
    }
}
