/*
 * Declares storage for healthcare patients, appointments, clinical templates with their fields,
 * and clinical encounters. Every kind has an async add, a synchronous update, and a get by id plus
 * company id that returns null when absent. All of them except template fields also have a list by
 * company.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Healthcare;

public interface IHealthcareRepository
{
    Task<IList<HealthcarePatient>> ListPatientsAsync(long companyId, CancellationToken ct = default);
    Task<HealthcarePatient?> GetPatientAsync(long id, long companyId, CancellationToken ct = default);
    Task AddPatientAsync(HealthcarePatient patient, CancellationToken ct = default);
    void UpdatePatient(HealthcarePatient patient);

    Task<IList<HealthcareAppointment>> ListAppointmentsAsync(long companyId, CancellationToken ct = default);
    Task<HealthcareAppointment?> GetAppointmentAsync(long id, long companyId, CancellationToken ct = default);
    Task AddAppointmentAsync(HealthcareAppointment appointment, CancellationToken ct = default);
    void UpdateAppointment(HealthcareAppointment appointment);

    Task<IList<HealthcareClinicalTemplate>> ListTemplatesAsync(long companyId, CancellationToken ct = default);
    Task<HealthcareClinicalTemplate?> GetTemplateAsync(long id, long companyId, CancellationToken ct = default);
    Task AddTemplateAsync(HealthcareClinicalTemplate template, CancellationToken ct = default);
    void UpdateTemplate(HealthcareClinicalTemplate template);
    /// <summary>
    /// A template field is fetched by its own id with the company id, not through its template; no
    /// list of fields is declared.
    /// </summary>
    Task<HealthcareClinicalTemplateField?> GetTemplateFieldAsync(long id, long companyId, CancellationToken ct = default);
    Task AddTemplateFieldAsync(HealthcareClinicalTemplateField field, CancellationToken ct = default);
    /// <summary>
    /// Synchronous like the other update members, and this interface declares no save member.
    /// </summary>
    void UpdateTemplateField(HealthcareClinicalTemplateField field);

    Task<IList<HealthcareClinicalEncounter>> ListEncountersAsync(long companyId, CancellationToken ct = default);
    Task<HealthcareClinicalEncounter?> GetEncounterAsync(long id, long companyId, CancellationToken ct = default);
    Task AddEncounterAsync(HealthcareClinicalEncounter encounter, CancellationToken ct = default);
    void UpdateEncounter(HealthcareClinicalEncounter encounter);
}
