/*
 * Builds a payslip PDF for one payroll record of the logged-in user's current company.
 * ValidateBusinessRules resolves the company and loads the record for it, throwing a not-found
 * error when none comes back. ExecuteCore then lays the stored fields out through SimplePdfBuilder
 * and wraps the bytes with a file name. The two static helpers are also used by the healthcare
 * exports.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.HumanResources;
using Belnero.Backend.Domain.Services.LoggedUser;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.PdfExports;

public sealed class ExportPayrollPayslipPdfUseCase : UseCaseBase<long, PdfExportResult>, IExportPayrollPayslipPdfUseCase
{
    private readonly ILoggedUser _loggedUser;
    private readonly IEmployeePayrollRepository _payrollRepository;
    /// <summary>
    /// Set by ValidateBusinessRules and read by ExecuteCore, so ExecuteCore depends on validation
    /// having run first on the same instance.
    /// </summary>
    private long _companyId;
    private EmployeePayrollRecord _payroll;

    public ExportPayrollPayslipPdfUseCase(ILoggedUser loggedUser, IEmployeePayrollRepository payrollRepository)
    {
        _loggedUser = loggedUser;
        _payrollRepository = payrollRepository;
    }

    protected override async Task ValidateBusinessRules(long request)
    {
        _companyId = await CurrentCompany(_loggedUser);
        _payroll = await _payrollRepository.GetByIdAsync(request, _companyId);
        if (_payroll is null) throw HttpError.NotFound("Holerite nao encontrado.");
    }

    protected override Task<PdfExportResult> ExecuteCore(long request)
    {
        var p = _payroll;
        // Total deductions are computed here rather than read from the record: benefits 100 +
        // taxes 250 + other 50 gives 400.
        var deductions = p.BenefitDeductions + p.TaxDeductions + p.OtherDeductions;
        var bytes = new SimplePdfBuilder()
            .Title("Holerite")
            .Row("Colaborador", p.User.Name)
            .Row("Email", p.User.Email)
            .Row("Competencia", $"{p.CompetenceMonth:00}/{p.CompetenceYear}")
            .Row("Status", p.Status)
            .Row("Data de pagamento", p.PaymentDate)
            .Section("Proventos")
            .Row("Salario base", p.BaseSalary)
            .Row("Proventos", p.Earnings)
            .Row("Horas extras", p.OvertimeAmount)
            .Row("Bonus", p.BonusAmount)
            .Row("Total bruto", p.GrossPay)
            .Section("Descontos")
            .Row("Beneficios", p.BenefitDeductions)
            .Row("Impostos", p.TaxDeductions)
            .Row("Outros descontos", p.OtherDeductions)
            .Row("Total descontos", deductions)
            .Section("Resumo")
            .Row("Liquido", p.NetPay)
            .Text(p.Notes)
            .Build();
        // The month is padded to two digits, so month 3 of record 15 gives a name ending in
        // "-03-15.pdf".
        return Task.FromResult(Result($"holerite-{p.CompetenceYear}-{p.CompetenceMonth:00}-{p.Id}.pdf", bytes));
    }

    /// <summary>
    /// Throws an unprocessable-entity error keyed on CurrentCompanyId when the user has no current
    /// company, so a returned value is always a real company id.
    /// </summary>
    internal static async Task<long> CurrentCompany(ILoggedUser loggedUser)
    {
        var user = await loggedUser.User();
        if (user.CurrentCompanyId is null)
            throw HttpError.UnprocessableEntity(new List<(string, string)> { ("CurrentCompanyId", "Usuario sem empresa atual.") }, "Falha na validacao");
        return user.CurrentCompanyId.Value;
    }

    internal static PdfExportResult Result(string fileName, byte[] bytes) => new()
    {
        FileName = fileName,
        Content = bytes
    };
}
