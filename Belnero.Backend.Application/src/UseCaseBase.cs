/*
 * Use-case template: awaited validation first, then the subclass's core step produces the result.
 */
using System.Threading.Tasks;

public abstract class UseCaseBase<TRequest, TResponse>
{
    protected abstract Task<TResponse> ExecuteCore(TRequest request);

    public async Task<TResponse> Execute(TRequest request)
    {
        await ValidateBusinessRules(request);
        return await ExecuteCore(request);
    }

    /// <summary>
    /// Does nothing unless overridden; override and throw to reject a request.
    /// </summary>
    protected virtual Task ValidateBusinessRules(TRequest request)
    {
        return Task.CompletedTask;
    }
}
