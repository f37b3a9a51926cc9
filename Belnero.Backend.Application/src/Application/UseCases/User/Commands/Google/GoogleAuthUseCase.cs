/*
 * Signs a user in with a Google ID token, creating a local account or linking an existing one.
 * ValidateBusinessRules rejects a blank credential or a missing ClientId, then validates the token
 * against the configured client id, and the hosted domain when one is set. It requires a subject,
 * an email and a verified email. It then looks the user up first by Google subject and then by
 * email, refusing an account already tied to a different subject. ExecuteCore creates or links the
 * user, commits, and returns the user context passed through the register response mapper; the
 * payload and the found user are carried between the steps in fields.
 */
using Google.Apis.Auth;
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.Google;

public sealed class GoogleAuthUseCase : UseCaseBase<RequestGoogleAuth, ResponseUser>, IGoogleAuthUseCase
{
    /// <summary>
    /// Written to IdStatus on users created through Google sign-in.
    /// </summary>
    private const long ActiveStatusId = 1;

    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IUserWriteOnlyRepository _userWriteOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUnityOfWork _unityOfWork;
    private readonly IUserRegisterResponseMapper _userResponseMapper;
    private readonly IUserContextService _userContextService;
    private readonly GoogleAuthOptions _options;
    private GoogleJsonWebSignature.Payload? _payload;
    private Domain.Entities.User? _user;

    public GoogleAuthUseCase(
        IUserReadOnlyRepository userReadOnlyRepository,
        IUserWriteOnlyRepository userWriteOnlyRepository,
        IPasswordEncripter passwordEncripter,
        IUnityOfWork unityOfWork,
        IUserRegisterResponseMapper userResponseMapper,
        IUserContextService userContextService,
        IOptions<GoogleAuthOptions> options)
    {
        _userReadOnlyRepository = userReadOnlyRepository;
        _userWriteOnlyRepository = userWriteOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _unityOfWork = unityOfWork;
        _userResponseMapper = userResponseMapper;
        _userContextService = userContextService;
        _options = options.Value;
    }

    protected override async Task ValidateBusinessRules(RequestGoogleAuth request)
    {
        if (string.IsNullOrWhiteSpace(request.Credential))
        {
            throw HttpError.Unauthorized("Credencial Google nao informada.");
        }

        // Checked before the token, so a missing configuration is reported as an unavailable
        // service rather than as a bad credential.
        if (string.IsNullOrWhiteSpace(_options.ClientId))
        {
            throw HttpError.ServiceUnavailable("Login Google nao configurado.");
        }

        try
        {
            // A blank HostedDomain becomes null, so no hosted-domain restriction is applied during
            // validation.
            var settings = new GoogleJsonWebSignature.ValidationSettings
            {
                Audience = new[] { _options.ClientId },
                HostedDomain = String.IsNullOrWhiteSpace(_options.HostedDomain) ? null : _options.HostedDomain
            };

            _payload = await GoogleJsonWebSignature.ValidateAsync(request.Credential, settings);
        }
        catch (InvalidJwtException)
        {
            throw HttpError.Unauthorized("Credencial Google invalida.");
        }

        if (String.IsNullOrWhiteSpace(_payload.Subject) || String.IsNullOrWhiteSpace(_payload.Email))
        {
            throw HttpError.Unauthorized("Credencial Google sem identificacao de usuario.");
        }

        if (!_payload.EmailVerified)
        {
            throw HttpError.Unauthorized("E-mail Google nao verificado.");
        }

        _user = await _userReadOnlyRepository.GetUserByGoogleSubjectAsync(_payload.Subject);
        // The email lookup runs only when no user has this subject, so a subject match takes
        // precedence over an email match.
        _user ??= await _userReadOnlyRepository.GetUserByEmailForExternalAuthAsync(_payload.Email);

        // Stops the email fallback from taking over an account bound to another Google subject; a
        // user with no GoogleSubject yet can still be linked. The ordinal comparison makes subject
        // matching case-sensitive.
        if (_user is not null && !String.IsNullOrWhiteSpace(_user.GoogleSubject) && !String.Equals(_user.GoogleSubject, _payload.Subject, StringComparison.Ordinal))
        {
            throw HttpError.Conflict("Este e-mail ja esta vinculado a outra conta Google.");
        }
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestGoogleAuth request)
    {
        var payload = _payload!;
        var user = _user;

        if (user is null)
        {
            user = CreateGoogleUser(payload);
            await _userWriteOnlyRepository.AddAsync(user);
        }
        else
        {
            LinkGoogleAccount(user, payload);
        }

        // A single commit covers both the insert of a new user and the field changes on a linked
        // one.
        await _unityOfWork.CommitAsync();

        var response = new ResponseUser();
        response.ApplyToUser(user!);

        var contextualized = await _userContextService.GetUserContextAsync(response);

        return _userResponseMapper.Map(contextualized);
    }

    private Domain.Entities.User CreateGoogleUser(GoogleJsonWebSignature.Payload payload)
    {
        // The password hash is built from the subject and a fresh GUID, so it is not derived from
        // anything the user supplies. The name falls back to the email when Google gives none, and
        // UserIdentifier is a separate new GUID.
        return new Domain.Entities.User
        {
            Name = String.IsNullOrWhiteSpace(payload.Name) ? payload.Email : payload.Name,
            Email = payload.Email,
            Password = _passwordEncripter.EncryptSHA512($"google:{payload.Subject}:{Guid.NewGuid():N}"),
            UserIdentifier = Guid.NewGuid(),
            RegisterDate = DateTimeOffset.UtcNow,
            IdStatus = ActiveStatusId,
            Active = true,
            GoogleSubject = payload.Subject,
            GooglePictureUrl = payload.Picture,
            GoogleLinkedAt = DateTimeOffset.UtcNow
        };
    }

    private static void LinkGoogleAccount(Domain.Entities.User user, GoogleJsonWebSignature.Payload payload)
    {
        user.GoogleSubject = payload.Subject;
        user.GooglePictureUrl = payload.Picture;
        // ??= keeps the first link time across later sign-ins, while subject and picture are
        // overwritten every time.
        user.GoogleLinkedAt ??= DateTimeOffset.UtcNow;
    }
}
