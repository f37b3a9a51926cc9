/*
 * Empty controller routed at "Base" with no actions of its own.
 */
using Microsoft.AspNetCore.Mvc;

namespace Belnero.Backend.API.Controllers;

[Route("[controller]")]
[ApiController]
public class BaseController : ControllerBase
{
}
