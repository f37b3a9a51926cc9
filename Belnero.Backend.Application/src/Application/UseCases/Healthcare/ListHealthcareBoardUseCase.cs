/*
 * Builds the healthcare board for the logged user's company and hosts the helpers that the
 * healthcare save use cases call. The company id is resolved in ValidateBusinessRules. ExecuteCore
 * then uses it to list patients, appointments, templates and encounters, each mapped with the
 * generated mapping extensions.
 */
using System.Text.Json;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Healthcare;

namespace Belnero.Backend.Application.UseCases.Healthcare;

public sealed class ListHealthcareBoardUseCase(ILoggedUser loggedUser, IHealthcareRepository repository)
    : UseCaseBaseWithoutRequest<ResponseHealthcareBoard>, IListHealthcareBoardUseCase
{
    private long _companyId;

    protected override async Task ValidateBusinessRules() => _companyId = await CurrentCompany(loggedUser);

    protected override async Task<ResponseHealthcareBoard> ExecuteCore() => new()
    {
        Patients = (await repository.ListPatientsAsync(_companyId)).Select(x => x.MapToResponseHealthcarePatient()).ToList(),
        Appointments = (await repository.ListAppointmentsAsync(_companyId)).Select(x => x.MapToResponseHealthcareAppointment()).ToList(),
        Templates = (await repository.ListTemplatesAsync(_companyId)).Select(x => x.MapToResponseHealthcareClinicalTemplate()).ToList(),
        Encounters = (await repository.ListEncountersAsync(_companyId)).Select(x => x.MapToResponseHealthcareClinicalEncounter()).ToList()
    };

    internal static Task<long> CurrentCompany(ILoggedUser loggedUser) => Workshop.ListWorkshopBoardUseCase.CurrentCompany(loggedUser);

    internal static string? Normalize(string? value) => Workshop.ListWorkshopBoardUseCase.Normalize(value);

    /// <summary>
    /// The fallback applies whenever Normalize returns null, which is how the saves give a field
    /// such as Status a default like "Scheduled".
    /// </summary>
    internal static string NormalizeOrDefault(string? value, string fallback) => Normalize(value) ?? fallback;

    internal static DateTime? EnsureUtc(DateTime? value) => HumanResources.Recruitment.ListRecruitmentBoardUseCase.EnsureUtc(value);

    /// <summary>
    /// Null, empty or whitespace counts as valid, so optional JSON fields may be left blank. Any
    /// other text is parsed and a JsonException yields false, so "{" fails while "[]" passes.
    /// </summary>
    internal static bool IsJson(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return true;
        try
        {
            // The parsed document is only needed for the check and is disposed right away.
            using var _ = JsonDocument.Parse(value);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }
}
