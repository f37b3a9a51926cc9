/*
 * Accepts a user invitation by setting the invited user's password. ValidateBusinessRules first
 * collects input errors for the token, the password length and the confirmation. Only when those
 * pass does it hash the token with RegisterAdminUseCase.HashToken and look the user up by that
 * hash, rejecting missing, expired or already accepted invitations. ExecuteCore stores the hashed
 * password, activates the user, marks the invitation accepted, clears the token hash and expiry,
 * increments ContextVersion and commits. The found user is kept in _user between the two steps.
 */
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.Invitation;

public sealed class ConfirmUserInvitationUseCase : UseCaseBase<RequestConfirmUserInvitation, ResponseUserInvitation>, IConfirmUserInvitationUseCase
{
    private const long ActiveStatusId = 1;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUnityOfWork _unityOfWork;
    private Domain.Entities.User? _user;

    public ConfirmUserInvitationUseCase(
        IUserReadOnlyRepository userReadOnlyRepository,
        IPasswordEncripter passwordEncripter,
        IUnityOfWork unityOfWork)
    {
        _userReadOnlyRepository = userReadOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _unityOfWork = unityOfWork;
    }

    protected override async Task ValidateBusinessRules(RequestConfirmUserInvitation request)
    {
        var errors = new List<(string Field, string Message)>();

        if (string.IsNullOrWhiteSpace(request.Token))
        {
            errors.Add(("Token", "Convite invalido."));
        }

        // Minimum length is 8: "abc1234" (7 characters) fails and "abc12345" passes; blank or null
        // also fails.
        if (string.IsNullOrWhiteSpace(request.Password) || request.Password.Length < 8)
        {
            errors.Add(("Password", "A senha deve conter no minimo 8 caracteres."));
        }

        // Compared as plain strings, so null matching null passes this check, but that case is
        // already caught by the length check above.
        if (request.Password != request.ConfirmPassword)
        {
            errors.Add(("ConfirmPassword", "A confirmacao da senha nao confere."));
        }

        // The repository lookup is skipped when input already failed, so a bad request reports all
        // its input errors without a database call.
        if (errors.Count == 0)
        {
            var tokenHash = RegisterAdminUseCase.HashToken(request.Token);
            _user = await _userReadOnlyRepository.GetUserByInvitationTokenHashAsync(tokenHash);

            // Expiry is inclusive, so an invitation expiring exactly now is rejected. A null
            // InvitationExpiresAt makes the comparison false, so such a user is not treated as
            // expired by this line.
            if (_user is null || _user.InvitationExpiresAt <= DateTimeOffset.UtcNow || _user.InvitationAcceptedAt is not null)
            {
                errors.Add(("Token", "Convite invalido ou expirado."));
            }
        }

        if (errors.Count > 0)
        {
            throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
        }
    }

    protected override async Task<ResponseUserInvitation> ExecuteCore(RequestConfirmUserInvitation request)
    {
        var user = _user!;
        user.Password = _passwordEncripter.EncryptSHA512(request.Password);
        user.Active = true;
        user.IdStatus = ActiveStatusId;
        user.InvitationAcceptedAt = DateTimeOffset.UtcNow;
        // Clearing the hash means a later lookup with the same token finds no user, so the
        // invitation cannot be confirmed twice.
        user.InvitationTokenHash = null;
        user.InvitationExpiresAt = null;
        user.ContextVersion++;

        await _unityOfWork.CommitAsync();

        return new ResponseUserInvitation
        {
            Name = user.Name,
            Email = user.Email,
            IsValid = true
        };
    }
}
