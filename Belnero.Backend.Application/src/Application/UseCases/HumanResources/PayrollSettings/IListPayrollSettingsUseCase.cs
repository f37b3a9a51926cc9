/*
 * Declares an asynchronous contract that takes no input and yields a ResponsePayrollSettings
 * result.
 */
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.PayrollSettings;

public interface IListPayrollSettingsUseCase
{
    Task<ResponsePayrollSettings> Execute();
}
