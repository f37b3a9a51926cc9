/*
 * Builds a medical-certificate PDF for one clinical encounter. BuildResult starts from the shared
 * encounter document, adds a declaration with the patient name and visit date plus the encounter's
 * assessment, and wraps the result under a file name.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class ExportHealthcareCertificatePdfUseCase(
    Belnero.Backend.Domain.Services.LoggedUser.ILoggedUser loggedUser,
    Belnero.Backend.Domain.Repositories.Healthcare.IHealthcareRepository repository) : HealthcarePdfUseCaseBase(loggedUser, repository), IExportHealthcareCertificatePdfUseCase
{
    protected override PdfExportResult BuildResult(HealthcareClinicalEncounter encounter)
    {
        // Uses the literal "Paciente" when no patient is loaded or the name is null.
        var patientName = encounter.Patient?.FullName ?? "Paciente";
        // The "/" in this format becomes the current culture's date separator.
        var date = encounter.EncounterDate.ToString("dd/MM/yyyy");
        var pdf = BaseEncounterDocument(encounter, "Atestado Medico")
            .Section("Declaracao")
            .Text($"Atesto, para os devidos fins, que {patientName} foi atendido(a) em {date}.")
            .Text("As informacoes de afastamento, CID e observacoes especificas devem ser complementadas pelo profissional responsavel antes da assinatura.")
            .Section("Observacoes clinicas")
            .Text(encounter.Assessment)
            .Build();

        // Patient and encounter ids keep each encounter's file name distinct.
        return ExportPayrollPayslipPdfUseCase.Result($"atestado-{encounter.PatientId}-{encounter.Id}.pdf", pdf);
    }
}
