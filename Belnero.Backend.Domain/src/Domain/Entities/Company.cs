using Belnero.Shared.Request.Company;
using Belnero.Shared.Response.Company;
using System.Linq;

namespace Belnero.Backend.Domain.Entities;
// compartilhando do projeto Belnero.Shared
[MapFrom(typeof(RequestCompany), Ignore = new[] { "Id", "RegisterDate", "IdAddress", "Address", "IdDocument", "Document" })]
[MapTo(typeof(ResponseCompany))]

public class Company : BaseEntity
{
    /// <summary>
    /// Nome oficial da empresa ou organização cliente do Belnero.IA.
    /// </summary>
    public string CorporateName { get; set; } = string.Empty;

    /// <summary>
    /// Nome fantasia ou nome comercial exibido para usuários e gestores.
    /// </summary>
    public string TradeName { get; set; } = string.Empty;

    /// <summary>
    /// Contato administrativo principal da empresa usado para cobrança, notificações e vínculos iniciais.
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// Telefone administrativo principal da empresa.
    /// </summary>
    public string? Phone { get; set; }

    /// <summary>
    /// Identificador textual da empresa em sistemas legados ou fontes externas de migração.
    /// </summary>
    public string? ExternalReference { get; set; }

    /// <summary>
    /// Estado da assinatura/cobrança da empresa, quando houver integração comercial.
    /// </summary>
    public string? SubscriptionStatus { get; set; }

    /// <summary>
    /// Provedor de cobrança utilizado pela empresa, como Stripe, Mercado Pago ou outro parceiro.
    /// </summary>
    public string? SubscriptionProvider { get; set; }

    /// <summary>
    /// Identificador da cobrança/assinatura no provedor externo de pagamento.
    /// </summary>
    public string? SubscriptionProviderId { get; set; }

    /// <summary>
    /// Usuário principal responsável pela empresa. Preferir IdUserOwner em integrações entre serviços.
    /// </summary>
    public long? IdUserOwner { get; set; }

    /// <summary>
    /// Usuário principal/proprietário da empresa para exibição rápida em cards, grids e filtros.
    /// </summary>
    [IgnoreProperty]
    public User? Owner { get; set; }

    /// <summary>
    /// Resumo do usuário proprietário da empresa, ou null quando não houver proprietário carregado.
    /// </summary>
    public UserOwner? UserOwner
    {
        // Builds a new summary object on every read, so changes made to it never reach Owner.
        get
        {
            // If Owner is not loaded, the summary is null even when IdUserOwner has a value.
            if (Owner == null)
            {
                return null;
            }

            return new UserOwner
            {
                Id = Owner.Id,
                Name = Owner.Name,
                Email = Owner.Email,
                UserIdentifier = Owner.UserIdentifier,
                Active = Owner.Active
            };
        }
    }

    // Public site address of the company, optional.
    public string? Website { get; set; }

    /// <summary>
    /// Endereço principal da empresa usado em documentos, comunicação e cadastro jurídico.
    /// </summary>
    public long? IdAddress { get; set; }

    // Address navigation; the mapping from RequestCompany skips IdAddress and Address, so the
    // address is set separately.
    public Address? Address { get; set; }

    /// <summary>
    /// Documento principal da empresa, como CNPJ quando a integração fiscal for implementada.
    /// </summary>
    public long? IdDocument { get; set; }

    // Document navigation; the mapping skips IdDocument and Document, so the document is set
    // separately as well.
    public Document? Document { get; set; }

    /// <summary>
    /// Telefones adicionais da empresa além do telefone principal.
    /// </summary>
    public ICollection<CompanyPhone>? CompanyPhones { get; set; }

    /// <summary>
    /// E-mails adicionais da empresa, como cobrança, suporte e comunicação comercial.
    /// </summary>
    public ICollection<CompanyEmail>? CompanyEmails { get; set; }

    // propriedades de navegação já existentes
    public List<UserCompanyJob> UserCompanies { get; set; } = new List<UserCompanyJob>();
    // Per-user menu and role links for this company; the subscriptions below sit alongside these
    // links.
    public ICollection<UserMenuRole> UserMenuRoles { get; set; } = new List<UserMenuRole>();

    /// <summary>
    /// Assinaturas de módulos/pacotes comerciais ativadas para essa empresa.
    /// Esse é o vínculo que permite a nova organização comercial e também oferece a base para
    /// materializar os vínculos antigos CompanyMenu/UserMenuRole durante a migração dos menus.
    /// </summary>
    public ICollection<CompanyModuleSubscription> ModuleSubscriptions { get; set; } = new List<CompanyModuleSubscription>();

    /// <summary>
    /// Vagas/Cargos operacionais vinculados a empresa.
    /// </summary>
    public ICollection<Job> Jobs { get; set; } = new List<Job>();

    /// <summary>
    /// Fichas de colaboradores cadastrados na empresa.
    /// </summary>
    public ICollection<EmployeeProfile> EmployeeProfiles { get; set; } = new List<EmployeeProfile>();

    /// <summary>
    /// Solicitações de ausências ou afastamentos dos colaboradores.
    /// </summary>
    public ICollection<EmployeeLeaveRequest> EmployeeLeaveRequests { get; set; } = new List<EmployeeLeaveRequest>();

    /// <summary>
    /// Documentos administrativos e legais vinculados aos colaboradores.
    /// </summary>
    public ICollection<EmployeeDocument> EmployeeDocuments { get; set; } = new List<EmployeeDocument>();

    /// <summary>
    /// Benefícios vinculados na ficha dos colaboradores.
    /// </summary>
    public ICollection<EmployeeBenefit> EmployeeBenefits { get; set; } = new List<EmployeeBenefit>();

    /// <summary>
    /// Apurações mensais de folha de pagamento dos colaboradores.
    /// </summary>
    public ICollection<EmployeePayrollRecord> EmployeePayrollRecords { get; set; } = new List<EmployeePayrollRecord>();

    /// <summary>
    /// Rubricas de folha disponíveis para a empresa.
    /// </summary>
    public ICollection<PayrollRubric> PayrollRubrics { get; set; } = new List<PayrollRubric>();

    // Sets the owner to the first user in UserCompanies. If the list is empty, IdUserOwner becomes
    // null, which overwrites any previous owner.
    public void DefinirOwner()
    {
        // The order of UserCompanies decides which user becomes the owner.
        IdUserOwner = UserCompanies?.FirstOrDefault()?.UserId;
    }

    /// <summary>
    /// Menus contratados/habilitados para esta empresa por pacotes ativos e vigentes.
    /// Fonte principal do menu a partir da camada de módulos comerciais; os vínculos antigos ficam como compatibilidade.
    /// </summary>
    public IReadOnlySet<long> ActiveModuleMenuIds
    {
        // Computed on each read; it needs ModuleSubscriptions, each Module and its ModuleMenus to
        // be loaded, otherwise menus are missing.
        get
        {
            // One timestamp is taken once, so every subscription is tested against the same
            // instant.
            var now = DateTimeOffset.UtcNow;

            // Both ends are inclusive: a subscription that starts or ends exactly now still
            // counts. A null EndsAt means open-ended. The status match ignores case. The set
            // removes menus that several packages share.
            return ModuleSubscriptions
                .Where(x => x.Active
                    && x.Status.Equals(ModuleSubscriptionStatus.Active.ToString(), StringComparison.OrdinalIgnoreCase)
                    && x.StartsAt <= now
                    && (!x.EndsAt.HasValue || x.EndsAt.Value >= now))
                .SelectMany(x => x.Module.ModuleMenus)
                .Select(x => x.MenuId)
                .ToHashSet();
        }
    }
}
