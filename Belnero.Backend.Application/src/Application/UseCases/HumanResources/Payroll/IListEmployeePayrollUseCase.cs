/*
 * Contract for listing employee payroll records, taking no request.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.Payroll;

public interface IListEmployeePayrollUseCase
{
    Task<IList<ResponseEmployeePayrollRecord>> Execute();
}
