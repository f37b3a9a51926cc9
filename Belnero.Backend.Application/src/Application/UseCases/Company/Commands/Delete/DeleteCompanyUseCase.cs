/*
 * Deactivates a company instead of removing it, then bumps the context version for its users with
 * the current Unix seconds, committing each step separately. An unknown id yields NotFound.
 */
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Company;
using Belnero.Backend.Domain.Repositories.User;
using Belnero.Shared.Exceptions.Helpers;

namespace Belnero.Backend.Application.UseCases.Company.Commands.Delete;

public sealed class DeleteCompanyUseCase(
    ICompanyUpdateOnlyRepository companyUpdateOnlyRepository,
    IUserUpdateOnlyRepository userUpdateOnlyRepository,
    IUnityOfWork unityOfWork) : IDeleteCompanyUseCase
{
    public async Task Execute(long id)
    {
        var company = await companyUpdateOnlyRepository.GetByIdForUpdateAsync(id) ?? throw HttpError.NotFound("Empresa nao encontrada.");
        company.Active = false;
        companyUpdateOnlyRepository.Update(company);
        await unityOfWork.CommitAsync();
        // checked raises an OverflowException instead of wrapping if the seconds value passes
        // int.MaxValue.
        await userUpdateOnlyRepository.BumpContextVersionForCompanyAsync(company.Id, checked((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
        await unityOfWork.CommitAsync();
    }
}
