/*
 * Creates or updates a clinical encounter for a patient of the logged user's company.
 * ValidateBusinessRules checks that the patient exists, that any appointment belongs to that same
 * patient, that any template exists, that the template payload is JSON, and that an update targets
 * an existing encounter. It then throws all errors at once. ExecuteCore fills the entity, applying
 * defaults, and saves it in one commit.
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

public sealed class SaveHealthcareClinicalEncounterUseCase(ILoggedUser loggedUser, IHealthcareRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestHealthcareClinicalEncounter, ResponseHealthcareClinicalEncounter>, ISaveHealthcareClinicalEncounterUseCase
{
    private long _companyId;
    private HealthcareClinicalEncounter? _existing;

    protected override async Task ValidateBusinessRules(RequestHealthcareClinicalEncounter request)
    {
        _companyId = await ListHealthcareBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (await repository.GetPatientAsync(request.PatientId, _companyId) is null) errors.Add(("PatientId", "Paciente nao encontrado."));
        // A missing appointment yields a null PatientId, which never equals request.PatientId. So
        // an unknown appointment and another patient's appointment raise the same error.
        if (request.AppointmentId.HasValue && (await repository.GetAppointmentAsync(request.AppointmentId.Value, _companyId))?.PatientId != request.PatientId)
            errors.Add(("AppointmentId", "Agendamento nao encontrado para este paciente."));
        if (request.TemplateId.HasValue && await repository.GetTemplateAsync(request.TemplateId.Value, _companyId) is null)
            errors.Add(("TemplateId", "Modelo clinico nao encontrado."));
        // Empty payloads pass, because IsJson accepts null or whitespace.
        if (!ListHealthcareBoardUseCase.IsJson(request.TemplatePayloadJson))
            errors.Add(("TemplatePayloadJson", "Dados do modelo clinico devem ser um JSON valido."));
        // A positive Id must match an encounter in this company; otherwise _existing stays null
        // and a new encounter is created.
        if (request.Id > 0 && (_existing = await repository.GetEncounterAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Atendimento nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseHealthcareClinicalEncounter> ExecuteCore(RequestHealthcareClinicalEncounter request)
    {
        var encounter = _existing ?? new HealthcareClinicalEncounter { CompanyId = _companyId };
        encounter.PatientId = request.PatientId;
        encounter.AppointmentId = request.AppointmentId;
        encounter.ProviderUserId = request.ProviderUserId;
        encounter.TemplateId = request.TemplateId;
        // A default EncounterDate means none was sent, so the current UTC time is used instead.
        encounter.EncounterDate = ListHealthcareBoardUseCase.EnsureUtc(request.EncounterDate == default ? DateTime.UtcNow : request.EncounterDate)!.Value;
        encounter.EncounterType = ListHealthcareBoardUseCase.NormalizeOrDefault(request.EncounterType, "Consultation");
        // New and updated encounters without a status fall back to "Draft".
        encounter.Status = ListHealthcareBoardUseCase.NormalizeOrDefault(request.Status, "Draft");
        encounter.ChiefComplaint = ListHealthcareBoardUseCase.Normalize(request.ChiefComplaint);
        encounter.Summary = ListHealthcareBoardUseCase.Normalize(request.Summary);
        encounter.Assessment = ListHealthcareBoardUseCase.Normalize(request.Assessment);
        encounter.Plan = ListHealthcareBoardUseCase.Normalize(request.Plan);
        // The payload was checked as JSON during validation before it is normalized and stored
        // here.
        encounter.TemplatePayloadJson = ListHealthcareBoardUseCase.Normalize(request.TemplatePayloadJson);
        encounter.PrivateNotes = ListHealthcareBoardUseCase.Normalize(request.PrivateNotes);
        encounter.SignedAt = ListHealthcareBoardUseCase.EnsureUtc(request.SignedAt);
        if (_existing is null) await repository.AddEncounterAsync(encounter);
        await unityOfWork.CommitAsync();
        return encounter.MapToResponseHealthcareClinicalEncounter();
    }
}
