/*
 * Converts the commercial entities (customers, contacts, opportunities and service orders) into
 * their response types; each overload hands off to a generated extension method, so the field
 * mapping rules live in that generated code, not here.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.GeneratedMappings;
using Belnero.Shared.Response.Commercial;

namespace Belnero.Backend.Application.UseCases.Commercial;

internal static class CommercialMapper
{
    public static ResponseCommercialCustomer Map(CommercialCustomer item) => item.MapToResponseCommercialCustomer();

    public static ResponseCommercialContact Map(CommercialContact item) => item.MapToResponseCommercialContact();

    public static ResponseCommercialOpportunity Map(CommercialOpportunity item) => item.MapToResponseCommercialOpportunity();

    public static ResponseCommercialServiceOrder Map(CommercialServiceOrder item) => item.MapToResponseCommercialServiceOrder();
}
