/*
 * Contract for looking up address data from a Brazilian CEP string.
 */
using Belnero.Shared.Communication.Contracts;

namespace Belnero.Backend.Application.Services.Address;

public interface IAddressService
{
    Task<HubCepResponse> CepSearch(string cep);
}
