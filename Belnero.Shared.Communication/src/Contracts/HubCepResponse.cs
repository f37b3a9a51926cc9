/*
 * Shape of a postal-code lookup reply: a status flag, a return text and an optional result holding
 * nullable address strings.
 */
namespace Belnero.Shared.Communication.Contracts;

public class HubCepResponse
{
    public bool status { get; set; }
    public string? @return { get; set; }
    public HubCepResult? result { get; set; }
}

public class HubCepResult
{
    public string? cep { get; set; }
    public string? logradouro { get; set; }
    public string? complemento { get; set; }
    public string? bairro { get; set; }
    public string? localidade { get; set; }
    public string? uf { get; set; }
}
