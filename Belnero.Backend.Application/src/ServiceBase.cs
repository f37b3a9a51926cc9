/*
 * Template for async handlers: awaits an overridable validation step, then the subclass's core
 * work.
 */
using System.Threading.Tasks;

public abstract class ServiceBase<TRequest, TResponse>
{
    protected abstract Task<TResponse> ExecuteCore(TRequest request);

    public async Task<TResponse> Execute(TRequest request)
    {
        // An exception thrown here means ExecuteCore never runs.
        await ValidateBusinessRules(request);
        return await ExecuteCore(request);
    }

    protected virtual Task ValidateBusinessRules(TRequest request)
    {
        return Task.CompletedTask;
    }
}
