/*
 * Declares the automation run operations: listing runs and fetching one run or one frame file by
 * number, each scoped to a company id, and starting a weather automation from a request plus
 * context.
 */
using Belnero.Shared.Request.Automations;
using Belnero.Shared.Response.Automations;

namespace Belnero.Backend.Application.UseCases.Automations;

public interface IAutomationRunner
{
    Task<IReadOnlyCollection<ResponseAutomationRun>> ListRunsAsync(long companyId, CancellationToken ct);
    Task<ResponseAutomationRun?> GetRunAsync(Guid runId, long companyId, CancellationToken ct);
    Task<AutomationFrameFile?> GetFrameFileAsync(Guid runId, int frameNumber, long companyId, CancellationToken ct);
    Task<ResponseAutomationRun> StartWeatherAsync(RequestWeatherAutomation request, AutomationRequestContext context, CancellationToken ct);
}
