using Belnero.Shared.Response.User;
using Belnero.Shared.Request.User;
using System.Collections.Generic;

namespace Belnero.Backend.Domain.Entities;

/// <summary>
/// Cadastro centralizado de endereços de e-mail.
/// Um e-mail pode ser reaproveitado por usuários, empresas ou outras entidades do sistema.
/// </summary>
[MapFrom(typeof(RequestEmail))]
[MapTo(typeof(ResponseEmail))]
public class Email : BaseEntity
{
    /// <summary>
    /// Endereço de e-mail completo.
    /// </summary>
    public string Address { get; set; }

    /// <summary>
    /// Relacionamentos do e-mail com usuários.
    /// </summary>
    public ICollection<UserEmail> UserEmails { get; set; } = new List<UserEmail>();

    /// <summary>
    /// Relacionamentos do e-mail com empresas.
    /// </summary>
    public ICollection<CompanyEmail> CompanyEmails { get; set; } = new List<CompanyEmail>();
}
