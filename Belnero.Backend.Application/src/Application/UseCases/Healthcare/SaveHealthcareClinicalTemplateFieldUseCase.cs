/*
 * Creates or updates one field of a clinical template. Validation requires a key and a label, JSON
 * options, a template that exists in the company, a key not used by another field of that
 * template, and an existing field when Id is positive. ExecuteCore then writes the trimmed values
 * and commits.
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

public sealed class SaveHealthcareClinicalTemplateFieldUseCase(ILoggedUser loggedUser, IHealthcareRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestHealthcareClinicalTemplateField, ResponseHealthcareClinicalTemplateField>, ISaveHealthcareClinicalTemplateFieldUseCase
{
    private long _companyId;
    private HealthcareClinicalTemplateField? _existing;

    protected override async Task ValidateBusinessRules(RequestHealthcareClinicalTemplateField request)
    {
        _companyId = await ListHealthcareBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.FieldKey)) errors.Add(("FieldKey", "Chave do campo e obrigatoria."));
        if (string.IsNullOrWhiteSpace(request.Label)) errors.Add(("Label", "Rotulo do campo e obrigatorio."));
        if (!ListHealthcareBoardUseCase.IsJson(request.OptionsJson)) errors.Add(("OptionsJson", "Opcoes do campo devem ser um JSON valido."));
        var template = await repository.GetTemplateAsync(request.TemplateId, _companyId);
        // When the template is missing, the duplicate-key check is skipped, since there are no
        // fields to compare.
        if (template is null) errors.Add(("TemplateId", "Modelo clinico nao encontrado."));
        else if (template.Fields.Any(x => x.Id != request.Id && x.FieldKey == request.FieldKey?.Trim()))
            errors.Add(("FieldKey", "Ja existe um campo com esta chave no modelo."));
        if (request.Id > 0 && (_existing = await repository.GetTemplateFieldAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Campo do modelo nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseHealthcareClinicalTemplateField> ExecuteCore(RequestHealthcareClinicalTemplateField request)
    {
        var field = _existing ?? new HealthcareClinicalTemplateField { CompanyId = _companyId };
        // The template comes from the request, so an update also moves the field to whichever
        // template the request names.
        field.TemplateId = request.TemplateId;
        // Trim is safe here because validation rejected null or whitespace keys and labels.
        field.FieldKey = request.FieldKey.Trim();
        field.Label = request.Label.Trim();
        field.FieldType = ListHealthcareBoardUseCase.NormalizeOrDefault(request.FieldType, "LongText");
        field.OptionsJson = ListHealthcareBoardUseCase.Normalize(request.OptionsJson);
        field.HelpText = ListHealthcareBoardUseCase.Normalize(request.HelpText);
        field.Required = request.Required;
        field.DisplayOrder = request.DisplayOrder;
        if (_existing is null) await repository.AddTemplateFieldAsync(field);
        await unityOfWork.CommitAsync();
        return field.MapToResponseHealthcareClinicalTemplateField();
    }
}
