/*
 * Declares one member, CommitAsync, which takes no cancellation token.
 */
namespace Belnero.Backend.Domain.Repositories;

public interface IUnityOfWork
{
    Task CommitAsync();
}
