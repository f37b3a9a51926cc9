using Belnero.Backend.Application.UseCases.Menu.Commands.Delete;
using Belnero.Backend.Application.UseCases.Menu.Commands.Register;
using Belnero.Backend.Application.UseCases.Menu.Commands.UploadIcon;
using Belnero.Backend.Application.UseCases.Menu.Queries.GetById;
using Belnero.Backend.Application.UseCases.Menu.Queries.List;
using Belnero.Backend.Application.UseCases.Menu.Commands.Update;
using Belnero.Backend.API.Extensions;
using Belnero.Shared.Request.Menu;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.Api.Controllers;

/// <summary>
/// Every authenticated user can read the menus; the menus are shared by all companies, so only the
/// Administrator role can create, update, delete and upload.
/// </summary>
[ApiController]
[Route("api/[controller]")]
[Authorize]
public class MenuController : ControllerBase
{
    /// <summary>
    /// Busca todos os menus
    /// </summary>
    /// <param name="menuUseCase">Serviço injetado</param>
    /// <param name="active">True para retornar apenas os itens ativos, false para retornar todos</param>
    /// <returns>Lista de menus</returns>
    [HttpGet]
    [ProducesResponseType(typeof(IEnumerable<Belnero.Shared.Response.Menu.ResponseMenu>), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> GetAll([FromServices] IListMenusUseCase menuUseCase, [FromQuery] bool active = true)
    {
        // The filter is carried in a RequestMenu that has only Active set; all other fields keep
        // their defaults.
        var response = await menuUseCase.Execute(new RequestMenu { Active = active });
        return Ok(response);
    }

    /// <summary>
    /// Busca um menu por ID
    /// </summary>
    /// <param name="id">ID do menu</param>
    /// <param name="getMenuByIdUseCase">Serviço injetado</param>
    /// <returns>Menu</returns>
    [HttpGet("{id:long}")]   
    [ProducesResponseType(typeof(Belnero.Shared.Response.Menu.ResponseMenu), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> GetById([FromRoute(Name = "id")] long id, [FromServices] IGetMenuByIdUseCase getMenuByIdUseCase)
    {
        // A missing menu is expected to surface as an exception from the use case, since this
        // action never returns NotFound itself.
        var response = await getMenuByIdUseCase.Execute(id);
        return Ok(response);
    }

    /// <summary>
    /// Cria um novo menu
    /// </summary>
    /// <param name="request">Dados do menu</param>
    /// <param name="registerMenuUseCase">Serviço injetado</param>
    /// <returns>Menu criado</returns>
    [Authorize(Roles = "Administrator")]
    [HttpPost]   
    [ProducesResponseType(typeof(Belnero.Shared.Response.Menu.ResponseMenu), StatusCodes.Status201Created)]
    [ProducesResponseType(StatusCodes.Status422UnprocessableEntity)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> Create([FromBody] RequestMenu request, [FromServices] IRegisterMenuUseCase registerMenuUseCase)
    {
        var response = await registerMenuUseCase.Execute(request);
        // CreatedAtAction builds the Location header from GetById, so renaming that action or its
        // id route parameter breaks this link.
        return CreatedAtAction(nameof(GetById), new { id = response.Id }, response);
    }

    /// <summary>
    /// Atualiza um menu existente
    /// </summary>
    /// <param name="id">ID do menu</param>
    /// <param name="request">Dados atualizados do menu</param>
    /// <param name="updateMenuUseCase">Serviço injetado</param>
    /// <returns>Menu atualizado</returns>
    [Authorize(Roles = "Administrator")]
    [HttpPut("{id:long}")]   
    [ProducesResponseType(typeof(Belnero.Shared.Response.Menu.ResponseMenu), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status422UnprocessableEntity)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> Update([FromRoute] long id, [FromBody] RequestMenu request, [FromServices] IUpdateMenuUseCase updateMenuUseCase)
    {
        // The route id and the body are passed separately, so the use case decides which one wins
        // if they disagree.
        var response = await updateMenuUseCase.Execute(id, request);
        return Ok(response);
    }

    /// <summary>
    /// Remove um menu
    /// </summary>
    /// <param name="id">ID do menu</param>
    /// <param name="deleteMenuUseCase">Serviço injetado</param>
    /// <returns>Sem conteúdo</returns>
    [Authorize(Roles = "Administrator")]
    [HttpDelete("{id:long}")]    
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(StatusCodes.Status404NotFound)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    public async Task<IActionResult> Delete([FromRoute] long id, [FromServices] IDeleteMenuUseCase deleteMenuUseCase)
    {
        // The 204 is returned only if Execute completes; a not-found case must be thrown to reach
        // the exception filter.
        await deleteMenuUseCase.Execute(id);
        return NoContent();
    }

    /// <summary>
    /// Faz upload do ícone de um menu
    /// </summary>
    /// <param name="iconFile">Arquivo de ícone (imagem)</param>
    /// <param name="uploadMenuIconUseCase">Serviço injetado</param>
    /// <returns>Informações da imagem enviada</returns>
    [Authorize(Roles = "Administrator")]
    [HttpPost("upload-icon")]                
    [ProducesResponseType(typeof(Belnero.Shared.Response.Menu.ResponseUploadMenuIcon), StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [ProducesResponseType(StatusCodes.Status401Unauthorized)]
    [Consumes("multipart/form-data")]
    public async Task<IActionResult> UploadIcon(
        [FromForm] IFormFile iconFile,
        [FromServices] IUploadMenuIconUseCase uploadMenuIconUseCase)
    {
        // A missing form field named iconFile leaves the parameter null, and the ToRequestFile
        // call then depends on how that extension handles null.
        var request = new RequestUploadMenuIcon
        {
            IconFile = iconFile.ToRequestFile()
        };

        var response = await uploadMenuIconUseCase.Execute(request);
        return Ok(response);
    }
}
