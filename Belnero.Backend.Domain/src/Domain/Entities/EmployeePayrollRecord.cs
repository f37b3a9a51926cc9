namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Registro mensal de apuração da folha de pagamento de um colaborador.
/// </summary>
public class EmployeePayrollRecord : BaseEntity
{
    /// <summary>
    /// Empresa proprietária do registro de folha.
    /// </summary>
    public long CompanyId { get; set; }
    /// <summary>
    /// Navigation to the owning company; the null-forgiving default expects it to be loaded before
    /// use.
    /// </summary>
    public Company Company { get; set; } = null!;

    /// <summary>
    /// Usuário que representa o colaborador.
    /// </summary>
    public long UserId { get; set; }
    /// <summary>
    /// Navigation to the employee's user record.
    /// </summary>
    public User User { get; set; } = null!;

    /// <summary>
    /// Ano de referência da competência.
    /// </summary>
    public int CompetenceYear { get; set; }

    /// <summary>
    /// Mês de referência da competência.
    /// </summary>
    public int CompetenceMonth { get; set; }

    /// <summary>
    /// Salário base na competência.
    /// </summary>
    public decimal BaseSalary { get; set; }

    /// <summary>
    /// Total de proventos adicionais na competência.
    /// </summary>
    public decimal Earnings { get; set; }

    /// <summary>
    /// Valor de horas extras apurado na competência.
    /// </summary>
    public decimal OvertimeAmount { get; set; }

    /// <summary>
    /// Valor de bônus pago na competência.
    /// </summary>
    public decimal BonusAmount { get; set; }

    /// <summary>
    /// Descontos de benefícios na competência.
    /// </summary>
    public decimal BenefitDeductions { get; set; }

    /// <summary>
    /// Descontos de impostos ou tributos na competência.
    /// </summary>
    public decimal TaxDeductions { get; set; }

    /// <summary>
    /// Outros descontos na competência.
    /// </summary>
    public decimal OtherDeductions { get; set; }

    /// <summary>
    /// Valor bruto resultante da soma dos proventos.
    /// </summary>
    public decimal GrossPay { get; set; }

    /// <summary>
    /// Valor líquido resultante do bruto menos os descontos.
    /// </summary>
    public decimal NetPay { get; set; }

    /// <summary>
    /// Status do registro: Draft, Closed ou Paid.
    /// </summary>
    public string Status { get; set; } = "Draft";

    /// <summary>
    /// Data do pagamento.
    /// </summary>
    public DateTime? PaymentDate { get; set; }

    /// <summary>
    /// Observações adicionais.
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// Recalcula os totais do bruto e líquido com base nos valores atuais.
    /// </summary>
    public void Recalculate()
    {
        // Gross pay is the sum of all earnings. For example, 3000 + 200 + 150 + 100 = 3450.
        GrossPay = BaseSalary + Earnings + OvertimeAmount + BonusAmount;
        // This uses the GrossPay just computed, so the two lines must stay in this order. For
        // example, 3450 - 300 - 400 - 50 = 2700. Nothing stops the result from going negative.
        NetPay = GrossPay - BenefitDeductions - TaxDeductions - OtherDeductions;
    }
}
