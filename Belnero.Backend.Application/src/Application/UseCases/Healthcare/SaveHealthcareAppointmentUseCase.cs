/*
 * Creates or updates a patient appointment and, when asked, bills it as a financial receivable.
 * ValidateBusinessRules resolves the company, loads the patient and any existing appointment into
 * fields, and collects every error before throwing one unprocessable-entity error. ExecuteCore
 * relies on those fields to fill and save the entity. If GenerateReceivable is set and
 * ServiceAmount is above zero, it also upserts the receivable through the finance repository and
 * SaveFinancialReceivableUseCase.ApplyReceivable. The patient loaded during validation supplies
 * the receivable's customer name and document.
 */
using Belnero.Backend.Application.UseCases.Finance;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Finance;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Request.Healthcare;
using Belnero.Shared.Response.Healthcare;

namespace Belnero.Backend.Application.UseCases.Healthcare;

public sealed class SaveHealthcareAppointmentUseCase(ILoggedUser loggedUser, IHealthcareRepository repository, IFinanceRepository financeRepository, IUnityOfWork unityOfWork)
    : UseCaseBase<RequestHealthcareAppointment, ResponseHealthcareAppointment>, ISaveHealthcareAppointmentUseCase
{
    private long _companyId;
    /// <summary>
    /// Set only when the request has a positive Id that exists in this company; null tells
    /// ExecuteCore to create a new appointment.
    /// </summary>
    private HealthcareAppointment? _existing;
    private HealthcarePatient? _patient;

    protected override async Task ValidateBusinessRules(RequestHealthcareAppointment request)
    {
        _companyId = await ListHealthcareBoardUseCase.CurrentCompany(loggedUser);
        var errors = new List<(string, string)>();
        if ((_patient = await repository.GetPatientAsync(request.PatientId, _companyId)) is null) errors.Add(("PatientId", "Paciente nao encontrado."));
        if (request.ScheduledStart == default) errors.Add(("ScheduledStart", "Inicio do agendamento e obrigatorio."));
        // An end equal to the start is allowed: 10:00 to 10:00 passes, while 10:00 to 09:30 fails.
        if (request.ScheduledEnd < request.ScheduledStart) errors.Add(("ScheduledEnd", "Fim do agendamento deve ser maior ou igual ao inicio."));
        if (request.ServiceAmount < 0) errors.Add(("ServiceAmount", "Valor nao pode ser negativo."));
        // With an Id of zero or less the lookup is skipped and _existing stays null, which
        // ExecuteCore reads as a new appointment.
        if (request.Id > 0 && (_existing = await repository.GetAppointmentAsync(request.Id, _companyId)) is null)
            errors.Add(("Id", "Agendamento nao encontrado."));
        // Every check runs before the throw, so one response lists all failing fields.
        if (errors.Any()) throw HttpError.UnprocessableEntity(errors, "Falha na validacao");
    }

    protected override async Task<ResponseHealthcareAppointment> ExecuteCore(RequestHealthcareAppointment request)
    {
        var appointment = _existing ?? new HealthcareAppointment { CompanyId = _companyId };
        appointment.PatientId = request.PatientId;
        appointment.ProviderUserId = request.ProviderUserId;
        // The null-forgiving operator is needed because the helper takes and returns DateTime?,
        // even though the input here is a plain DateTime.
        appointment.ScheduledStart = ListHealthcareBoardUseCase.EnsureUtc(request.ScheduledStart)!.Value;
        appointment.ScheduledEnd = ListHealthcareBoardUseCase.EnsureUtc(request.ScheduledEnd)!.Value;
        appointment.AppointmentType = ListHealthcareBoardUseCase.NormalizeOrDefault(request.AppointmentType, "Consultation");
        appointment.Status = ListHealthcareBoardUseCase.NormalizeOrDefault(request.Status, "Scheduled");
        appointment.Specialty = ListHealthcareBoardUseCase.Normalize(request.Specialty);
        appointment.LocationOrLink = ListHealthcareBoardUseCase.Normalize(request.LocationOrLink);
        appointment.Reason = ListHealthcareBoardUseCase.Normalize(request.Reason);
        appointment.Notes = ListHealthcareBoardUseCase.Normalize(request.Notes);
        appointment.ServiceAmount = request.ServiceAmount;
        appointment.GenerateReceivable = request.GenerateReceivable;
        appointment.ReceivableDueDate = ListHealthcareBoardUseCase.EnsureUtc(request.ReceivableDueDate);
        if (_existing is null) await repository.AddAppointmentAsync(appointment);
        // Committing before the receivable step gives a new appointment its stored Id, which the
        // receivable uses as SourceId and in its number.
        await unityOfWork.CommitAsync();
        // The comparison is false when ServiceAmount is null, which keeps the later .Value read
        // from failing. Turning billing off or setting the amount to zero leaves any earlier
        // receivable as it was.
        if (appointment.GenerateReceivable && appointment.ServiceAmount > 0)
        {
            await UpsertAppointmentReceivable(appointment);
            // This second commit saves the FinancialReceivableId that UpsertAppointmentReceivable
            // writes on the appointment.
            await unityOfWork.CommitAsync();
        }

        return appointment.MapToResponseHealthcareAppointment();
    }

    /// <summary>
    /// Creates or refreshes the appointment's receivable, found by source type and appointment id,
    /// the way a service order bills its receivable.
    /// </summary>
    private async Task UpsertAppointmentReceivable(HealthcareAppointment appointment)
    {
        // Looking up by source type and appointment id lets a repeated save refresh the same
        // receivable instead of creating another.
        var existingReceivable = await financeRepository.GetReceivableBySourceAsync(_companyId, "HealthcareAppointment", appointment.Id, CancellationToken.None);
        var receivable = existingReceivable ?? new FinancialReceivable
        {
            CompanyId = _companyId,
            ReceivableNumber = $"CONS-{appointment.Id:D6}",
            SourceType = "HealthcareAppointment",
            SourceId = appointment.Id
        };
        var request = new RequestFinancialReceivable
        {
            SourceType = "HealthcareAppointment",
            SourceId = appointment.Id,
            CustomerType = "HealthcarePatient",
            CustomerId = appointment.PatientId,
            CustomerName = _patient?.FullName ?? $"Paciente #{appointment.PatientId}",
            CustomerDocument = _patient?.DocumentNumber,
            IssueDate = DateTime.UtcNow,
            DueDate = appointment.ReceivableDueDate ?? appointment.ScheduledStart,
            Description = "Atendimento - " + (appointment.Specialty ?? appointment.AppointmentType),
            Currency = "BRL",
            PaymentTerms = "A receber",
            Notes = appointment.Notes,
            Lines =
            [
                new RequestFinancialReceivableLine
                {
                    Description = appointment.Reason ?? appointment.AppointmentType,
                    Quantity = 1m,
                    UnitAmount = appointment.ServiceAmount.Value,
                    SourceType = "HealthcareAppointment",
                    SourceId = appointment.Id
                }
            ]
        };

        SaveFinancialReceivableUseCase.ApplyReceivable(receivable, request, _companyId);
        if (existingReceivable is null) await financeRepository.AddReceivableAsync(receivable, CancellationToken.None);
        // This commit comes before reading receivable.Id so that a new receivable has its stored
        // Id when it is linked to the appointment.
        await unityOfWork.CommitAsync();
        appointment.FinancialReceivableId = receivable.Id;
    }
}
