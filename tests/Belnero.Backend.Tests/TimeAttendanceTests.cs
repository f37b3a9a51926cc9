/*
 * Tests the time and attendance endpoints: work schedules and their assignment to an employee,
 * time entries whose approval books minutes into the time bank, and manual bank transactions. Post
 * wraps a POST under the base URL and returns the record id. Balance reads the whole board and
 * sums the minutes of that user's bank transactions, so each balance check counts every
 * transaction stored for the employee.
 */
using System.Net;
using static Belnero.Backend.Tests.HumanResourcesTests;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class TimeAttendanceTests(ApiFixture api)
{
    private const string Url = "/api/hr/time-attendance";

    /// <summary>
    /// Expects 201 by default; updates pass 200.
    /// </summary>
    private static async Task<long> Post(HttpClient client, string path, object body, HttpStatusCode expected = HttpStatusCode.Created) =>
        (await Send(client, HttpMethod.Post, $"{Url}/{path}", body, expected)).GetProperty("id").GetInt64();

    /// <summary>
    /// An employee with no transactions sums to 0.
    /// </summary>
    private static async Task<int> Balance(HttpClient client, string userIdentifier) =>
        (await ApiFixture.ReadJson(await client.GetAsync(Url))).GetProperty("bankTransactions").EnumerateArray()
        .Where(x => x.GetProperty("userIdentifier").GetString() == userIdentifier).Sum(x => x.GetProperty("minutes").GetInt32());

    [Fact]
    public async Task A_work_schedule_is_saved_and_assigned_to_an_employee()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Larissa Melo");
        var scheduleId = await Post(client, "schedules", new { name = "Comercial", startTime = "08:00:00", endTime = "17:00:00" });
        await Post(client, "schedules", new { id = scheduleId, name = "Comercial 44h", startTime = "08:00:00", endTime = "17:48:00" }, HttpStatusCode.OK);
        var assignment = await Post(client, "employee-schedules", new { userIdentifier, workScheduleId = scheduleId, effectiveFrom = "2026-05-01T00:00:00Z" });

        var board = await ApiFixture.ReadJson(await client.GetAsync(Url));
        var schedule = board.GetProperty("schedules").EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == scheduleId);
        // The update set the end time to 17:48, and it comes back as an hh:mm:ss string.
        Assert.Equal("17:48:00", schedule.GetProperty("endTime").GetString());
        Assert.Contains(board.GetProperty("employeeSchedules").EnumerateArray(), x => x.GetProperty("id").GetInt64() == assignment && x.GetProperty("userIdentifier").GetString() == userIdentifier);
    }

    [Fact]
    public async Task Approval_books_the_entry_minutes_into_the_time_bank_once()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Marcos Vieira");
        var entry = new { userIdentifier, entryDate = "2026-05-04T00:00:00Z", clockIn = "2026-05-04T08:10:00Z", clockOut = "2026-05-04T18:00:00Z", regularMinutes = 480, overtimeMinutes = 50, delayMinutes = 10 };
        var entryId = await Post(client, "entries", entry);
        // A pending entry, posted without a status, books nothing yet.
        Assert.Equal(0, await Balance(client, userIdentifier));
        // A 10-minute manual adjustment tied to the entry is posted before the entry is approved.
        await Post(client, "bank", new { userIdentifier, timeEntryId = entryId, referenceDate = "2026-05-04T00:00:00Z", transactionType = "Adjustment", minutes = 10, reason = "Ajuste manual" });

        await Post(client, "entries", new { id = entryId, entry.userIdentifier, entry.entryDate, entry.regularMinutes, entry.overtimeMinutes, entry.delayMinutes, status = "Approved" }, HttpStatusCode.OK);
        // After approval, the user's total must be 50 minutes. That sum also counts the earlier
        // 10-minute adjustment.
        Assert.Equal(50, await Balance(client, userIdentifier));

        // An approved clock-in correction is followed by a second approval of the same entry. The
        // entry's minutes must not be booked again, so the total stays 50.
        await Post(client, "adjustments", new { timeEntryId = entryId, requestedClockIn = "2026-05-04T08:00:00Z", reason = "Esqueci de bater", status = "Approved" });
        await Post(client, "entries", new { id = entryId, entry.userIdentifier, entry.entryDate, entry.regularMinutes, entry.overtimeMinutes, entry.delayMinutes, status = "Approved" }, HttpStatusCode.OK);
        Assert.Equal(50, await Balance(client, userIdentifier));

        await Post(client, "bank", new { userIdentifier, referenceDate = "2026-05-05T00:00:00Z", transactionType = "Debit", minutes = 15, reason = "Saida antecipada" });
        // A 15-minute debit lowers the sum to 50 − 15 = 35, so debits are stored with negative
        // minutes.
        Assert.Equal(35, await Balance(client, userIdentifier));
    }

    [Fact]
    public async Task A_bank_transaction_of_zero_minutes_is_refused()
    {
        var client = await api.AdminClientAsync();
        var userIdentifier = await NewEmployee(client, "Natalia Freitas");
        // Sending minutes = 0 must draw 422, with this message as the first error.
        var error = await Send(client, HttpMethod.Post, $"{Url}/bank", new { userIdentifier, referenceDate = "2026-05-05T00:00:00Z", minutes = 0, reason = "Teste" }, HttpStatusCode.UnprocessableEntity);
        Assert.Equal("Minutos devem ser diferentes de zero.", error.GetProperty("errors")[0].GetProperty("message").GetString());
    }
}
