/*
 * Checks a request that saves a user's access to a repository: both ids must be positive, the
 * profile must come from a fixed list, and the permission flags must form a dependency chain. Each
 * higher flag requires the ones below it, so an inconsistent combination yields one failure per
 * unmet rule.
 */
using FluentValidation;
using Belnero.Shared.Request.DevOps;

namespace Belnero.Shared.Validation.DevOps;

public sealed class SaveDevOpsRepositoryAccessValidator : AbstractValidator<RequestSaveDevOpsRepositoryAccess>
{
    /// <summary>
    /// Matched ordinally, so case must match exactly and 'reader' is rejected.
    /// </summary>
    private static readonly string[] Profiles =
    [
        "Reader",
        "Contributor",
        "Reviewer",
        "ReleaseManager",
        "RepositoryAdministrator",
        "Custom"
    ];

    public SaveDevOpsRepositoryAccessValidator()
    {
        RuleFor(x => x.RepositoryId).GreaterThan(0);
        RuleFor(x => x.UserId).GreaterThan(0);
        RuleFor(x => x.AccessProfile)
            .NotEmpty()
            .Must(profile => Profiles.Contains(profile, StringComparer.Ordinal))
            .WithMessage("Perfil de acesso DevOps invalido.");

        // Any repository or pipeline flag requires CanView, while CanView alone passes.
        RuleFor(x => x.CanView)
            .Equal(true)
            .When(HasRepositoryPermission)
            .WithMessage("Permissoes de repositorio exigem a permissao de visualizacao.");

        RuleFor(x => x.CanViewPipelines)
            .Equal(true)
            .When(x => x.CanRunPipeline || x.CanDeploy || x.CanApproveDeployments || x.CanManageAgents)
            .WithMessage("Permissoes de pipeline exigem a visualizacao de pipelines.");

        RuleFor(x => x.CanRunPipeline)
            .Equal(true)
            .When(x => x.CanDeploy || x.CanApproveDeployments)
            .WithMessage("Permissao de deploy exige permissao para executar pipelines.");

        // With only CanApproveDeployments set, this rule and the three above it each fail, since
        // CanDeploy, CanRunPipeline, CanViewPipelines and CanView are all false.
        RuleFor(x => x.CanDeploy)
            .Equal(true)
            .When(x => x.CanApproveDeployments)
            .WithMessage("Permissao para aprovar implantacoes exige permissao de deploy.");
    }

    private static bool HasRepositoryPermission(RequestSaveDevOpsRepositoryAccess request) =>
        request.CanContribute ||
        request.CanCreateBranch ||
        request.CanCreatePullRequest ||
        request.CanApprovePullRequest ||
        request.CanManageRepository ||
        request.CanViewPipelines ||
        request.CanRunPipeline ||
        request.CanDeploy ||
        request.CanApproveDeployments ||
        request.CanManageAgents;
}
