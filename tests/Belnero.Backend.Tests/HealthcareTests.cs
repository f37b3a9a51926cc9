/*
 * Exercises the healthcare API with an admin client: patients, templates with fields, encounters,
 * appointments, the board at /api/healthcare, and the encounter PDF exports. NewEncounter builds a
 * patient, a one-field template and an encounter filled from that template; both the board test
 * and the PDF test start from it. Updates reuse the create endpoints with an id and expect 200
 * instead of 201. Refusals are checked by status code plus the first error message.
 */
using System.Net;
using System.Text;
using System.Text.Json;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class HealthcareTests(ApiFixture api)
{
    /// <summary>
    /// Serializes the body as JSON, posts it, and asserts the expected status with the response
    /// body in the failure message.
    /// </summary>
    private static async Task<JsonElement> Post(HttpClient client, string url, object body, HttpStatusCode expected)
    {
        var response = await client.PostAsync(url, ApiFixture.Json(body));
        var json = await ApiFixture.ReadJson(response);
        Assert.True(response.StatusCode == expected, $"{response.StatusCode}: {json}");
        return json;
    }

    /// <summary>
    /// Shortcut for creations: expects 201 and returns the new id.
    /// </summary>
    private static async Task<long> Create(HttpClient client, string url, object body) =>
        (await Post(client, url, body, HttpStatusCode.Created)).GetProperty("id").GetInt64();

    private static async Task<(long PatientId, long EncounterId)> NewEncounter(HttpClient client, string patientName)
    {
        var patientId = await Create(client, "/api/healthcare/patients", new { fullName = patientName });
        var templateId = await Create(client, "/api/healthcare/templates", new { name = "Consulta geral" });
        // The field key pressao is the key used in the encounter payload below, so the payload
        // fills the one field that the template defines.
        await Create(client, "/api/healthcare/template-fields", new { templateId, fieldKey = "pressao", label = "Pressao arterial", fieldType = "Text" });
        // The assessment and plan texts here are what the PDF test later looks for in the record
        // and the prescription.
        var encounterId = await Create(client, "/api/healthcare/encounters", new
        {
            patientId, templateId, chiefComplaint = "Dor de cabeca", assessment = "Cefaleia tensional",
            plan = "Dipirona 500 mg de 6 em 6 horas", templatePayloadJson = "{\"pressao\":\"12x8\"}"
        });
        return (patientId, encounterId);
    }

    [Fact]
    public async Task Patients_appointments_templates_and_encounters_are_saved_and_shown_on_the_board()
    {
        var client = await api.AdminClientAsync();
        var (patientId, encounterId) = await NewEncounter(client, "Maria Silva");
        // Posting with the existing id updates the patient; the new full name is what the board
        // check looks for.
        await Post(client, "/api/healthcare/patients", new { id = patientId, fullName = "Maria Silva Souza", allergies = "Penicilina" }, HttpStatusCode.OK);
        // Scheduled one day ahead, so the appointment is in the future whenever the test runs.
        var start = DateTime.UtcNow.AddDays(1);
        var appointmentId = await Create(client, "/api/healthcare/appointments", new { patientId, scheduledStart = start, scheduledEnd = start.AddMinutes(30) });
        // This update lengthens the slot to one hour, confirms it and asks for a receivable of
        // 180. A positive financialReceivableId shows that one was created.
        var billed = await Post(client, "/api/healthcare/appointments", new { id = appointmentId, patientId, scheduledStart = start, scheduledEnd = start.AddHours(1), status = "Confirmed", generateReceivable = true, serviceAmount = 180 }, HttpStatusCode.OK);
        Assert.True(billed.GetProperty("financialReceivableId").GetInt64() > 0);
        // Links the encounter to the appointment and signs it.
        var encounter = await Post(client, "/api/healthcare/encounters", new { id = encounterId, patientId, appointmentId, status = "Signed", summary = "Retorno em 15 dias" }, HttpStatusCode.OK);
        Assert.Equal(appointmentId, encounter.GetProperty("appointmentId").GetInt64());

        var board = await ApiFixture.ReadJson(await client.GetAsync("/api/healthcare"));
        Assert.Contains(board.GetProperty("patients").EnumerateArray(), x => x.GetProperty("fullName").GetString() == "Maria Silva Souza");
        Assert.Contains(board.GetProperty("appointments").EnumerateArray(), x => x.GetProperty("status").GetString() == "Confirmed");
        // Each NewEncounter call adds its own template, so the board is searched for any template
        // with exactly one field rather than for one by name.
        Assert.Contains(board.GetProperty("templates").EnumerateArray(), x => x.GetProperty("fields").GetArrayLength() == 1);
        Assert.Contains(board.GetProperty("encounters").EnumerateArray(), x => x.GetProperty("id").GetInt64() == encounterId);
    }

    [Fact]
    public async Task An_appointment_that_ends_before_it_starts_is_refused()
    {
        var client = await api.AdminClientAsync();
        var patientId = await Create(client, "/api/healthcare/patients", new { fullName = "Joao Pereira" });
        // An end one hour before the start must give 422.
        var refused = await Post(client, "/api/healthcare/appointments", new { patientId, scheduledStart = "2030-01-10T10:00:00Z", scheduledEnd = "2030-01-10T09:00:00Z" }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Fim do agendamento deve ser maior ou igual ao inicio.", refused.GetProperty("errors")[0].GetProperty("message").GetString());
    }

    [Fact]
    public async Task Encounter_pdfs_show_the_patient_and_the_encounter()
    {
        var client = await api.AdminClientAsync();
        var (_, encounterId) = await NewEncounter(client, "Ana Costa");
        // Pairs each export kind with text it must contain: the assessment for the record, the
        // plan for the prescription, and the certificate sentence with the patient's name.
        foreach (var (kind, text) in new[] { ("record", "Cefaleia tensional"), ("prescription", "Dipirona 500 mg"), ("certificate", "Atesto, para os devidos fins, que Ana Costa") })
        {
            var response = await client.GetAsync($"/api/pdf-exports/healthcare/encounters/{encounterId}/{kind}");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
            // The PDF is read as ASCII and searched as text, which finds the strings only if the
            // PDF content is written uncompressed.
            var pdf = Encoding.ASCII.GetString(await response.Content.ReadAsByteArrayAsync());
            Assert.StartsWith("%PDF-1.4", pdf);
            // The text is in parentheses because PDF string literals are written that way.
            Assert.Contains("(Paciente: Ana Costa)", pdf);
            Assert.Contains(text, pdf);
        }
    }

    [Fact]
    public async Task An_unknown_encounter_has_no_pdf()
    {
        var client = await api.AdminClientAsync();
        // An id taken to be absent gives 404 with an error body instead of a PDF.
        var response = await client.GetAsync("/api/pdf-exports/healthcare/encounters/987654321/record");
        Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        Assert.Equal("Atendimento nao encontrado.", (await ApiFixture.ReadJson(response)).GetProperty("errors")[0].GetProperty("message").GetString());
    }
}
