/*
 * Defines the commercial use case contracts: one returns the whole board and takes no input, and
 * four save customers, contacts, opportunities and service orders, each taking a request and
 * returning that item's response.
 */
using Belnero.Shared.Request.Commercial;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

public interface IListCommercialBoardUseCase
{
    Task<ResponseCommercialBoard> Execute();
}

public interface ISaveCommercialCustomerUseCase
{
    Task<ResponseCommercialCustomer> Execute(RequestCommercialCustomer request);
}

public interface ISaveCommercialContactUseCase
{
    Task<ResponseCommercialContact> Execute(RequestCommercialContact request);
}

public interface ISaveCommercialOpportunityUseCase
{
    Task<ResponseCommercialOpportunity> Execute(RequestCommercialOpportunity request);
}

public interface ISaveCommercialServiceOrderUseCase
{
    Task<ResponseCommercialServiceOrder> Execute(RequestCommercialServiceOrder request);
}
