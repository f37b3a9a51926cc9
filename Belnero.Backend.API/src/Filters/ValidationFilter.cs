/*
 * Validates action arguments as an MVC action filter, which Program registers globally. The
 * validator type is built from each argument's runtime type, so only validators registered for
 * that exact type are found.
 */
using FluentValidation;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Belnero.Backend.API.Filters;

/// <summary>
/// Runs the registered FluentValidation validators of each action argument before the action; a failure reaches
/// ExceptionFilter as a ValidationException.
/// </summary>
public sealed class ValidationFilter : IAsyncActionFilter
{
    public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
    {
        // Null arguments are skipped because GetType needs an instance.
        foreach (var argument in context.ActionArguments.Values.Where(value => value is not null))
        {
            var validatorType = typeof(IValidator<>).MakeGenericType(argument!.GetType());
            var failures = new List<FluentValidation.Results.ValidationFailure>();
            // All validators registered for the type run, and their errors are collected so that
            // one response reports every failure for that argument.
            foreach (var validator in context.HttpContext.RequestServices.GetServices(validatorType).Cast<IValidator>())
            {
                var result = await validator.ValidateAsync(new ValidationContext<object>(argument), context.HttpContext.RequestAborted);
                failures.AddRange(result.Errors);
            }

            // The filter throws on the first argument that has failures, so arguments after it are
            // not validated.
            if (failures.Count > 0)
                throw new ValidationException(failures);
        }

        // The action runs only when every argument has passed.
        await next();
    }
}
