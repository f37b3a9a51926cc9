/*
 * Lists one page of products, passing the PageParams straight to the read repository and mapping
 * each entity to a ResponseProduct. It checks no business rules; ListProductsValidator caps the
 * page number for this request type.
 */
using Belnero.Backend.GeneratedMappings;
using Belnero.Backend.Domain.Repositories.Product;
using Belnero.Shared.Request.Shared;
using Belnero.Shared.Response.Product;

namespace Belnero.Backend.Application.UseCases.Product.Queries.ListProducts
{
    public class ListProductsUseCase : UseCaseBase<PageParams, IList<ResponseProduct>>, IListProductsUseCase
    {
        private readonly IProductReadOnlyRepository _productReadOnlyRepository;

        public ListProductsUseCase(IProductReadOnlyRepository productReadOnlyRepository)
        {
            _productReadOnlyRepository = productReadOnlyRepository;
        }

        protected override Task ValidateBusinessRules(PageParams request)
        {
            return Task.CompletedTask;
        }

        protected override async Task<IList<ResponseProduct>> ExecuteCore(PageParams request)
        {
            // The result is always a new list, empty when the repository returns no items.
            var products = await _productReadOnlyRepository.ListAsync(request);
            var response = new List<ResponseProduct>();

            foreach (var item in products)
            {
                var responseProduct = new ResponseProduct();
                responseProduct.ApplyToProduct(item);
                response.Add(responseProduct);

            }
            return response;
        }
    }
}
