/*
 * Looks up an invitation by its raw token and returns the invited name and email without writing
 * anything. The token is hashed with RegisterAdminUseCase.HashToken, the same way
 * ConfirmUserInvitationUseCase does, so both find the same user.
 */
using Belnero.Backend.Application.UseCases.Admin.Commands.Register;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Response.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.Invitation;

public sealed class GetUserInvitationUseCase : UseCaseBase<string, ResponseUserInvitation>, IGetUserInvitationUseCase
{
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;

    public GetUserInvitationUseCase(IUserReadOnlyRepository userReadOnlyRepository)
    {
        _userReadOnlyRepository = userReadOnlyRepository;
    }

    protected override Task ValidateBusinessRules(string token)
    {
        if (string.IsNullOrWhiteSpace(token))
        {
            throw HttpError.UnprocessableEntity(new List<(string Field, string Message)> { ("Token", "Convite invalido.") }, "Falha na validacao");
        }

        return Task.CompletedTask;
    }

    protected override async Task<ResponseUserInvitation> ExecuteCore(string token)
    {
        var tokenHash = RegisterAdminUseCase.HashToken(token);
        var user = await _userReadOnlyRepository.GetUserByInvitationTokenHashAsync(tokenHash);

        // Applies the same rule as confirmation: a missing user, an expiry at or before now, or an
        // accepted invitation all produce one generic token error, so the caller cannot tell which
        // case applied.
        if (user is null || user.InvitationExpiresAt <= DateTimeOffset.UtcNow || user.InvitationAcceptedAt is not null)
        {
            throw HttpError.UnprocessableEntity(new List<(string Field, string Message)> { ("Token", "Convite invalido ou expirado.") }, "Falha na validacao");
        }

        return new ResponseUserInvitation
        {
            Name = user.Name,
            Email = user.Email,
            IsValid = true
        };
    }
}
