/*
 * Registers a new user from a RequestUser. ValidateBusinessRules collects errors and throws an
 * unprocessable-entity error when a user with the request's email already exists. ExecuteCore then
 * fills the entity from the request and stores the password encrypter's output instead of the
 * plain password. It also assigns a fresh GUID identifier, the UTC registration date and a status,
 * adds the entity and commits. The saved entity is copied into a ResponseUser, passed through the
 * user context service and mapped to the returned response.
 */
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Application.Services.Cache;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Security.Cryptography;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Microsoft.AspNetCore.Http;

namespace Belnero.Backend.Application.UseCases.User.Commands.Register;

public class RegisterUserUseCase : UseCaseBase<RequestUser, ResponseUser>, IRegisterUserUseCase
{
     /// <summary>
     /// Status id used when the request carries no positive StatusId.
     /// </summary>
     private const long ActiveStatusId = 1;

    private readonly IUserWriteOnlyRepository _userWriteOnlyRepository;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IPasswordEncripter _passwordEncripter;
    private readonly IUnityOfWork _unityOfWork;
    private readonly IUserRegisterResponseMapper _userResponseMapper;
    private readonly IUserContextService _userContextService;
    private readonly IUserUpdateOnlyRepository _userUpdateOnlyRepository;

    /// <summary>
    /// Entity that ExecuteCore fills and persists. It is created once with the instance, not on
    /// each call.
    /// </summary>
    private Domain.Entities.User _newUser = new Domain.Entities.User();

    public RegisterUserUseCase(IUserWriteOnlyRepository userWriteOnlyRepository,
        IUserReadOnlyRepository userReadOnlyRepository,
        IPasswordEncripter passwordEncripter, IUnityOfWork unityOfWork,
        IUserRegisterResponseMapper userResponseMapper, IUserContextService userContextService, IUserUpdateOnlyRepository userUpdateOnlyRepository)
    {
        _userWriteOnlyRepository = userWriteOnlyRepository;
        _userReadOnlyRepository = userReadOnlyRepository;
        _passwordEncripter = passwordEncripter;
        _unityOfWork = unityOfWork;
        _userResponseMapper = userResponseMapper;
        _userContextService = userContextService;
        _userUpdateOnlyRepository = userUpdateOnlyRepository;
    }
    

    protected override async Task ValidateBusinessRules(RequestUser request)
    {
        // Errors are gathered as (field, message) pairs so several could go out in one exception,
        // though only the email rule adds one here.
        var validationErrors = new List<(string fieldName, string errorMessage)>();
        if (await _userReadOnlyRepository.ExistUserByEmailAsync(request.Email))
        {
            validationErrors.Add(("Email", ResourceMessageException.USER_ALREADY_EXISTS));
        }
        if (validationErrors.Any())
            throw HttpError.UnprocessableEntity(validationErrors, "Falha na validação");
    }

    protected override async Task<ResponseUser> ExecuteCore(RequestUser request)
    {
        _newUser.ApplyFromRequestUser(request);
        _newUser.Password = _passwordEncripter.EncryptSHA512(request.Password);
        _newUser.UserIdentifier = Guid.NewGuid();
        _newUser.RegisterDate = DateTime.UtcNow;
        // Example: a StatusId of 3 is kept, while 0 or a negative value falls back to
        // ActiveStatusId (1).
        _newUser.IdStatus = request.StatusId > 0 ? request.StatusId : ActiveStatusId;

        await _userWriteOnlyRepository.AddAsync(_newUser);

        // The commit runs before the response is assembled, so a failure here throws before any
        // response exists.
        await _unityOfWork.CommitAsync();

        var responseUser = new ResponseUser();
        responseUser.ApplyToUser(_newUser);
        
        // The context service receives the basic response and returns the user with its context,
        // which the mapper turns into the final response.
        var responseUserAndCompany = await _userContextService.GetUserContextAsync(responseUser);

        return _userResponseMapper.Map(responseUserAndCompany);

    }
}
