/*
 * Exports a prescription PDF for one encounter. It adds the encounter's plan and a fixed review
 * note to the shared encounter document, then wraps the result under a file name made from the
 * patient and encounter ids.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class ExportHealthcarePrescriptionPdfUseCase(
    Belnero.Backend.Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Belnero.Backend.Domain.Repositories.Healthcare.IHealthcareRepository repository) : HealthcarePdfUseCaseBase(loggedUser, repository), IExportHealthcarePrescriptionPdfUseCase
{
    protected override PdfExportResult BuildResult(HealthcareClinicalEncounter encounter)
    {
        // The prescription body is the encounter's Plan text, so it holds exactly what was
        // recorded as the plan.
        var pdf = BaseEncounterDocument(encounter, "Receita Medica")
            .Section("Prescricao / Conduta")
            .Text(encounter.Plan)
            .Section("Observacoes")
            .Text("Documento gerado a partir do plano registrado no atendimento. Revisar e assinar conforme regras da clinica.")
            .Build();

        return ExportPayrollPayslipPdfUseCase.Result($"receita-{encounter.PatientId}-{encounter.Id}.pdf", pdf);
    }
}
