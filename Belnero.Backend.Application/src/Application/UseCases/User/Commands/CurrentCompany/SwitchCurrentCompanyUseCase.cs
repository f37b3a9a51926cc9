/*
 * Switches the logged user's current company. ValidateBusinessRules loads the user for update by
 * identifier. It fails with unprocessable entity if the user is missing, and with forbidden if the
 * requested company is not among the user's UserCompanies links. ExecuteCore writes
 * CurrentCompanyId, increments ContextVersion and commits only when the company actually changes.
 * It then returns the context that IUserContextService builds from the id, identifier and version.
 */
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.CurrentCompany;

public sealed class SwitchCurrentCompanyUseCase : UseCaseBase<RequestSwitchCurrentCompany, ResponseUser>, ISwitchCurrentCompanyUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;
    private readonly IUserContextService _userContextService;
    /// <summary>
    /// Filled by ValidateBusinessRules; ExecuteCore dereferences it with !, so validation must have
    /// run first on this instance.
    /// </summary>
    private Domain.Entities.User? _userToUpdate;

    public SwitchCurrentCompanyUseCase(
        ILoggedUser loggedUser,
        IUserReadOnlyRepository userReadOnlyRepository,
        IUnityOfWork unityOfWork,
        IUserContextService userContextService)
    {
        _loggedUser = loggedUser;
        _userReadOnlyRepository = userReadOnlyRepository;
        _unityOfWork = unityOfWork;
        _userContextService = userContextService;
    }

    protected override async Task ValidateBusinessRules(RequestSwitchCurrentCompany request)
    {
        var loggedUser = await _loggedUser.User();

        _userToUpdate = await _userReadOnlyRepository.GetUserForUpdateByIdentifierAsync(loggedUser.UserIdentifier);
        if (_userToUpdate is null)
        {
            throw HttpError.UnprocessableEntity("User", "Usuario logado nao encontrado.", "Falha na validacao.");
        }

        var companyLinked = _userToUpdate.UserCompanies.Any(link => link.CompanyId == request.CompanyId);
        if (!companyLinked)
        {
            throw HttpError.Forbidden("A empresa selecionada nao esta vinculada ao usuario.");
        }
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestSwitchCurrentCompany request)
    {
        var user = _userToUpdate!;

        // Choosing the company that is already current skips the write. For example, with current
        // 5 and request 5, ContextVersion stays the same and nothing is committed. A request for 7
        // sets 7, raises the version by one and commits.
        if (user.CurrentCompanyId != request.CompanyId)
        {
            user.CurrentCompanyId = request.CompanyId;
            user.ContextVersion++;

            await _unityOfWork.CommitAsync();
        }

        // Only Id, UserIdentifier and ContextVersion are filled here; this partial response is
        // handed to GetUserContextAsync, and its result is returned as is.
        var response = new ResponseUser
        {
            Id = user.Id,
            UserIdentifier = user.UserIdentifier,
            ContextVersion = user.ContextVersion
        };

        return await _userContextService.GetUserContextAsync(response);
    }
}
