/*
 * The concrete exception type, passing message, status code and payload straight through.
 */
namespace Belnero.Shared.Exceptions.ExceptionBase;

public class HttpException : HttpExceptionBase
{
    public HttpException(string message, int statusCode, object? errorPayload = null)
        : base(message, statusCode, errorPayload)
    {
    }
}
