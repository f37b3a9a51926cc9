namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Assinatura de um módulo/pacote comercializável por uma empresa contratante.
/// Esta entidade foi criada para transformar menus/permissões em produtos vendáveis, mantendo a
/// empresa como origem comercial e preservando o vínculo existente UserMenuRole como fonte operacional
/// de autorização da interface.
/// </summary>
public class CompanyModuleSubscription : BaseEntity
{
    /// <summary>
    /// Empresa que contratou ou habilitou o módulo/pacote.
    /// </summary>
    public long CompanyId { get; set; }

    /// <summary>
    /// Navigation to the subscribing company; the null-forgiving default expects it to be loaded
    /// before use.
    /// </summary>
    public Company Company { get; set; } = null!;

    /// <summary>
    /// Módulo/pacote comercializável ativado para a empresa.
    /// </summary>
    public long ModuleId { get; set; }

    /// <summary>
    /// Module navigation; ActiveModuleMenuIds walks through it to the module's menus.
    /// </summary>
    public CommercialModule Module { get; set; } = null!;

    /// <summary>
    /// Status comercial da assinatura: Trial, Active, Suspended ou Cancelled.
    /// Apenas status Active contribui para o menu liberado ao usuário.
    /// </summary>
    public string Status { get; set; } = ModuleSubscriptionStatus.Active.ToString();

    /// <summary>
    /// Start of the subscription in UTC, set when the object is built; a later start date keeps the
    /// menus locked until then.
    /// </summary>
    public DateTimeOffset StartsAt { get; set; } = DateTimeOffset.UtcNow;
    /// <summary>
    /// A null EndsAt means no end date. A value is the last instant, inclusive, at which the menus
    /// stay active.
    /// </summary>
    public DateTimeOffset? EndsAt { get; set; }

    /// <summary>
    /// Monthly, Annual ou Manual. O valor é livre para permitir evolução sem migração durante MVP.
    /// </summary>
    public string? BillingCycle { get; set; }

    /// <summary>
    /// Valor comercial praticado. Quando null, a origem do preço segue o valor sugerido do CommercialModule.
    /// O sistema não guarda nem valida dados completos de cartão; esse dado deve ficar no gateway.
    /// </summary>
    public decimal? Price { get; set; }

    /// <summary>
    /// Defaults to BRL; the module's suggested prices carry no currency of their own.
    /// </summary>
    public string Currency { get; set; } = "BRL";

    /// <summary>
    /// Referência externa do gateway, contrato ou pedido comercial. Não é usada para autorização;
    /// é apenas integração/rastreio comercial para a fase de pagamentos.
    /// </summary>
    public string? ExternalReference { get; set; }

    /// <summary>
    /// Observações comerciais da contratação. Evite guardar segredos de pagamento neste campo.
    /// </summary>
    public string? Notes { get; set; }
}
