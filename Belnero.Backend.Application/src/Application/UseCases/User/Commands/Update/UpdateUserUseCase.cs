/*
 * Updates the logged-in user's profile from a RequestUser. ValidateBusinessRules loads the stored
 * user by the logged user's email into _userToUpdate. It raises an unprocessable-entity error when
 * the requested email already belongs to someone else. ExecuteCore copies the stored identity
 * fields back into the request and applies the request to the entity. It then hands the entity and
 * its email, company, role and phone collections to the update repository, commits and maps the
 * result. ExecuteCore relies on the _userToUpdate that validation sets.
 */
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.User.Commands.Update;

public class UpdateUserUseCase : UseCaseBase<RequestUser, ResponseUpdateUser>, IUpdateUserUseCase
{
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUnityOfWork _unityOfWork;
    private readonly IUserUpdateResponseMapper _userResponseMapper;
    private readonly ILoggedUser _loggedUser;
    private readonly IUserContextService _userContextService;
    private Domain.Entities.User _userToUpdate = null!;
    

    public UpdateUserUseCase(IUserUpdateOnlyRepository userUpdateOnlyRepository, IUserReadOnlyRepository userReadOnlyRepository, IPasswordEncripter passwordEncripter, IUnityOfWork unityOfWork, IUserUpdateResponseMapper userResponseMapper, ILoggedUser loggedUser, IUserContextService userContextService)
    {
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _userReadOnlyRepository = userReadOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _unityOfWork = unityOfWork;
        _userResponseMapper = userResponseMapper;
        _loggedUser = loggedUser;
        _userContextService = userContextService;
    }

    protected override async Task ValidateBusinessRules(RequestUser request)
    {
        var user = await _loggedUser.User();
        var validationErrors = new List<(string fieldName, string errorMessage)>();
        _userToUpdate = (await _userReadOnlyRepository.GetUserByEmailAsync(user.Email))!;

        // An existing email counts as an error only when it differs from the user's current one.
        // Resubmitting the user's own email passes even though ExistUserByEmailAsync returns true.
        if (await _userReadOnlyRepository.ExistUserByEmailAsync(request.Email) && _userToUpdate.Email != request.Email)
            validationErrors.Add(("Email", "Já existe um usuário com esse e-mail."));
        if (validationErrors.Any())
            throw HttpError.UnprocessableEntity(validationErrors, "Falha na validação");
    }

    protected override async Task<ResponseUpdateUser> ExecuteCore(RequestUser request)
    {
        (request.Id, request.UserIdentifier, request.Password, request.RegisterDate, request.Active, request.ContextVersion) = (_userToUpdate.Id, _userToUpdate.UserIdentifier, _userToUpdate.Password, _userToUpdate.RegisterDate, _userToUpdate.Active, _userToUpdate.ContextVersion + 1);
        // The request already carries the stored Id, UserIdentifier, Password, RegisterDate and
        // Active values, so applying it keeps those fields unchanged. ContextVersion goes up by
        // one, for example from 2 to 3.
        _userToUpdate.ApplyFromRequestUser(request);

        // The logged user is passed to Update together with the entity.
        var user = await _loggedUser.User();
        if (_userToUpdate != null)
        {
            _userUpdateOnlyRepository.Update(_userToUpdate, user);
        }
        // Each child collection goes to its own repository update only when it is not null.
        if (_userToUpdate.UserEmails != null)
        {
            _userUpdateOnlyRepository.UpdateEmails(_userToUpdate);
        }
        if (_userToUpdate.UserCompanies != null)
        {
            _userUpdateOnlyRepository.UpdateCompanies(_userToUpdate);
        }
        if (_userToUpdate.UserRoles != null)
        {
            _userUpdateOnlyRepository.UpdateRoles(_userToUpdate);
        }
        if (_userToUpdate.UserPhones != null)
        {
            _userUpdateOnlyRepository.UpdatePhones(_userToUpdate);
        }
        // All the repository updates are committed together in this one call.
        await _unityOfWork.CommitAsync();
        return _userResponseMapper.Map(_userToUpdate, "Alteração realizada com sucesso!");
    }

    
}
