/*
 * Exception that carries an int status code alongside its message.
 */
namespace Belnero.Backend.Domain.Services.DevOps;

public sealed class GitProviderException(string message, int statusCode) : Exception(message)
{
    public int StatusCode { get; } = statusCode;
}
