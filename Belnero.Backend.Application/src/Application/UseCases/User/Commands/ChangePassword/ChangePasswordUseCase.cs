/*
 * Changes the signed-in user's password in two steps. ValidateBusinessRules loads the user by the
 * logged user's email, hashes both the old and the new password from the request with SHA-512, and
 * checks them against the stored hash. ExecuteCore then saves the user through the update
 * repository and commits. The loaded user is kept in _userToUpdate between the two steps, so
 * ExecuteCore must run only after ValidateBusinessRules has succeeded on the same instance. A
 * wrong old password and an unchanged new password are collected and reported together in one
 * unprocessable-entity error.
 */
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.ChangePassword;

public class ChangePasswordUseCase : UseCaseBase<RequestChangePassword, ResponseUpdateUser>, IChangePasswordUseCase
{
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUserUpdateResponseMapper _userResponseMapper;
    private readonly ILoggedUser _loggedUser;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;
    /// <summary>
    /// Set by ValidateBusinessRules, with the new hash already assigned; ExecuteCore reads it with
    /// the null-forgiving operator.
    /// </summary>
    private Domain.Entities.User? _userToUpdate;

    public ChangePasswordUseCase(
        IUserReadOnlyRepository userReadOnlyRepository,
        IPasswordEncripter passwordEncripter,
        IUserUpdateResponseMapper userResponseMapper,
        ILoggedUser loggedUser,
        IUserUpdateOnlyRepository userUpdateOnlyRepository,
        IUnityOfWork unityOfWork)
    {
        _userReadOnlyRepository = userReadOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _userResponseMapper = userResponseMapper;
        _loggedUser = loggedUser;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestChangePassword request)
    {
        var loggedUser = await _loggedUser.User();
        var errors = new List<(string Field, string Message)>();

        _userToUpdate = await _userReadOnlyRepository.GetUserByEmailAsync(loggedUser.Email)
            ?? throw HttpError.NotFound("Usu\u00E1rio autenticado n\u00E3o encontrado.");

        // Hashing overwrites the request's own fields, so from here on request.Password and
        // request.NewPassword hold hashes, not plain text. The comparisons below work because the
        // stored Password is a hash of the same kind.
        request.NewPassword = _passwordEncripter.EncryptSHA512(request.NewPassword);
        request.Password = _passwordEncripter.EncryptSHA512(request.Password);

        if (request.Password != _userToUpdate.Password)
        {
            errors.Add((nameof(request.Password), "A senha antiga \u00E9 inv\u00E1lida."));
        }

        // The new hash is compared against the current stored hash. For example, if the old and
        // new password are both "abc12345", the hashes are equal and this error is added, possibly
        // alongside the one above.
        if (request.NewPassword == _userToUpdate.Password)
        {
            errors.Add((nameof(request.NewPassword), "A nova senha deve ser diferente da senha antiga."));
        }

        if (errors.Any())
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na valida\u00E7\u00E3o.");
        }

        // Assigned only after every check passes, so a failed validation leaves the entity's
        // password untouched.
        _userToUpdate.Password = request.NewPassword;
    }

    protected override async Task<ResponseUpdateUser> ExecuteCore(RequestChangePassword request)
    {
        var loggedUser = await _loggedUser.User();

        // The logged user is passed to Update as a second argument, next to the entity being
        // changed.
        _userUpdateOnlyRepository.Update(_userToUpdate!, loggedUser);
        await _unityOfWork.CommitAsync();

        return _userResponseMapper.Map(_userToUpdate!, "Altera\u00E7\u00E3o realizada com sucesso!");
    }
}
