/*
 * Registers a product from a request. It normalizes the request's fields, maps them onto a new
 * Product entity, adds it through the write repository and commits through the unit of work. The
 * normalizing step changes the request object itself, and the response is built from the entity
 * after the commit.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories;
using Belnero.Backend.Domain.Repositories.Product;
using Belnero.Shared.Request.Product;
using Belnero.Shared.Response.Product;

namespace Belnero.Backend.Application.UseCases.Product.Commands.Register
{
    public sealed class RegisterProductUseCase : UseCaseBase<RequestProduct, ResponseProduct>, IRegisterProductUseCase
    {
        private readonly IProductWriteOnlyRepository _productWriteOnlyRepository;
        private readonly IUnityOfWork _unityOfWork;

        public RegisterProductUseCase(
            IProductWriteOnlyRepository productWriteOnlyRepository,
            IUnityOfWork unityOfWork)
        {
            _productWriteOnlyRepository = productWriteOnlyRepository;
            _unityOfWork = unityOfWork;
        }

        protected override async Task<ResponseProduct> ExecuteCore(RequestProduct request)
        {
            // Trim throws on a null Name; a null Description or BarCode is stored empty, as the
            // columns require a value. The validator only checks that Name is not empty.
            request.Name = request.Name.Trim();
            request.Description = request.Description?.Trim() ?? string.Empty;
            request.BarCode = request.BarCode?.Trim() ?? string.Empty;
            // A request without an identifier or register date gets a new Guid and the current UTC
            // time; supplied values are kept as they are.
            request.ProductIdentifier = request.ProductIdentifier == Guid.Empty ? Guid.NewGuid() : request.ProductIdentifier;
            request.RegisterDate = request.RegisterDate == default ? DateTimeOffset.UtcNow : request.RegisterDate;

            var product = new Domain.Entities.Product();
            product.ApplyFromRequestProduct(request);

            await _productWriteOnlyRepository.AddAsync(product);
            await _unityOfWork.CommitAsync();

            var response = new ResponseProduct();
            // Mapped from the entity after CommitAsync rather than from the request.
            response.ApplyToProduct(product);

            return response;
        }
    }
}
