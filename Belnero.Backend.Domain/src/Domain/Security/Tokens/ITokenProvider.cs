/*
 * Supplies a token string through Value(), which takes no arguments.
 */
namespace Belnero.Backend.Domain.Security.Tokens;

public interface ITokenProvider
{
    string Value();
}
