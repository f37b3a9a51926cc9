/*
 * Declares storage for automation runs and the frames added to them.
 */
using Belnero.Backend.Domain.Entities;

namespace Belnero.Backend.Domain.Repositories.Automations;

public interface IAutomationRepository
{
    Task<IList<AutomationRun>> ListRunsAsync(long companyId, CancellationToken ct = default);
    Task<AutomationRun?> GetRunAsync(Guid runGuid, long companyId, CancellationToken ct = default);
    /// <summary>
    /// Unlike GetRunAsync, this lookup takes only the run Guid and no company id.
    /// </summary>
    Task<AutomationRun?> GetRunForUpdateAsync(Guid runGuid, CancellationToken ct = default);
    Task AddRunAsync(AutomationRun run, CancellationToken ct = default);
    void UpdateRun(AutomationRun run);
    Task AddFrameAsync(AutomationRunFrame frame, CancellationToken ct = default);
}
