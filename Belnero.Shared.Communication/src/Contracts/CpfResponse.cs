/*
 * Shape of a CPF lookup reply: a status flag, a return text and an optional result whose fields
 * are all nullable strings.
 */
namespace Belnero.Shared.Communication.Contracts;

public class CpfResponse
{
    public bool status { get; set; }
    public string? @return { get; set; }
    public CpfResult? result { get; set; }
}

public class CpfResult
{
    public string? numero_de_cpf { get; set; }
    public string? nome_da_pf { get; set; }
    public string? data_nascimento { get; set; }
    public string? situacao_cadastral { get; set; }
}
