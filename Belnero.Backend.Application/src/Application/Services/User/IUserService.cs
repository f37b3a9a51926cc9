using Belnero.Shared.Communication.Contracts;

namespace Belnero.Backend.Application.Services.User;

public interface IUserService
{
    /// <summary>
    /// The shown implementation returns null instead of throwing on any failure.
    /// </summary>
    Task<CpfResponse> CpfSearch(string cpf);
}
