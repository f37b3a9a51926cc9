/*
 * Names the permissions checked for a user on a DevOps repository, as passed to
 * IDevOpsRepositoryStore.HasPermissionAsync.
 */
namespace Belnero.Backend.Domain.Entities;

public enum DevOpsRepositoryPermission
{
    View = 0,
    /// <summary>
    /// Every member after View takes an implicit value one higher than the last, so inserting or
    /// reordering a member renumbers all the ones after it.
    /// </summary>
    Contribute,
    CreateBranch,
    CreatePullRequest,
    ApprovePullRequest,
    ManageRepository,
    ViewPipelines,
    RunPipeline,
    Deploy,
    ApproveDeployment,
    ManageAgents,
    ApproveDeployments,
    Approve,
    Execute,
    RunPipelines,
    PipelineRead,
    ManageResources,
    CreateResources,
    DeployDevelopment,
    DeployNonDevelopment
}
