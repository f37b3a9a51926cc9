/*
 * Exports a full encounter record as a PDF. It starts from the shared encounter document and adds
 * an evolution section and the clinical template payload, then wraps the result with a file name
 * built from the patient and encounter ids.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class ExportHealthcareEncounterPdfUseCase(
    Belnero.Backend.Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Belnero.Backend.Domain.Repositories.Healthcare.IHealthcareRepository repository) : HealthcarePdfUseCaseBase(loggedUser, repository), IExportHealthcareEncounterPdfUseCase
{
    protected override PdfExportResult BuildResult(HealthcareClinicalEncounter encounter)
    {
        // Each Row pairs a label with one encounter field, while the template payload JSON is
        // printed as raw text without being parsed.
        var pdf = BaseEncounterDocument(encounter, "Prontuario / Atendimento")
            .Section("Evolucao")
            .Row("Queixa principal", encounter.ChiefComplaint)
            .Row("Resumo", encounter.Summary)
            .Row("Avaliacao", encounter.Assessment)
            .Row("Plano", encounter.Plan)
            .Section("Payload do modelo clinico")
            .Text(encounter.TemplatePayloadJson)
            .Build();

        return ExportPayrollPayslipPdfUseCase.Result($"prontuario-{encounter.PatientId}-{encounter.Id}.pdf", pdf);
    }
}
