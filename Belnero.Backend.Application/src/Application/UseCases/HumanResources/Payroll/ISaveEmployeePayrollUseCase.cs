/*
 * Contract for creating or updating one employee payroll record and returning it.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Payroll;

public interface ISaveEmployeePayrollUseCase
{
    Task<ResponseEmployeePayrollRecord> Execute(RequestEmployeePayrollRecord request);
}
