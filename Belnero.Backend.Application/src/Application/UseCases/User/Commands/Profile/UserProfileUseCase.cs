/*
 * Returns the profile of the currently logged user. The user from ILoggedUser is copied into a
 * ResponseUser with ApplyToUser and then passed to IUserContextService. The context service's
 * result is returned directly; unlike login, the register response mapper is not applied.
 */
using FluentValidation;
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Http;
using System;
using System.Threading.Tasks;

namespace Belnero.Backend.Application.UseCases.User.Commands.Profile;

public class UserProfileUseCase : UseCaseBaseWithoutRequest<ResponseUser>, IUserProfileUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IUserContextService _userContextService;
    private readonly IUserRegisterResponseMapper _userResponseMapper;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public UserProfileUseCase(
        ILoggedUser loggedUser,
        IUserContextService userContextService,
        IUserRegisterResponseMapper userRegisterResponseMapper,
        IHttpContextAccessor httpContextAccessor)
    {
        _loggedUser = loggedUser;
        _userContextService = userContextService;
        _userResponseMapper = userRegisterResponseMapper;
        _httpContextAccessor = httpContextAccessor;
    }

    protected override async Task<ResponseUser> ExecuteCore()
    {
        var response = new ResponseUser();
        var user = await _loggedUser.User();

        response.ApplyToUser(user);
        return await _userContextService.GetUserContextAsync(response);
    }
}
