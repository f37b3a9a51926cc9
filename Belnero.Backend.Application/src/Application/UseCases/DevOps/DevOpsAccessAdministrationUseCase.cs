/*
 * Base for use cases that administer DevOps access. Before any subclass rule runs, it loads the
 * logged-in user, requires that user to have a current company and administrator rights, and then
 * exposes the user and company id to subclasses.
 */
using System.Threading.Tasks;
using Belnero.Backend.Application.UseCases.DevOps;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Services.LoggedUser;

namespace Belnero.Backend.Application.UseCases.DevOps;

public abstract class DevOpsAccessAdministrationUseCase<TRequest, TResponse>(ILoggedUser loggedUser)
    : UseCaseBase<TRequest, TResponse>
{
    /// <summary>
    /// Holds null until ValidateBusinessRules assigns it, so subclasses may read it only after
    /// validation.
    /// </summary>
    protected Domain.Entities.User Actor { get; private set; } = null!;
    protected long CompanyId { get; private set; }

    protected sealed override async Task ValidateBusinessRules(TRequest request)
    {
        Actor = await loggedUser.User();
        long? companyId = Actor.CurrentCompanyId;
        if (!companyId.HasValue)
            throw Shared.Exceptions.Helpers.HttpError.UnprocessableEntity(nameof(Actor.CurrentCompanyId),
                "Usuario sem empresa atual.", "Falha na validacao");
        CompanyId = companyId.Value;

        if (!DevOpsUseCaseSupport.IsAccessAdministrator(Actor))
            throw Shared.Exceptions.Helpers.HttpError.Forbidden("Somente administradores podem gerenciar acessos DevOps.");

        // Runs last, so subclass rules can rely on Actor and CompanyId being set.
        await ValidateAccessRules(request);
    }

    protected virtual Task ValidateAccessRules(TRequest request) => Task.CompletedTask;
}
