/*
 * Contract for deleting a company by id, returning no result.
 */
namespace Belnero.Backend.Application.UseCases.Company.Commands.Delete;

public interface IDeleteCompanyUseCase
{
    Task Execute(long id);
}
