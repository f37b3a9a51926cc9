/*
 * Returns a paged role list; the class requires any authenticated user, and the action narrows
 * that further.
 */
using Belnero.Backend.Application.UseCases.Role.Queries.ListRoles;
using Belnero.Shared.Response.Role;
using Belnero.Shared.Request.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

/// <summary>
/// RoleController
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class RoleController : ControllerBase
{
    /// <summary>
    /// Role List
    /// </summary>
    /// <param name="listRoles">Use Case</param>
    /// <param name="pageParams">Page Parameters</param>
    /// <returns>Roles</returns>
    [Authorize(Roles = "Administrator,Company Administrator")]
    [HttpGet("list")] 
    [ProducesResponseType(typeof(IList<ResponseRole>), StatusCodes.Status200OK)]
    public async Task<IActionResult> GetRoleList([FromServices] IListRolesUseCase listRoles, [FromQuery] PageParams pageParams)
    {
        // Both Authorize attributes must pass, so only Administrator or Company Administrator
        // callers reach this call, with paging taken from the query string.
        IList<ResponseRole> roleList = await listRoles.Execute(pageParams);

        return Ok(roleList);
    }
}
