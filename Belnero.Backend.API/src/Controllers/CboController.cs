/*
 * Exposes the CBO occupation code list over HTTP to authenticated callers. Every action reads from
 * the injected ICboService and turns domain concepts into response objects through the shared
 * MapToResponse. Each action wraps its work in a try/catch that logs the exception and returns a
 * 500 with a fixed plain-text message, so failures inside these actions are answered here and do
 * not propagate. Lookup by code answers 404 when the service yields null, and search rejects a
 * blank term with 400 before the service is called.
 */
using Belnero.Backend.Domain.Interfaces;
using Belnero.Shared.Request.Cbo;
using Belnero.Shared.Response.Cbo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.Api.Controllers;

[ApiController]
[Route("api/[controller]")]
[Authorize]
public class CboController : ControllerBase
{
    private readonly ICboService _cboService;
    private readonly ILogger<CboController> _logger;

    public CboController(ICboService cboService, ILogger<CboController> logger)
    {
        _cboService = cboService;
        _logger = logger;
    }

    /// <summary>
    /// Retorna todos os códigos CBO disponíveis no sistema
    /// </summary>
    [HttpGet]
    [ProducesResponseType(typeof(IEnumerable<ResponseCboConcept>), 200)]
    public IActionResult GetAll()
    {
        try
        {
            var cboConcepts = _cboService.GetAll();
            // ToList forces the deferred Select to run inside the try, so a mapping error is
            // logged and turned into a 500 here rather than surfacing later during serialization.
            var response = cboConcepts.Select(MapToResponse).ToList();

            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao buscar todos os CBOs");
            return StatusCode(500, "Erro ao buscar dados do CBO");
        }
    }

    /// <summary>
    /// Busca um CBO pelo código exato
    /// </summary>
    /// <param name="code">Código CBO (ex: 2124-05)</param>
    [HttpGet("{code}")]
    [ProducesResponseType(typeof(ResponseCboConcept), 200)]
    [ProducesResponseType(404)]
    public IActionResult GetByCode(string code)
    {
        try
        {
            var concept = _cboService.GetByCode(code);

            // A null from the service means no concept matched, and the 404 message echoes the
            // requested code.
            if (concept == null)
                return NotFound($"CBO com código '{code}' não encontrado");

            return Ok(MapToResponse(concept));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao buscar CBO por código: {Code}", code);
            return StatusCode(500, "Erro ao buscar dados do CBO");
        }
    }

    /// <summary>
    /// Busca CBOs por termo de busca (código ou descrição)
    /// </summary>
    [HttpPost("search")]
    [ProducesResponseType(typeof(IEnumerable<ResponseCboConcept>), 200)]
    public IActionResult Search([FromBody] RequestCboSearch request)
    {
        try
        {
            // Null, empty and whitespace-only terms such as "   " are all rejected before the
            // service is called.
            if (string.IsNullOrWhiteSpace(request.Term))
                return BadRequest("O termo de busca é obrigatório");

            // MaxResults is passed through unchanged, so any cap or default on the number of
            // results is the service's rule.
            var results = _cboService.Search(request.Term, request.MaxResults);
            var response = results.Select(MapToResponse).ToList();

            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao buscar CBOs com termo: {Term}", request.Term);
            return StatusCode(500, "Erro ao buscar dados do CBO");
        }
    }

    /// <summary>
    /// Retorna informações do code system CBO
    /// </summary>
    [HttpGet("system")]
    [ProducesResponseType(typeof(ResponseCboCodeSystem), 200)]
    public IActionResult GetCodeSystem()
    {
        try
        {
            var codeSystem = _cboService.GetCodeSystem();
            // The response carries only the code system's metadata; TotalConcepts is the size of
            // the Concept list, and the concepts themselves are not sent.
            var response = new ResponseCboCodeSystem
            {
                ResourceType = codeSystem.ResourceType,
                Id = codeSystem.Id,
                Url = codeSystem.Url,
                Version = codeSystem.Version,
                Name = codeSystem.Name,
                Title = codeSystem.Title,
                Description = codeSystem.Description,
                TotalConcepts = codeSystem.Concept.Count
            };

            return Ok(response);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao buscar sistema de código CBO");
            return StatusCode(500, "Erro ao buscar dados do CBO");
        }
    }

    #region Private Methods

    /// <summary>
    /// A concept whose Property is null maps to a null Property in the response, not an empty list.
    /// </summary>
    private static ResponseCboConcept MapToResponse(Domain.ValueObjects.CboConcept concept)
    {
        return new ResponseCboConcept
        {
            Code = concept.Code,
            Display = concept.Display,
            Property = concept.Property?.Select(p => new ResponseCboProperty
            {
                Code = p.Code,
                ValueBoolean = p.ValueBoolean,
                ValueString = p.ValueString
            }).ToList()
        };
    }

    #endregion
}
