namespace Belnero.Shared.Response.Healthcare;

public sealed class ResponseHealthcareBoard
{
    public List<ResponseHealthcarePatient> Patients { get; set; } = [];
    public List<ResponseHealthcareAppointment> Appointments { get; set; } = [];
    public List<ResponseHealthcareClinicalTemplate> Templates { get; set; } = [];
    public List<ResponseHealthcareClinicalEncounter> Encounters { get; set; } = [];
}
