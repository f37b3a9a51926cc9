/*
 * Updates the logged-in user's own name, email and current company. ValidateBusinessRules loads
 * the user record by the logged user's identifier and keeps it in _userToUpdate. It checks every
 * rule and throws one unprocessable-entity error listing all failures. ExecuteCore writes the
 * trimmed values onto that same loaded entity, increments ContextVersion and commits, so it
 * depends on validation having run first on this instance.
 */
using Belnero.Backend.Application.Helpers.Mapper;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Application.UseCases.User.Commands.Settings;

public sealed class UpdateUserSettingsUseCase : UseCaseBase<RequestUserSettings, ResponseUpdateUser>, IUpdateUserSettingsUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IUserReadOnlyRepository _userReadOnlyRepository;
    private readonly IUnityOfWork _unityOfWork;
    private readonly IUserUpdateResponseMapper _userResponseMapper;
    /// <summary>
    /// Set by ValidateBusinessRules; the null! only silences the nullable warning until then.
    /// </summary>
    private Domain.Entities.User _userToUpdate = null!;

    public UpdateUserSettingsUseCase(ILoggedUser loggedUser, IUserReadOnlyRepository userReadOnlyRepository,
        IUnityOfWork unityOfWork, IUserUpdateResponseMapper userResponseMapper)
    {
        _loggedUser = loggedUser;
        _userReadOnlyRepository = userReadOnlyRepository;
        _unityOfWork = unityOfWork;
        _userResponseMapper = userResponseMapper;
    }

    protected override async Task ValidateBusinessRules(RequestUserSettings request)
    {
        var validationErrors = new List<(string, string)>();
        var loggedUser = await _loggedUser.User();
        // The ! only suppresses the compiler warning, and a missing user is still caught by the
        // null check below.
        _userToUpdate = (await _userReadOnlyRepository.GetUserForUpdateByIdentifierAsync(loggedUser.UserIdentifier))!;

        if (_userToUpdate == null)
            validationErrors.Add(("User", "Usuario logado nao encontrado."));

        if (string.IsNullOrWhiteSpace(request.Name))
            validationErrors.Add(("Name", "O nome e obrigatorio."));

        if (string.IsNullOrWhiteSpace(request.Email))
            validationErrors.Add(("Email", "O e-mail e obrigatorio."));

        // The uniqueness check is skipped when the user is missing or the email is blank, because
        // those cases already produced errors. The trimmed email is compared against users other
        // than this one.
        if (_userToUpdate != null && !string.IsNullOrWhiteSpace(request.Email))
        {
            var emailExists = await _userReadOnlyRepository.ExistAnotherUserByEmailAsync(request.Email.Trim(), _userToUpdate.UserIdentifier);
            if (emailExists)
                validationErrors.Add(("Email", "Ja existe um usuario com esse e-mail."));
        }

        // A chosen company must be one of the user's UserCompanies links; a null CurrentCompanyId
        // skips this check.
        if (_userToUpdate != null && request.CurrentCompanyId.HasValue &&
            !_userToUpdate.UserCompanies.Any(company => company.CompanyId == request.CurrentCompanyId.Value))
        {
            validationErrors.Add(("CurrentCompanyId", "A empresa selecionada nao pertence ao usuario."));
        }

        if (validationErrors.Any())
            throw HttpError.UnprocessableEntity(validationErrors, "Falha na validacao.");
    }

    protected override async Task<ResponseUpdateUser> ExecuteCore(RequestUserSettings request)
    {
        _userToUpdate.Name = request.Name.Trim();
        _userToUpdate.Email = request.Email.Trim();
        // A null value is accepted and clears the current company.
        _userToUpdate.CurrentCompanyId = request.CurrentCompanyId;
        // Raised by one on every settings save, for example from 4 to 5.
        _userToUpdate.ContextVersion += 1;

        // The fields are set directly on the entity loaded during validation, and no repository
        // update call is made before this commit.
        await _unityOfWork.CommitAsync();

        return _userResponseMapper.Map(_userToUpdate, "Configuracoes atualizadas com sucesso.");
    }
}
