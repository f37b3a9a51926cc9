/*
 * Abstract exception base that carries an HTTP status code and an optional error payload alongside
 * its message.
 */
namespace Belnero.Shared.Exceptions.ExceptionBase;

public abstract class HttpExceptionBase : Exception
{
    protected HttpExceptionBase(string message, int statusCode, object? errorPayload = null) : base(message)
    {
        StatusCode = statusCode;
        ErrorPayload = errorPayload;
    }

    public int StatusCode { get; }

    public object? ErrorPayload { get; }
}
