/*
 * Looks up a CEP through an external HTTP service and returns the parsed JSON as a HubCepResponse.
 * The input is reduced to its digits and must have exactly eight of them. The token and base URL
 * come from configuration. Validation, configuration and HTTP errors are all caught, logged to the
 * console, and turned into a null result, so callers check for null instead of catching
 * exceptions.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Belnero.Shared.Communication.Contracts;

namespace Belnero.Backend.Application.Services.Address
{
    public class AddressService : IAddressService
    {
        private readonly IConfiguration _configuration;

        public AddressService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<HubCepResponse> CepSearch(string cep)
        {
            try
            {
                // Keeps digits only, so "01310-100" becomes "01310100". A null cep throws here and
                // ends in the null return.
                string cleanCep = new string(cep.Where(char.IsDigit).ToArray());

                if (cleanCep.Length != 8)
                    throw new ArgumentException("CEP inválido. Deve conter 8 dígitos.");

                var token = _configuration["Settings:HubDeveloper:Token"];
                if (string.IsNullOrEmpty(token))
                    throw new InvalidOperationException("Token HubDeveloper não configurado por variável de ambiente.");

                // With no BaseUrl configured, the built-in host is used. The token travels in the
                // query string.
                string url = $"{_configuration["Settings:HubDeveloper:BaseUrl"] ?? "https://ws.hubdodesenvolvedor.com.br"}/v2/cep/?cep={cleanCep}&token={token}";

                using (HttpClient httpClient = new())
                {
                    return await httpClient.GetFromJsonAsync<HubCepResponse>(url);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, so the stack trace is lost.
                Console.WriteLine("Erro ao consultar CEP: " + ex.Message);
                return null;
            }
        }
    }
}
