/*
 * Factory for HttpException instances with fixed status codes: 404, 409, 403, 401 and 503, and 422
 * for validation. The methods return the exception instead of throwing it, so callers write "throw
 * HttpError.Unauthorized(...)". Both UnprocessableEntity overloads build an
 * ErrorOnValidationException.
 */
using Belnero.Shared.Exceptions.ExceptionBase;

namespace Belnero.Shared.Exceptions.Helpers;

public static class HttpError
{
    public static HttpException NotFound(string message) => new(message, 404);

    public static HttpException Conflict(string message) => new(message, 409);

    public static HttpException Forbidden(string message) => new(message, 403);

    public static HttpException Unauthorized(string message) => new(message, 401);

    public static HttpException ServiceUnavailable(string message) => new(message, 503);

    /// <summary>
    /// The single-error form wraps one key and message pair into a one-element collection; the
    /// other overload supplies a default title.
    /// </summary>
    public static HttpException UnprocessableEntity(string key, string message, string title) =>
        new ErrorOnValidationException([(key, message)], title);

    public static HttpException UnprocessableEntity(IEnumerable<(string Key, string Message)> errors, string title = "Falha na validacao") =>
        new ErrorOnValidationException(errors, title);
}
