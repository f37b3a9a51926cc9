namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Relacionamento N:N entre módulos/pacotes comercializáveis e menus do Belnero.IA.
/// Um menu pode pertencer a mais de um pacote, e um pacote pode habilitar vários menus.
/// </summary>
public class CommercialModuleMenu
{
    /// <summary>
    /// Módulo/pacote comercializável que disponibiliza o menu.
    /// </summary>
    public long ModuleId { get; set; }

    /// <summary>
    /// Navigation to the owning package; the pair ModuleId and MenuId identifies one link between a
    /// package and a menu.
    /// </summary>
    public CommercialModule Module { get; set; } = null!;

    /// <summary>
    /// Menu nativo do Belnero.IA vinculado ao pacote comercial.
    /// </summary>
    public long MenuId { get; set; }

    /// <summary>
    /// Menu enabled by the package; Company.ActiveModuleMenuIds reads only MenuId, so this
    /// navigation need not be loaded there.
    /// </summary>
    public Menu Menu { get; set; } = null!;
}
