/*
 * Creates or updates a clinical template header for the logged user's company; its fields are
 * saved by their own use case. Validation needs a name, a version of at least 1 and, for a
 * positive Id, an existing template. ExecuteCore applies the defaults "General" for specialty and
 * "Consultation" for encounter type, then commits once.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Healthcare;
using Belnero.Shared.Response.Healthcare;

namespace Belnero.Backend.Application.UseCases.Healthcare;

public sealed class SaveHealthcareClinicalTemplateUseCase(ILoggedUser loggedUser, IHealthcareRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestHealthcareClinicalTemplate, ResponseHealthcareClinicalTemplate>, ISaveHealthcareClinicalTemplateUseCase
{
    private long _companyId;
    private HealthcareClinicalTemplate? _existing;

    protected override async Task ValidateBusinessRules(RequestHealthcareClinicalTemplate request)
    {
        _companyId = await ListHealthcareBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.Name)) errors.Add(("Name", "Nome do modelo clinico e obrigatorio."));
        // A version of zero or less is rejected; the value is stored as sent and is not
        // incremented on update.
        if (request.Version < 1) errors.Add(("Version", "Versao deve ser maior ou igual a 1."));
        // For an Id of zero or less the lookup is skipped and a new template is created.
        if (request.Id > 0 && (_existing = await repository.GetTemplateAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Modelo clinico nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseHealthcareClinicalTemplate> ExecuteCore(RequestHealthcareClinicalTemplate request)
    {
        var template = _existing ?? new HealthcareClinicalTemplate { CompanyId = _companyId };
        template.Name = request.Name.Trim();
        template.Specialty = ListHealthcareBoardUseCase.NormalizeOrDefault(request.Specialty, "General");
        template.EncounterType = ListHealthcareBoardUseCase.NormalizeOrDefault(request.EncounterType, "Consultation");
        template.Description = ListHealthcareBoardUseCase.Normalize(request.Description);
        template.Version = request.Version;
        // Only this template's IsDefault is set; this code does not change the flag on other
        // templates.
        template.IsDefault = request.IsDefault;
        if (_existing is null) await repository.AddTemplateAsync(template);
        await unityOfWork.CommitAsync();
        return template.MapToResponseHealthcareClinicalTemplate();
    }
}
