/*
 * Declares an asynchronous product listing that takes optional PageParams, null by default, and
 * returns a list of ResponseProduct.
 */
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.Product;

namespace Belnero.Backend.Application.UseCases.Product.Queries.ListProducts;

public interface IListProductsUseCase
{
    Task<IList<ResponseProduct>> Execute(PageParams? request = null);
}
