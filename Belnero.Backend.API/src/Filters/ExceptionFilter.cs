/*
 * Turns exceptions thrown by MVC actions into JSON objects with Title, Status and an Errors list
 * of Key/Message pairs. The handler is chosen by exception type. HttpExceptionBase keeps its own
 * status code, and FluentValidation's ValidationException becomes a 422 keyed by property name.
 * Anything else becomes a 500 whose message reveals nothing from the exception.
 */
using Belnero.Shared.Exceptions.ExceptionBase;
using Belnero.Shared.Exceptions.Helpers;
using FluentValidation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Belnero.Backend.API.Filters;

public class ExceptionFilter : IExceptionFilter
{
    public void OnException(ExceptionContext context)
    {
        switch (context.Exception)
        {
            // HttpExceptionBase is matched first, so its subclasses never reach the later cases.
            case HttpExceptionBase httpException:
                HandleHttpException(context, httpException);
                break;
            case ValidationException validationException:
                HandleFluentValidationException(context, validationException);
                break;
            default:
                HandleUnknownException(context);
                break;
        }
    }

    private void HandleHttpException(ExceptionContext context, HttpExceptionBase exception)
    {
        var statusCode = exception.StatusCode;

        // Errors are chosen in three steps. ErrorOnValidationException gives its own keyed errors,
        // and a payload that is already an IEnumerable<object> is passed through as is. Anything
        // else becomes a single entry. A string payload is an IEnumerable<char>, not an
        // IEnumerable<object>, so it lands in the last case. Example: with a null payload and the
        // message "Not found", Errors is [{Key:"", Message:"Not found"}].
        var errors = exception switch
        {
            ErrorOnValidationException e =>
                e.Errors.Select(e => new { Key = e.Key, Message = e.Message }),

            _ when exception.ErrorPayload is IEnumerable<object> list => list,

            _ => new List<object>
            {
                new { Key = "", Message = exception.ErrorPayload?.ToString() ?? exception.Message }
            }
        };

        // The exception's Message doubles as the response Title.
        var errorResponse = new
        {
            Title = exception.Message,
            Status = statusCode,
            Errors = errors
        };

        context.Result = new ObjectResult(errorResponse)
        {
            StatusCode = statusCode
        };
    }


    private void HandleFluentValidationException(ExceptionContext context, ValidationException exception)
    {
        // The 422 status is fixed for every FluentValidation failure, and each error's
        // PropertyName becomes its Key.
        var errorResponse = new
        {
            Title = "Validation Failed",
            Status = 422,
            Errors = exception.Errors.Select(e => new { Key = e.PropertyName, Message = e.ErrorMessage })
        };

        context.Result = new ObjectResult(errorResponse)
        {
            StatusCode = 422
        };
    }


    private void HandleUnknownException(ExceptionContext context)
    {
        // The exception's details are neither included in the response nor logged by this method.
        var errorResponse = new
        {
            Title = "Internal Server Error",
            Status = 500,
            Errors = new[] { new { Key = "", Message = "An unexpected error occurred." } }
        };

        context.Result = new ObjectResult(errorResponse)
        {
            StatusCode = StatusCodes.Status500InternalServerError
        };
    }
}
