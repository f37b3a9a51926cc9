/*
 * Writes every change staged on the injected PartnerWordDbContext in a single SaveChangesAsync
 * call, passing no cancellation token.
 */
using Belnero.Backend.Domain.Repositories;

namespace Belnero.Backend.Infrastructure.DataAcess;

public sealed class UnityOfWork(PartnerWordDbContext dbContext) : IUnityOfWork
{
    public async Task CommitAsync() => await dbContext.SaveChangesAsync();
}
