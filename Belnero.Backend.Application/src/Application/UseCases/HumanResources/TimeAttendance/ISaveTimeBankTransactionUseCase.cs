/*
 * Declares an asynchronous contract that maps a RequestTimeBankTransaction to its matching
 * ResponseTimeBankTransaction result type.
 */
using Belnero.Shared.Request.User;
using Belnero.Shared.Response.User;

namespace Belnero.Backend.Application.UseCases.HumanResources.TimeAttendance;

public interface ISaveTimeBankTransactionUseCase
{
    Task<ResponseTimeBankTransaction> Execute(RequestTimeBankTransaction request);
}
