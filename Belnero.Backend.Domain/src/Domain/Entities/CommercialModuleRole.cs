namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Perfil de permissão recomendado ou exigido por um módulo/pacote comercial.
/// O nível de acesso indica se a função comercial opera o módulo como usuário, gestora ou administradora.
/// </summary>
public sealed class CommercialModuleRole
{
    /// <summary>
    /// Módulo/pacote comercial que exige ou recomenda o perfil.
    /// </summary>
    public long ModuleId { get; set; }

    /// <summary>
    /// Navigation to the module; the null-forgiving default expects it to be loaded or set before
    /// it is read.
    /// </summary>
    public CommercialModule Module { get; set; } = null!;

    /// <summary>
    /// Perfil de permissão cadastrado no catálogo global de cargos/funções.
    /// </summary>
    public long RoleId { get; set; }

    /// <summary>
    /// Global role that this module recommends or requires; the access level below qualifies how
    /// that role operates the module.
    /// </summary>
    public Role Role { get; set; } = null!;

    /// <summary>
    /// User, Manager ou Administrator. O word Manager é preservado no enum, conforme dicionário do projeto.
    /// </summary>
    public string AccessLevel { get; set; } = AccessLevelType.Manager.ToString();

    /// <summary>
    /// Indica se o perfil é recomendado; false significa obrigatório para operar/validar o módulo.
    /// </summary>
    public bool IsRecommended { get; set; }
}
