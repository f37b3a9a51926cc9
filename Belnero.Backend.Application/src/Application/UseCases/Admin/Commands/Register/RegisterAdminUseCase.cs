/*
 * Invites a new user. Validation rejects an email already used by another user with 422.
 * ExecuteCore creates an inactive user in pending status with a random password and a one-time
 * token, assigns roles, and links the caller's current company and job when the caller has a
 * company. It commits, emails an invitation link with the plain token, and returns the new user's
 * built context. Only the SHA-256 hash of the token is stored, and the invitation expires after
 * InvitationDays.
 */
using System.Security.Cryptography;
using System.Text;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.Domain.Services.Email;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.Extensions.Configuration;

namespace Belnero.Backend.Application.UseCases.Admin.Commands.Register;

public sealed class RegisterAdminUseCase(
    IUserReadOnlyRepository userReadOnlyRepository,
    IUserWriteOnlyRepository userWriteOnlyRepository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IPasswordEncripter passwordEncripter,
    IUnityOfWork unityOfWork,
    ILoggedUser loggedUser,
    IEmailSender emailSender,
    IConfiguration configuration) : UseCaseBase<RequestAdminUser, ResponseUser>, IRegisterAdminUseCase
{
    private const long PendingStatusId = 3;
    private const long DefaultJobId = 1;
    /// <summary>
    /// Internal, so other code in the assembly can use the same lifetime; an invite made at 10:00
    /// UTC on the 1st expires at 10:00 UTC on the 8th.
    /// </summary>
    internal const int InvitationDays = 7;

    /// <summary>
    /// Public so that code checking an invitation can hash the incoming token the same way and
    /// compare it with the stored hash; the output is 64 lowercase hex characters.
    /// </summary>
    public static string HashToken(string token) =>
        Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(token)));

    protected override async Task ValidateBusinessRules(RequestAdminUser request)
    {
        if (await userReadOnlyRepository.ExistAnotherUserByEmailAsync(request.Email, Guid.Empty))
            throw HttpError.UnprocessableEntity("Email", "Já existe um usuário com esse e-mail.", "Falha na validação");
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestAdminUser request)
    {
        var caller = await loggedUser.User();
        // 32 random bytes become a 64-character lowercase hex token; this plain value exists only
        // in the emailed link.
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));
        var user = new Domain.Entities.User
        {
            Name = request.Name,
            Email = request.Email,
            Password = passwordEncripter.EncryptSHA512(Guid.NewGuid().ToString("N")),
            UserIdentifier = Guid.NewGuid(),
            Active = false,
            IdStatus = PendingStatusId,
            CurrentCompanyId = caller.CurrentCompanyId,
            JobId = request.JobId,
            InvitationTokenHash = HashToken(token),
            InvitationExpiresAt = DateTimeOffset.UtcNow.AddDays(InvitationDays)
        };

        await userWriteOnlyRepository.AddAsync(user);
        // Roles are replaced before the commit so the user and the role links are saved together.
        userUpdateOnlyRepository.ReplaceRoles(user, request.RoleIds);
        if (caller.CurrentCompanyId is long companyId)
            await userUpdateOnlyRepository.ReplaceCompanyJobAsync(user.Id, companyId, request.JobId ?? DefaultJobId);
        // The commit comes before the email is sent, so if sending fails the user and the token
        // hash stay saved.
        await unityOfWork.CommitAsync();

        await emailSender.SendUserInvitationAsync(user.Email, user.Name,
            $"{configuration["Settings:FrontendBaseUrl"]}/convite?token={token}");

        return await userReadOnlyRepository.BuildUserContextAsync(user.UserIdentifier);
    }
}
