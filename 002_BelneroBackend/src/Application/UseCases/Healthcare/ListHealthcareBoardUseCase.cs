using System.Text.Json;
using Belnero.Backend.Domain.Repositories.Healthcare;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Exceptions.Helpers;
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

    internal static async Task<long> CurrentCompany(ILoggedUser loggedUser)
    {
        var user = await loggedUser.User();
        return user.CurrentCompanyId ?? throw HttpError.UnprocessableEntity("CurrentCompanyId", "Usuario sem empresa atual.", "Falha na validacao");
    }

    internal static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    internal static string NormalizeOrDefault(string? value, string fallback) => Normalize(value) ?? fallback;

    internal static DateTime? EnsureUtc(DateTime? value) => value switch
    {
        null => null,
        { Kind: DateTimeKind.Utc } => value,
        { Kind: DateTimeKind.Local } => value.Value.ToUniversalTime(),
        _ => DateTime.SpecifyKind(value.Value, DateTimeKind.Utc)
    };

    internal static bool IsJson(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return true;
        try
        {
            using var _ = JsonDocument.Parse(value);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }
}
