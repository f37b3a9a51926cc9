namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Dependência entre módulos/pacotes comercializáveis.
/// Ex: Financeiro pode depender de Controle de Acesso para rastreabilidade por usuário.
/// </summary>
public sealed class CommercialModuleDependency
{
    /// <summary>
    /// Módulo de origem da dependência.
    /// </summary>
    public long ModuleId { get; set; }

    /// <summary>
    /// Navigation to the module that declares the dependency; the null-forgiving default expects it
    /// to be loaded or set before it is used.
    /// </summary>
    public CommercialModule Module { get; set; } = null!;

    /// <summary>
    /// Módulo necessário para que o módulo principal funcione.
    /// </summary>
    public long RequiredModuleId { get; set; }

    /// <summary>
    /// Navigation to the required module; both ends point at CommercialModule, so one module
    /// appears on both sides of different dependency rows.
    /// </summary>
    public CommercialModule RequiredModule { get; set; } = null!;
}
