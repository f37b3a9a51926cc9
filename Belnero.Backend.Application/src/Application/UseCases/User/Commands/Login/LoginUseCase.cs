/*
 * Logs a user in by email and password. ValidateBusinessRules hashes the password with SHA-512 and
 * asks the repository for a user matching both the email and the hash, failing with unauthorized
 * otherwise. ExecuteCore copies that user into a ResponseUser, enriches it through
 * IUserContextService, and passes it through the register response mapper. The found user is kept
 * in _authenticatedUser between the two steps.
 */
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.Login;

public class LoginUseCase : UseCaseBase<RequestLogin, ResponseUser>, ILoginUseCase
{
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUserRegisterResponseMapper _userResponseMapper;
    private readonly ILoggedUser _loggedUser;
    private readonly IUserContextService _userContextService;
    private Domain.Entities.User? _authenticatedUser;

    public LoginUseCase(
        IUserReadOnlyRepository userReadOnlyRepository,
        IPasswordEncripter passwordEncripter,
        IUserRegisterResponseMapper userResponseMapper,
        ILoggedUser loggedUser,
        IUserContextService userContextService)
    {
        _userReadOnlyRepository = userReadOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _userResponseMapper = userResponseMapper;
        _loggedUser = loggedUser;
        _userContextService = userContextService;
    }

    protected override async Task ValidateBusinessRules(RequestLogin request)
    {
        // The request's Password is overwritten with its hash, so it no longer holds the plain
        // text after this line.
        request.Password = _passwordEncripter.EncryptSHA512(request.Password);

        _authenticatedUser = await _userReadOnlyRepository.ValidateLoginUserAsync(request.Email, request.Password);
        if (_authenticatedUser is null)
        {
            // One message covers both an unknown email and a wrong password.
            throw HttpError.Unauthorized("E-mail ou senha inv\u00E1lidos.");
        }
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestLogin request)
    {
        var response = new ResponseUser();

        // Relies on ValidateBusinessRules having set _authenticatedUser on this instance.
        response.ApplyToUser(_authenticatedUser!);

        var contextualized = await _userContextService.GetUserContextAsync(response);

        return _userResponseMapper.Map(contextualized);
    }
}
