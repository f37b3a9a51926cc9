/*
 * Creates or updates a patient record for the logged user's company. ValidateBusinessRules
 * resolves the company, requires a full name and, when Id is positive, loads the existing patient,
 * throwing every error at once. ExecuteCore relies on those stored fields: it copies the request
 * onto the new or existing entity, adds it only when new, and commits.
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

public sealed class SaveHealthcarePatientUseCase(ILoggedUser loggedUser, IHealthcareRepository repository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestHealthcarePatient, ResponseHealthcarePatient>, ISaveHealthcarePatientUseCase
{
    private long _companyId;
    /// <summary>
    /// Null means a new patient; it is set only for a positive Id that exists in this company.
    /// </summary>
    private HealthcarePatient? _existing;

    protected override async Task ValidateBusinessRules(RequestHealthcarePatient request)
    {
        _companyId = await ListHealthcareBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if (string.IsNullOrWhiteSpace(request.FullName)) errors.Add(("FullName", "Nome do paciente e obrigatorio."));
        // Passing the company id to the lookup keeps a patient of another company from being found
        // and edited.
        if (request.Id > 0 && (_existing = await repository.GetPatientAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Paciente nao encontrado."));
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseHealthcarePatient> ExecuteCore(RequestHealthcarePatient request)
    {
        var patient = _existing ?? new HealthcarePatient { CompanyId = _companyId };
        // FullName is trimmed directly because validation rejected null or whitespace names; the
        // optional fields go through Normalize instead.
        patient.FullName = request.FullName.Trim();
        patient.PreferredName = ListHealthcareBoardUseCase.Normalize(request.PreferredName);
        patient.DocumentNumber = ListHealthcareBoardUseCase.Normalize(request.DocumentNumber);
        patient.BirthDate = ListHealthcareBoardUseCase.EnsureUtc(request.BirthDate);
        patient.Gender = ListHealthcareBoardUseCase.Normalize(request.Gender);
        patient.Email = ListHealthcareBoardUseCase.Normalize(request.Email);
        patient.Phone = ListHealthcareBoardUseCase.Normalize(request.Phone);
        patient.InsuranceProvider = ListHealthcareBoardUseCase.Normalize(request.InsuranceProvider);
        patient.InsuranceNumber = ListHealthcareBoardUseCase.Normalize(request.InsuranceNumber);
        patient.EmergencyContactName = ListHealthcareBoardUseCase.Normalize(request.EmergencyContactName);
        patient.EmergencyContactPhone = ListHealthcareBoardUseCase.Normalize(request.EmergencyContactPhone);
        patient.Allergies = ListHealthcareBoardUseCase.Normalize(request.Allergies);
        patient.ClinicalAlerts = ListHealthcareBoardUseCase.Normalize(request.ClinicalAlerts);
        patient.Notes = ListHealthcareBoardUseCase.Normalize(request.Notes);
        // An existing patient is changed in place and saved by the commit, with no separate update
        // call.
        if (_existing is null) await repository.AddPatientAsync(patient);
        await unityOfWork.CommitAsync();
        return patient.MapToResponseHealthcarePatient();
    }
}
