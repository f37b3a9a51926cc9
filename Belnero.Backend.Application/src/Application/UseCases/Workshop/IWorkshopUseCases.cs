/*
 * Declares the asynchronous workshop contracts. There is one parameterless board query, and the
 * rest are single-request operations that each pair a Request type with its matching Response
 * type. Saving a quote, updating its status and the public decision contract all return
 * ResponseWorkshopQuote.
 */
using Belnero.Shared.Request.Workshop;
using Belnero.Shared.Response.Workshop;

namespace Belnero.Backend.Application.UseCases.Workshop;

public interface IListWorkshopBoardUseCase
{
    Task<ResponseWorkshopBoard> Execute();
}

public interface ISaveWorkshopCustomerUseCase
{
    Task<ResponseWorkshopCustomer> Execute(RequestWorkshopCustomer request);
}

public interface ISaveWorkshopVehicleUseCase
{
    Task<ResponseWorkshopVehicle> Execute(RequestWorkshopVehicle request);
}

public interface ISaveWorkshopMechanicUseCase
{
    Task<ResponseWorkshopMechanic> Execute(RequestWorkshopMechanic request);
}

public interface ISaveWorkshopServiceUseCase
{
    Task<ResponseWorkshopService> Execute(RequestWorkshopService request);
}

public interface ISaveWorkshopCostSettingsUseCase
{
    Task<ResponseWorkshopCostSettings> Execute(RequestWorkshopCostSettings request);
}

public interface ISaveWorkshopQuoteUseCase
{
    Task<ResponseWorkshopQuote> Execute(RequestWorkshopQuote request);
}

/// <summary>
/// Takes a status-only request instead of a full RequestWorkshopQuote, yet returns the same quote
/// response as saving.
/// </summary>
public interface IUpdateWorkshopQuoteStatusUseCase
{
    Task<ResponseWorkshopQuote> Execute(RequestWorkshopQuoteStatus request);
}

public interface ISaveWorkshopPriceTableUseCase
{
    Task<ResponseWorkshopPriceTable> Execute(RequestWorkshopPriceTable request);
}

/// <summary>
/// Returns ResponseWorkshopServiceImport rather than the ResponseWorkshopService that
/// ISaveWorkshopServiceUseCase returns.
/// </summary>
public interface IImportWorkshopServicesUseCase
{
    Task<ResponseWorkshopServiceImport> Execute(RequestWorkshopServiceImport request);
}
