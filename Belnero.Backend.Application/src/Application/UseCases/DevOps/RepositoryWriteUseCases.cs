/*
 * Eight use cases that change a Git repository through IGitProvider: saving and deleting files,
 * creating and deleting branches and tags, and opening and merging pull requests. Each class gives
 * RepositoryUseCaseBase the repository id, cancellation token and required permission from its
 * command, then implements ExecuteCore. ExecuteCore reads the base's Repository and Provider. It
 * passes Repository.Owner and Repository.Name, with the command payload, to the provider inside
 * DevOpsUseCaseSupport.ProviderCallAsync and answers with a Portuguese confirmation message.
 * Repository must therefore be populated by the base before ExecuteCore runs.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Services.DevOps;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Response.DevOps;

namespace Belnero.Backend.Application.UseCases.DevOps;

/// <summary>
/// Saving a file requires Contribute, the same permission used for deleting files and for creating
/// or deleting tags.
/// </summary>
public sealed class SaveRepositoryFileUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<SaveRepositoryFileCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), ISaveRepositoryFileUseCase
{
    protected override long RepositoryId(SaveRepositoryFileCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(SaveRepositoryFileCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(SaveRepositoryFileCommand request) => DevOpsRepositoryPermission.Contribute;

    /// <summary>
    /// The success message is built only after the awaited provider call completes; if
    /// ProviderCallAsync throws, the exception propagates and nothing is returned. The whole
    /// command.Request is forwarded unchanged, and only its Path is read here, for the message.
    /// </summary>
    protected override async Task<ResponseDevOpsOperation> ExecuteCore(SaveRepositoryFileCommand command)
    {
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.SaveFileAsync(Repository.Owner, Repository.Name, command.Request, command.CancellationToken));
        return new() { Message = $"Arquivo {command.Request.Path} salvo com sucesso." };
    }
}

/// <summary>
/// Deletion reuses the Contribute permission of saving, so any user allowed to write a file may
/// also remove it.
/// </summary>
public sealed class DeleteRepositoryFileUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<DeleteRepositoryFileCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), IDeleteRepositoryFileUseCase
{
    protected override long RepositoryId(DeleteRepositoryFileCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DeleteRepositoryFileCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(DeleteRepositoryFileCommand request) => DevOpsRepositoryPermission.Contribute;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(DeleteRepositoryFileCommand command)
    {
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.DeleteFileAsync(Repository.Owner, Repository.Name, command.Request, command.CancellationToken));
        return new() { Message = $"Arquivo {command.Request.Path} removido com sucesso." };
    }
}

/// <summary>
/// Branch creation is gated by CreateBranch, and the delete use case below checks the same
/// permission.
/// </summary>
public sealed class CreateRepositoryBranchUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<CreateBranchCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), ICreateRepositoryBranchUseCase
{
    protected override long RepositoryId(CreateBranchCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(CreateBranchCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(CreateBranchCommand request) => DevOpsRepositoryPermission.CreateBranch;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(CreateBranchCommand command)
    {
        // The branch name in the message comes from command.Request.Name, while the deletion
        // counterpart reads the name from command.Name rather than from a request body.
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.CreateBranchAsync(Repository.Owner, Repository.Name, command.Request, command.CancellationToken));
        return new() { Message = $"Branch {command.Request.Name} criada com sucesso." };
    }
}

/// <summary>
/// Deleting a branch has no permission of its own: it requires CreateBranch, so whoever can create
/// branches can also delete them.
/// </summary>
public sealed class DeleteRepositoryBranchUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<DeleteBranchCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), IDeleteRepositoryBranchUseCase
{
    protected override long RepositoryId(DeleteBranchCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DeleteBranchCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(DeleteBranchCommand request) => DevOpsRepositoryPermission.CreateBranch;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(DeleteBranchCommand command)
    {
        // The null-forgiving ! on command.Name only silences the compiler and performs no run-time
        // check, so a null name reaches DeleteBranchAsync as null.
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.DeleteBranchAsync(Repository.Owner, Repository.Name, command.Name!, command.CancellationToken));
        return new() { Message = $"Branch {command.Name} removida com sucesso." };
    }
}

/// <summary>
/// Unlike the other use cases here, the result is the provider's pull request mapped to
/// ResponseGitPullRequest rather than a fixed message, and CreatePullRequest is the permission
/// required.
/// </summary>
public sealed class CreateRepositoryPullRequestUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<CreatePullRequestCommand, ResponseGitPullRequest>(loggedUser, repositories, provider), ICreateRepositoryPullRequestUseCase
{
    protected override long RepositoryId(CreatePullRequestCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(CreatePullRequestCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(CreatePullRequestCommand request) => DevOpsRepositoryPermission.CreatePullRequest;

    /// <summary>
    /// ProviderCallAsync is awaited first and its result is then handed to
    /// DevOpsRepositoryMapper.Map, so mapping happens only after a successful provider call.
    /// </summary>
    protected override async Task<ResponseGitPullRequest> ExecuteCore(CreatePullRequestCommand command) =>
        DevOpsRepositoryMapper.Map(await DevOpsUseCaseSupport.ProviderCallAsync(() =>
            Provider.CreatePullRequestAsync(Repository.Owner, Repository.Name, command.Request, command.CancellationToken)));
}

/// <summary>
/// Merging requires ApprovePullRequest, not CreatePullRequest. The pull request is addressed by
/// command.Number, and the merge options travel in command.Request.
/// </summary>
public sealed class MergeRepositoryPullRequestUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<MergePullRequestCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), IMergeRepositoryPullRequestUseCase
{
    protected override long RepositoryId(MergePullRequestCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(MergePullRequestCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(MergePullRequestCommand request) => DevOpsRepositoryPermission.ApprovePullRequest;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(MergePullRequestCommand command)
    {
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.MergePullRequestAsync(Repository.Owner, Repository.Name, command.Number, command.Request, command.CancellationToken));
        return new() { Message = $"Pull request #{command.Number} mesclado com sucesso." };
    }
}

/// <summary>
/// Tag creation uses Contribute rather than a tag-specific permission, matching file writes.
/// </summary>
public sealed class CreateRepositoryTagUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<CreateTagCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), ICreateRepositoryTagUseCase
{
    protected override long RepositoryId(CreateTagCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(CreateTagCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(CreateTagCommand request) => DevOpsRepositoryPermission.Contribute;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(CreateTagCommand command)
    {
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.CreateTagAsync(Repository.Owner, Repository.Name, command.Request, command.CancellationToken));
        return new() { Message = $"Tag {command.Request.Name} criada com sucesso." };
    }
}

/// <summary>
/// Tag deletion likewise requires Contribute. As with branch deletion, the tag is identified by
/// command.Name rather than by a request body.
/// </summary>
public sealed class DeleteRepositoryTagUseCase(ILoggedUser loggedUser, IDevOpsRepositoryStore repositories, IGitProvider provider) :
    RepositoryUseCaseBase<DeleteTagCommand, ResponseDevOpsOperation>(loggedUser, repositories, provider), IDeleteRepositoryTagUseCase
{
    protected override long RepositoryId(DeleteTagCommand request) => request.RepositoryId;
    protected override CancellationToken CancellationToken(DeleteTagCommand request) => request.CancellationToken;
    protected override DevOpsRepositoryPermission RequiredPermission(DeleteTagCommand request) => DevOpsRepositoryPermission.Contribute;

    protected override async Task<ResponseDevOpsOperation> ExecuteCore(DeleteTagCommand command)
    {
        // As with branch deletion, command.Name! is not checked at run time, and the same value is
        // echoed in the message.
        await DevOpsUseCaseSupport.ProviderCallAsync(() => Provider.DeleteTagAsync(Repository.Owner, Repository.Name, command.Name!, command.CancellationToken));
        return new() { Message = $"Tag {command.Name} removida com sucesso." };
    }
}
