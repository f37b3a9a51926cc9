/*
 * Reads and stages writes for healthcare patients, appointments, clinical templates with their
 * fields, and clinical encounters, all on one injected PartnerWordDbContext. Every query filters
 * by CompanyId and Active, so foreign-company or deactivated rows act as missing. List methods
 * return untracked data, while Get methods return tracked entities. Changes to those entities,
 * like the ones staged by Add and Update, are written only when SaveChangesAsync runs on the same
 * context. Related data is loaded selectively: templates always carry their fields, but encounters
 * carry their patient, provider and template only when fetched one at a time.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories;

public sealed class HealthcareRepository(PartnerWordDbContext dbContext) : IHealthcareRepository
{
    private readonly PartnerWordDbContext _dbContext = dbContext;

    public async Task<IList<HealthcarePatient>> ListPatientsAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcarePatient>().AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.FullName)
            .ToListAsync(ct);

    public Task<HealthcarePatient?> GetPatientAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<HealthcarePatient>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddPatientAsync(HealthcarePatient patient, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcarePatient>().AddAsync(patient, ct);

    /// <summary>
    /// Marks every property modified, so all mapped columns are overwritten on save.
    /// </summary>
    public void UpdatePatient(HealthcarePatient patient) => _dbContext.Set<HealthcarePatient>().Update(patient);

    public async Task<IList<HealthcareAppointment>> ListAppointmentsAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareAppointment>().AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderByDescending(x => x.ScheduledStart)
            .ToListAsync(ct);

    public Task<HealthcareAppointment?> GetAppointmentAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<HealthcareAppointment>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddAppointmentAsync(HealthcareAppointment appointment, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareAppointment>().AddAsync(appointment, ct);

    public void UpdateAppointment(HealthcareAppointment appointment) => _dbContext.Set<HealthcareAppointment>().Update(appointment);

    /// <summary>
    /// The filtered Include loads only active fields, sorted by DisplayOrder, so a deactivated
    /// field drops out of every template returned here while the template itself stays listed.
    /// </summary>
    public async Task<IList<HealthcareClinicalTemplate>> ListTemplatesAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareClinicalTemplate>().AsNoTracking()
            .Include(x => x.Fields.Where(field => field.Active).OrderBy(field => field.DisplayOrder))
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderBy(x => x.Name)
            .ToListAsync(ct);

    /// <summary>
    /// Uses the same filtered Include as the list, but the query is tracked, so the template and
    /// the fields it loaded can be edited and saved. Inactive fields are not loaded.
    /// </summary>
    public Task<HealthcareClinicalTemplate?> GetTemplateAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<HealthcareClinicalTemplate>()
            .Include(x => x.Fields.Where(field => field.Active).OrderBy(field => field.DisplayOrder))
            .FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddTemplateAsync(HealthcareClinicalTemplate template, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareClinicalTemplate>().AddAsync(template, ct);

    public void UpdateTemplate(HealthcareClinicalTemplate template) => _dbContext.Set<HealthcareClinicalTemplate>().Update(template);

    /// <summary>
    /// Fetches a field on its own. The company and Active checks apply to the field row only, not
    /// to the template that owns it.
    /// </summary>
    public Task<HealthcareClinicalTemplateField?> GetTemplateFieldAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<HealthcareClinicalTemplateField>().FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddTemplateFieldAsync(HealthcareClinicalTemplateField field, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareClinicalTemplateField>().AddAsync(field, ct);

    public void UpdateTemplateField(HealthcareClinicalTemplateField field) => _dbContext.Set<HealthcareClinicalTemplateField>().Update(field);

    /// <summary>
    /// Patient, provider user and template are not included here, so those navigations stay
    /// unloaded on list results; only GetEncounterAsync loads them.
    /// </summary>
    public async Task<IList<HealthcareClinicalEncounter>> ListEncountersAsync(long companyId, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareClinicalEncounter>().AsNoTracking()
            .Where(x => x.CompanyId == companyId && x.Active)
            .OrderByDescending(x => x.EncounterDate)
            .ToListAsync(ct);

    /// <summary>
    /// Loads the three related entities in the same query. The filter checks only the encounter's
    /// company and Active flag, not whether the included patient or template is still active.
    /// </summary>
    public Task<HealthcareClinicalEncounter?> GetEncounterAsync(long id, long companyId, CancellationToken ct = default) =>
        _dbContext.Set<HealthcareClinicalEncounter>()
            .Include(x => x.Patient)
            .Include(x => x.ProviderUser)
            .Include(x => x.Template)
            .FirstOrDefaultAsync(x => x.Id == id && x.CompanyId == companyId && x.Active, ct);

    public async Task AddEncounterAsync(HealthcareClinicalEncounter encounter, CancellationToken ct = default) =>
        await _dbContext.Set<HealthcareClinicalEncounter>().AddAsync(encounter, ct);

    public void UpdateEncounter(HealthcareClinicalEncounter encounter) => _dbContext.Set<HealthcareClinicalEncounter>().Update(encounter);
}
