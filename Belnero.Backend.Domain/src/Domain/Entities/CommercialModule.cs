namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Módulo ou pacote comercializável do Belnero.IA.
/// Exemplos: Financeiro, Almoxarifado, Conta Corrente, Processos e Prazos.
/// </summary>
public class CommercialModule : BaseEntity
{
    /// <summary>
    /// Código técnico estável do módulo. O ID é a chave técnica interna; o Code pode ser exibido
    /// em comunicação comercial, integrações e scripts administrativos.
    /// </summary>
    public string Code { get; set; } = string.Empty;

    /// <summary>
    /// Nome comercial do módulo como aparecerá para empresas contratantes.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Free-form description of the module; it can be null when the catalog entry has no extended
    /// description.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Agrupamento comercial usado pela vitrine: Essenciais, Financeiro, Legal, Projetos, etc.
    /// </summary>
    public string? Category { get; set; }

    /// <summary>
    /// Nome de ícone usado pela interface web. Quando vazio, o frontend usa um ícone genérico.
    /// </summary>
    public string? Icon { get; set; }

    /// <summary>
    /// Ordem comercial de exibição na vitrine e nos cards de ativação.
    /// </summary>
    public long DisplayOrder { get; set; }

    /// <summary>
    /// Quando true, o módulo pode ser exibido em uma vitrine pública/administrativa da plataforma.
    /// </summary>
    public bool IsPublic { get; set; } = true;

    /// <summary>
    /// Quando true, o módulo é obrigatório para o Belnero.IA e não pode ser cancelado por uma empresa.
    /// Módulos core normalmente são criados para a empresa plataforma do Belnero.IA.
    /// </summary>
    public bool IsCore { get; set; }

    /// <summary>
    /// Sinaliza se o módulo pode receber ativação padrão em novos onboardings.
    /// </summary>
    public bool IsDefaultEnabled { get; set; }

    /// <summary>
    /// Sinaliza se o módulo deve aparecer em destaque na vitrine comercial.
    /// </summary>
    public bool IsFeatured { get; set; }

    /// <summary>
    /// Preço mensal sugerido/padrão do módulo. A assinatura da empresa pode sobrescrever esse valor.
    /// O checkout/pagamento é tratado por uma fase futura.
    /// </summary>
    public decimal MonthlyPrice { get; set; }

    /// <summary>
    /// Preço anual sugerido/padrão do módulo. A assinatura da empresa pode sobrescrever esse valor.
    /// </summary>
    public decimal AnnualPrice { get; set; }

    /// <summary>
    /// JSON com os recursos exibidos na vitrine: relatórios, integrações, regras de uso e diferenciais.
    /// A estrutura foi mantida flexível para permitir crescimento sem bloquear a estrutura de menus/permissões.
    /// </summary>
    public string FeaturesJson { get; set; } = "[]";

    /// <summary>
    /// Menus nativos do Belnero.IA disponibilizados por esse módulo/pacote.
    /// </summary>
    public ICollection<CommercialModuleMenu> ModuleMenus { get; set; } = new List<CommercialModuleMenu>();

    /// <summary>
    /// Assinaturas de empresas nesse módulo/pacote.
    /// </summary>
    public ICollection<CompanyModuleSubscription> CompanySubscriptions { get; set; } = new List<CompanyModuleSubscription>();

    /// <summary>
    /// Dependências deste módulo. O serviço de ativação deve validar as dependências antes de aceitar a ativação.
    /// </summary>
    public ICollection<CommercialModuleDependency> Dependencies { get; set; } = new List<CommercialModuleDependency>();

    /// <summary>
    /// Permissões mínimas, locais ou globais, esperadas para equipes que operam esse módulo ou pacote.
    /// Este vínculo orienta ativação e revisão de acesso, sem bloquear as telas operacionais.
    /// Estas permissões são diretrizes comerciais e operacionais e não se confundem com os perfis de usuário.
    /// </summary>
    public ICollection<CommercialModuleRole> ModuleRoles { get; set; } = new List<CommercialModuleRole>();
}
