/*
 * Product catalogue endpoints: a paged list read from the query string and a registration that
 * always answers 201, both restricted to the three listed roles and the PRODUCTS module
 * requirement. The route template has no api/ prefix, so the paths are Product/list and
 * Product/register.
 */
using Belnero.Backend.API.Filters;
using Belnero.Backend.Application.UseCases.Product.Commands.Register;
using Belnero.Backend.Application.UseCases.Product.Queries.ListProducts;
using Belnero.Shared.Response.Product;
using Belnero.Shared.Request.Product;
using Belnero.Shared.Request.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// Product controller
/// </summary>
[Route("[controller]")]
[ApiController]
[Authorize(Roles = "Administrator,Company Administrator,Product Manager")]
[RequireCommercialModule("PRODUCTS")]
public sealed class ProductController : ControllerBase
{
    /// <summary>
    /// Lists products
    /// </summary>
    /// <param name="listProducts">Use case</param>
    /// <param name="pageParams">Page parameters</param>
    /// <returns>Products</returns>
    [HttpGet("list")]
    [ProducesResponseType(typeof(IReadOnlyList<ResponseProduct>), StatusCodes.Status200OK)]
    public async Task<IActionResult> List([FromServices] IListProductsUseCase listProducts, [FromQuery] PageParams pageParams)
    {
        // PageParams is filled from query-string values, so the paging comes from the client and
        // is applied inside the use case.
        IList<ResponseProduct> response = await listProducts.Execute(pageParams);

        return Ok(response);
    }

    /// <summary>
    /// Registers a new product
    /// </summary>
    /// <param name="request">Product data</param>
    /// <param name="register">Use case</param>
    /// <returns>Product</returns>
    [HttpPost("register")]
    [ProducesResponseType(typeof(ResponseProduct), StatusCodes.Status201Created)]
    [ProducesResponseType(StatusCodes.Status422UnprocessableEntity)]
    public async Task<IActionResult> Register([FromBody] RequestProduct request, [FromServices] IRegisterProductUseCase register)
    {
        ResponseProduct response = await register.Execute(request);

        // Register only creates, so unlike the HR save routes there is no Id check and the status
        // is always 201.
        return Created(string.Empty, response);
    }
}
