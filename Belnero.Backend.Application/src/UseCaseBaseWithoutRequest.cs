/*
 * Parameterless variant: validation runs with no input, then ExecuteCore builds the response.
 */
using System.Threading.Tasks;

public abstract class UseCaseBaseWithoutRequest<TResponse>
{
    protected abstract Task<TResponse> ExecuteCore();

    public async Task<TResponse> Execute()
    {
        await ValidateBusinessRules();
        return await ExecuteCore();
    }

    /// <summary>
    /// Completes at once unless overridden.
    /// </summary>
    protected virtual Task ValidateBusinessRules()
    {
        return Task.CompletedTask;
    }
}
