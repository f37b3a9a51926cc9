/*
 * Reads one file from a repository through the Git provider and maps it to the response used by
 * the code viewer, with the base class resolving the repository from the query's id.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Models.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Lê o conteúdo de um arquivo de um repositório Git para exibição no viewer de código.
/// </summary>
public sealed class GetRepositoryFileUseCase(ILoggedUser loggedUser, Domain.Repositories.DevOps.IDevOpsRepositoryStore repositories, IGitProvider provider) : RepositoryUseCaseBase<RepositoryFileQuery, ResponseRepositoryFileContent>(loggedUser, repositories, provider), IGetRepositoryFileUseCase
{
    protected override long RepositoryId(RepositoryFileQuery request) => request.RepositoryId;
    /// <summary>
    /// RequiredPermission is not overridden here, so the base class's own permission rule applies.
    /// </summary>
    protected override CancellationToken CancellationToken(RepositoryFileQuery request) => request.CancellationToken;

    protected override async Task<ResponseRepositoryFileContent> ExecuteCore(RepositoryFileQuery request)
    {
        // RequiredReference gets the requested reference and the repository's default branch, and
        // its result is the ref sent to the provider.
        var file = await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.GetFileAsync(Repository.Owner, Repository.Name, request.Path, DevOpsUseCaseSupport.RequiredReference(request.Reference, Repository.DefaultBranch), request.CancellationToken));
        return DevOpsRepositoryMapper.Map(file);
    }
}
