/*
 * Maps AutomationRun to table automation_run, on top of the shared base columns, and gives each
 * run many frames linked through AutomationRunId, with no navigation from a frame back to its run.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class AutomationRunMap : BaseEntityMap<AutomationRun>
{
    public override void Configure(EntityTypeBuilder<AutomationRun> builder)
    {
        base.Configure(builder);
        builder.ToTable("automation_run");
        builder.HasMany(x => x.Frames).WithOne().HasForeignKey(x => x.AutomationRunId);
    }
}
