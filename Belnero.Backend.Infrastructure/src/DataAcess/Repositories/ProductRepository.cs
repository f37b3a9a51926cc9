/*
 * Reads and stages products through EF Core. It pages through products in Id order with an
 * optional Active filter and looks one up by its GUID. It also stages new products, which reach
 * the database only when the shared context is saved elsewhere.
 */
using Belnero.Backend.Domain.Entities;
using Belnero.Backend.Domain.Repositories.Product;
using Belnero.Shared.Request.Shared;
using Microsoft.EntityFrameworkCore;

namespace Belnero.Backend.Infrastructure.DataAcess.Repositories
{
    public class ProductRepository : IProductReadOnlyRepository, IProductWriteOnlyRepository
    {
        private readonly PartnerWordDbContext _dbContext;

        public ProductRepository(PartnerWordDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public async Task AddAsync(Domain.Entities.Product prod)
        {
            // The context infers the entity set from the product's type and marks it Added.
            // Nothing is written yet.
            await _dbContext.AddAsync(prod);
        }

        /// <summary>
        /// Lista productos aplicando paginación usando OFFSET/LIMIT.
        /// </summary>
        public async Task<IList<Domain.Entities.Product>> ListAsync(PageParams pageParams, CancellationToken ct = default)
        {
            // Normalizar parámetros
            var page = Math.Max(pageParams.page, 1);
            // Page size is forced into the 1 to 2000 range, so 5000 becomes 2000 and 0 becomes 1.
            // A page of 0 or less is treated as page 1.
            var size = Math.Clamp(pageParams.pageSize, 1, 2000);

            // Consulta base sin tracking para consultas de solo lectura
            var query = _dbContext.Set<Domain.Entities.Product>().AsNoTracking();

            // Aplicar filtro si se especifica el parámetro Active
            if (pageParams.Active.HasValue)
            {
                // When Active is null, the filter is skipped and both active and inactive products
                // are returned.
                query = query.Where(product => product.Active == pageParams.Active.Value);
            }

            // Ordering by Id keeps pages stable between calls. For example, page 3 with size 50
            // skips 100 rows and returns rows 101 to 150.
            return await query
                .OrderBy(p => p.Id)
                .Skip((page - 1) * size)
                .Take(size)
                .ToListAsync(ct);
        }

        /// <summary>
        /// The product is tracked so changes can be saved. The method returns null when no product
        /// has this identifier.
        /// </summary>
        public async Task<Domain.Entities.Product> GetByGuidAsync(Guid guid)
        {
            return await _dbContext.Set<Domain.Entities.Product>()
                .FirstOrDefaultAsync(x => x.ProductIdentifier == guid);
        }
    }
}
