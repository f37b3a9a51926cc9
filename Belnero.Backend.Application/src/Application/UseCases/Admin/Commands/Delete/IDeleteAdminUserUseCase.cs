namespace Belnero.Backend.Application.UseCases.Admin.Commands.Delete;

public interface IDeleteAdminUserUseCase
{
    /// <summary>
    /// The explicit implementation discards the bool result.
    /// </summary>
    Task Execute(Guid userIdentifier);
}
