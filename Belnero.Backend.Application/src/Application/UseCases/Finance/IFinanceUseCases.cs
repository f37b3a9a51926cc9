/*
 * Contracts for the finance use cases. One lists the board without input; each of the others takes
 * a single request and returns a receivable, payable or service item response.
 */
using Belnero.Shared.Request.Finance;
using Belnero.Shared.Response.Finance;

namespace Belnero.Backend.Application.UseCases.Finance;

public interface IListFinanceBoardUseCase
{
    Task<ResponseFinanceBoard> Execute();
}

public interface ISaveFinancialServiceItemUseCase
{
    Task<ResponseFinancialServiceItem> Execute(RequestFinancialServiceItem request);
}

public interface ISaveFinancialReceivableUseCase
{
    Task<ResponseFinancialReceivable> Execute(RequestFinancialReceivable request);
}

/// <summary>
/// Registering a receivable payment returns the receivable response rather than a payment response,
/// and the payable counterpart below likewise returns the payable.
/// </summary>
public interface IRegisterFinancialPaymentUseCase
{
    Task<ResponseFinancialReceivable> Execute(RequestFinancialPayment request);
}

public interface ISaveFinancialPayableUseCase
{
    Task<ResponseFinancialPayable> Execute(RequestFinancialPayable request);
}

public interface IRegisterFinancialPayablePaymentUseCase
{
    Task<ResponseFinancialPayable> Execute(RequestFinancialPayablePayment request);
}
