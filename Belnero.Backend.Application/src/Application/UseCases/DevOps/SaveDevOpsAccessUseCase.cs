/*
 * Creates or updates one user's access entry to a repository in the current company.
 * ValidateAccessRules checks that the repository exists for the company and that the user belongs
 * to it. It then caches the repository, the user and any existing entry in fields that ExecuteCore
 * reads. ExecuteCore applies the request to the existing entry or a new one, marks it active and
 * fills in implied permissions. It adds the entry only when new, ensures a member role, bumps the
 * user's context version and commits. The response reuses ListDevOpsAccessUseCase.MapAccess.
 */
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.Domain.Repositories.DevOps;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.DevOps;
namespace Belnero.Backend.Application.UseCases.DevOps;

public sealed class SaveDevOpsAccessUseCase : DevOpsAccessAdministrationUseCase<
    SaveDevOpsAccessCommand, ResponseDevOpsRepositoryAccess>, ISaveDevOpsAccessUseCase
{
    private readonly IDevOpsRepositoryStore _repositories;
    private readonly IDevOpsRepositoryAccessStore _accessStore;
    private readonly IUnityOfWork _unitOfWork;
    private Domain.Entities.DevOpsRepository _repository = null!;
    private Domain.Entities.User _user = null!;
    /// <summary>
    /// Null means no entry exists yet, and ExecuteCore uses that to choose between adding and
    /// updating.
    /// </summary>
    private Domain.Entities.DevOpsRepositoryAccess? _access;

    public SaveDevOpsAccessUseCase(
        ILoggedUser loggedUser,
        IDevOpsRepositoryStore repositories,
        IDevOpsRepositoryAccessStore accessStore,
        IUnityOfWork unitOfWork) : base(loggedUser)
    {
        _repositories = repositories;
        _accessStore = accessStore;
        _unitOfWork = unitOfWork;
    }

    protected override async Task ValidateAccessRules(SaveDevOpsAccessCommand command)
    {
        _repository = await _repositories.GetAsync(command.Request.RepositoryId, CompanyId, command.CancellationToken)
            ?? throw HttpError.NotFound("Repositorio nao encontrado para a empresa atual.");

        if (!await _accessStore.UserBelongsToCompanyAsync(
            CompanyId,
            command.Request.UserId,
            command.CancellationToken))
        {
            throw HttpError.UnprocessableEntity("UserId", "Usuario nao pertence a empresa atual.", "Falha na validacao");
        }

        var users = await _accessStore.ListCompanyUsersAsync(
            CompanyId,
            command.CancellationToken);
        // The user entity is taken from the company's user list so the response can show the
        // user's name and email.
        _user = users.First(user => user.Id == command.Request.UserId);
        _access = await _accessStore.GetAsync(
            CompanyId,
            command.Request.RepositoryId,
            command.Request.UserId,
            command.CancellationToken);
    }

    protected override async Task<ResponseDevOpsRepositoryAccess> ExecuteCore(SaveDevOpsAccessCommand command)
    {
        var access = _access ?? new DevOpsRepositoryAccess
        {
            CompanyId = CompanyId,
            RepositoryId = command.Request.RepositoryId,
            UserId = command.Request.UserId,
            RegisterDate = DateTimeOffset.UtcNow,
        };
        access.ApplyFromRequestSaveDevOpsRepositoryAccess(command.Request);
        // The keys are reassigned after the request mapping, so whatever that mapping sets, the
        // entry keeps the current company and the requested repository and user.
        access.CompanyId = CompanyId;
        access.RepositoryId = command.Request.RepositoryId;
        access.UserId = command.Request.UserId;
        access.Active = true;
        access.UpdatedAt = DateTimeOffset.UtcNow;
        ApplyImpliedPermissions(access);

        if (_access is null)
        {
            await _accessStore.AddAsync(access, command.CancellationToken);
        }

        await _accessStore.EnsureMemberRoleAsync(access.UserId, command.CancellationToken);
        await _accessStore.BumpUserContextVersionAsync(access.UserId, command.CancellationToken);
        await _unitOfWork.CommitAsync();

        // These are attached after the commit so that MapAccess can fill in the repository and
        // user names without another query.
        access.Repository = _repository;
        access.User = _user;
        return ListDevOpsAccessUseCase.MapAccess(access);
    }

    /// <summary>
    /// Expands the flags so that each granted right carries what it depends on. Flags are only ever
    /// set to true here, never cleared. The order matters: CanDeploy is set before the
    /// pipeline-view check and before the run check. For example, with only CanApproveDeployments
    /// true, the method ends with CanView, CanDeploy, CanViewPipelines and CanRunPipeline all true.
    /// </summary>
    private static void ApplyImpliedPermissions(DevOpsRepositoryAccess access)
    {
        if (access.CanContribute ||
            access.CanCreateBranch ||
            access.CanCreatePullRequest ||
            access.CanApprovePullRequest ||
            access.CanManageRepository ||
            access.CanViewPipelines ||
            access.CanRunPipeline ||
            access.CanDeploy ||
            access.CanApproveDeployments ||
            access.CanManageAgents)
        {
            access.CanView = true;
        }

        if (access.CanApproveDeployments)
        {
            access.CanDeploy = true;
        }

        if (access.CanRunPipeline || access.CanDeploy || access.CanApproveDeployments || access.CanManageAgents)
        {
            access.CanViewPipelines = true;
        }

        if (access.CanDeploy)
        {
            access.CanRunPipeline = true;
        }
    }
}
