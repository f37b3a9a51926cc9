/*
 * A 422 exception holding key and message pairs, copied by ToList so the input is enumerated once.
 */
namespace Belnero.Shared.Exceptions.ExceptionBase;

public class ErrorOnValidationException : HttpException
{
    public ErrorOnValidationException(IEnumerable<(string Key, string Message)> errors, string title)
        : base(title, 422)
    {
        Errors = errors.ToList();
    }

    public IReadOnlyList<(string Key, string Message)> Errors { get; }
}
