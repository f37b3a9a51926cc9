/*
 * Declares an asynchronous contract that maps a RequestProduct to a ResponseProduct, using the
 * shared product request and response types.
 */
using Belnero.Shared.Request.Product;
using Belnero.Shared.Response.Product;

namespace Belnero.Backend.Application.UseCases.Product.Commands.Register;

public interface IRegisterProductUseCase
{
    Task<ResponseProduct> Execute(RequestProduct request);
}
