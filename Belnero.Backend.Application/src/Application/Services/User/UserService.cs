/*
 * Looks up a CPF through the same external service and deserializes the JSON reply into a
 * CpfResponse. The input is stripped to digits and must have exactly eleven. It reuses the
 * HubDeveloper token and base URL settings. Any exception, including the validation ones thrown
 * above, is logged to the console and turned into a null result.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Belnero.Shared.Communication.Contracts;

namespace Belnero.Backend.Application.Services.User
{
    public class UserService : IUserService
    {
        private readonly IConfiguration _configuration;

        public UserService(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<CpfResponse> CpfSearch(string cpf)
        {
            try
            {
                // Punctuation is dropped, so "123.456.789-09" becomes "12345678909". Only the
                // count is checked here, not the check digits.
                string cleaneCpf = new string(cpf.Where(char.IsDigit).ToArray());

                if (cleaneCpf.Length != 11)
                    throw new ArgumentException("CPF inválido. Deve conter 11 dígitos.");

                var token = _configuration["Settings:HubDeveloper:Token"];
                if (string.IsNullOrEmpty(token))
                    throw new InvalidOperationException("Token HubDeveloper não configurado por variável de ambiente.");

                // The route is /v2/cpf/. A missing BaseUrl falls back to the same host as the CEP
                // lookup.
                string url = $"{_configuration["Settings:HubDeveloper:BaseUrl"] ?? "https://ws.hubdodesenvolvedor.com.br"}/v2/cpf/?cpf={cleaneCpf}&token={token}";

                using (HttpClient httpClient = new())
                {
                    return await httpClient.GetFromJsonAsync<CpfResponse>(url);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao consultar CPF: " + ex.Message);
                // Null covers bad input, missing configuration and service failures alike.
                return null;
            }
        }
    }
}
