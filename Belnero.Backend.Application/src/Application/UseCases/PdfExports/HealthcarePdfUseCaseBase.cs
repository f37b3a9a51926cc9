/*
 * Shared base for PDF exports of one clinical encounter. ValidateBusinessRules resolves the
 * current company through the payslip export's helper and loads the encounter for it, throwing not
 * found when none comes back. ExecuteCore then hands that encounter to the subclass's BuildResult.
 * Subclasses can start from BaseEncounterDocument and append their own sections.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public abstract class HealthcarePdfUseCaseBase : UseCaseBase<long, PdfExportResult>
{
    private readonly ILoggedUser _loggedUser;
    private readonly IHealthcareRepository _repository;
    private long _companyId;
    private HealthcareClinicalEncounter _encounter;

    protected HealthcarePdfUseCaseBase(ILoggedUser loggedUser, IHealthcareRepository repository)
    {
        _loggedUser = loggedUser;
        _repository = repository;
    }

    protected override async Task ValidateBusinessRules(long request)
    {
        _companyId = await ExportPayrollPayslipPdfUseCase.CurrentCompany(_loggedUser);
        _encounter = await _repository.GetEncounterAsync(request, _companyId);
        if (_encounter is null) throw HttpError.NotFound("Atendimento nao encontrado.");
    }

    protected override Task<PdfExportResult> ExecuteCore(long request) =>
        Task.FromResult(BuildResult(_encounter));

    /// <summary>
    /// Related entities are read with ?. so a missing patient, provider or template prints as "-"
    /// instead of throwing.
    /// </summary>
    protected static SimplePdfBuilder BaseEncounterDocument(HealthcareClinicalEncounter encounter, string title) =>
        new SimplePdfBuilder()
            .Title(title)
            .Row("Paciente", encounter.Patient?.FullName)
            .Row("Data do atendimento", encounter.EncounterDate)
            .Row("Tipo", encounter.EncounterType)
            .Row("Status", encounter.Status)
            .Row("Profissional", encounter.ProviderUser?.Name)
            .Row("Modelo clinico", encounter.Template?.Name);

    /// <summary>
    /// Receives the encounter loaded by ValidateBusinessRules.
    /// </summary>
    protected abstract PdfExportResult BuildResult(HealthcareClinicalEncounter encounter);
}
