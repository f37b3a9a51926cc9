/*
 * Drives the HR payroll endpoints through an admin client. It saves and updates a monthly record
 * and checks the gross and net totals the API returns. It also checks that a duplicate month is
 * refused, reads the payroll settings and fetches a payslip PDF. Every record comes from Record
 * with fixed amounts, so each expected total follows from those figures alone.
 */
using System.Net;

namespace Belnero.Backend.Tests;

[Collection("api")]
public sealed class PayrollTests(ApiFixture api)
{
    /// <summary>
    /// An id of 0 makes the POST a create, and a real id turns it into an update. Gross is 3000 +
    /// 200 + 150 + bonus, and deductions total 300 + 400 + 50 = 750.
    /// </summary>
    private static object Record(string userIdentifier, long id = 0, decimal bonusAmount = 100) => new
    {
        id, userIdentifier, competenceYear = 2026, competenceMonth = 3, baseSalary = 3000, earnings = 200, overtimeAmount = 150, bonusAmount,
        benefitDeductions = 300, taxDeductions = 400, otherDeductions = 50
    };

    [Fact]
    public async Task Payroll_record_is_saved_updated_and_listed_with_its_totals()
    {
        var client = await api.AdminClientAsync();
        var employee = await HumanResourcesTests.NewEmployee(client, "Gustavo Lima");
        var created = await HumanResourcesTests.Send(client, HttpMethod.Post, "/api/hr/payroll", Record(employee), HttpStatusCode.Created);
        // 3000 + 200 + 150 + 100 = 3450 gross, less 750 in deductions, gives 2700 net.
        Assert.Equal(3450m, created.GetProperty("grossPay").GetDecimal());
        Assert.Equal(2700m, created.GetProperty("netPay").GetDecimal());

        var id = created.GetProperty("id").GetInt64();
        // This uses the same route with the saved id and a 600 bonus, so it answers 200 instead of
        // 201. Gross becomes 3950 and net 3950 − 750 = 3200.
        var updated = await HumanResourcesTests.Send(client, HttpMethod.Post, "/api/hr/payroll", Record(employee, id, 600), HttpStatusCode.OK);
        Assert.Equal(3200m, updated.GetProperty("netPay").GetDecimal());

        var list = await ApiFixture.ReadJson(await client.GetAsync("/api/hr/payroll"));
        Assert.Equal(3950m, list.EnumerateArray().Single(x => x.GetProperty("id").GetInt64() == id).GetProperty("grossPay").GetDecimal());
    }

    [Fact]
    public async Task A_second_record_for_the_same_employee_and_month_is_refused()
    {
        var client = await api.AdminClientAsync();
        var employee = await HumanResourcesTests.NewEmployee(client, "Helena Dias");
        await HumanResourcesTests.Send(client, HttpMethod.Post, "/api/hr/payroll", Record(employee), HttpStatusCode.Created);
        // The same employee, year and month with id 0 is a second create, which must be refused
        // with 422.
        await HumanResourcesTests.Send(client, HttpMethod.Post, "/api/hr/payroll", Record(employee), HttpStatusCode.UnprocessableEntity);
    }

    [Fact]
    public async Task Payroll_settings_list_the_seeded_rubrics_and_legal_tables()
    {
        var client = await api.AdminClientAsync();
        var settings = await ApiFixture.ReadJson(await client.GetAsync("/api/payroll/settings"));
        Assert.True(settings.GetProperty("rubrics").GetArrayLength() >= 12);
        var codes = settings.GetProperty("legalTables").EnumerateArray().Select(x => x.GetProperty("code").GetString()).ToList();
        // Assert.Equal compares the sequence, so the API must list the tables in exactly this
        // order.
        Assert.Equal(new[] { "FGTS_CLT_2026", "INSS_EMPLOYEE_2026", "IRRF_MONTHLY_2026" }, codes);
        // The FGTS table is left out of the bracket check, so only the INSS and IRRF tables must
        // carry brackets.
        Assert.All(settings.GetProperty("legalTables").EnumerateArray().Where(x => x.GetProperty("code").GetString() != "FGTS_CLT_2026"),
            table => Assert.True(table.GetProperty("brackets").GetArrayLength() > 0));
    }

    [Fact]
    public async Task Payslip_is_a_pdf_and_an_unknown_payroll_is_not_found()
    {
        var client = await api.AdminClientAsync();
        var employee = await HumanResourcesTests.NewEmployee(client, "Igor Nunes");
        var id = (await HumanResourcesTests.Send(client, HttpMethod.Post, "/api/hr/payroll", Record(employee), HttpStatusCode.Created)).GetProperty("id").GetInt64();

        var pdf = await client.GetAsync($"/api/pdf-exports/payroll/{id}/payslip");
        Assert.Equal("application/pdf", pdf.Content.Headers.ContentType?.MediaType);
        // A PDF file begins with the ASCII bytes %PDF, so the first four decoded characters
        // identify it.
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(await pdf.Content.ReadAsByteArrayAsync())[..4]);
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/api/pdf-exports/payroll/999999/payslip")).StatusCode);
    }
}
