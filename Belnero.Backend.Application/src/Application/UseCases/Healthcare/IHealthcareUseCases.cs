/*
 * Declares the healthcare use case contracts: one that lists the whole board and five that each
 * save a patient, appointment, clinical template, template field or clinical encounter. Each save
 * takes its request and returns the matching response type.
 */
using Belnero.Shared.Request.Healthcare;
using Belnero.Shared.Response.Healthcare;

namespace Belnero.Backend.Application.UseCases.Healthcare;

public interface IListHealthcareBoardUseCase
{
    Task<ResponseHealthcareBoard> Execute();
}

public interface ISaveHealthcarePatientUseCase
{
    Task<ResponseHealthcarePatient> Execute(RequestHealthcarePatient request);
}

public interface ISaveHealthcareAppointmentUseCase
{
    Task<ResponseHealthcareAppointment> Execute(RequestHealthcareAppointment request);
}

public interface ISaveHealthcareClinicalTemplateUseCase
{
    Task<ResponseHealthcareClinicalTemplate> Execute(RequestHealthcareClinicalTemplate request);
}

public interface ISaveHealthcareClinicalTemplateFieldUseCase
{
    Task<ResponseHealthcareClinicalTemplateField> Execute(RequestHealthcareClinicalTemplateField request);
}

public interface ISaveHealthcareClinicalEncounterUseCase
{
    Task<ResponseHealthcareClinicalEncounter> Execute(RequestHealthcareClinicalEncounter request);
}
