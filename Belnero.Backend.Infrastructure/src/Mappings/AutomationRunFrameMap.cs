/*
 * Maps the automation run frame entity onto the automation_run_frame table. It lists the required
 * columns and their text length limits, and it keeps frame numbers unique within each run.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class AutomationRunFrameMap : BaseEntityMap<AutomationRunFrame>
{
    public override void Configure(EntityTypeBuilder<AutomationRunFrame> builder)
    {
        // The base mapping runs first, so the rules below are added to whatever it has already
        // configured.
        base.Configure(builder);

        builder.ToTable("automation_run_frame");
        builder.Property(x => x.AutomationRunId).HasColumnName("automation_run_id").IsRequired();
        builder.Property(x => x.FrameNumber).HasColumnName("frame_number").IsRequired();
        builder.Property(x => x.CapturedAt).HasColumnName("captured_at").IsRequired();
        // Every column is NOT NULL, and the three text columns are capped at 260, 700 and 80
        // characters.
        builder.Property(x => x.Caption).HasColumnName("caption").HasMaxLength(260).IsRequired();
        builder.Property(x => x.FilePath).HasColumnName("file_path").HasMaxLength(700).IsRequired();
        builder.Property(x => x.ContentType).HasColumnName("content_type").HasMaxLength(80).IsRequired();
        builder.Property(x => x.ByteSize).HasColumnName("byte_size").IsRequired();
        // The composite unique index allows only one row per run and frame number. For example,
        // run 5 can't store frame 3 twice, but runs 5 and 6 can each have a frame 3.
        builder.HasIndex(x => new { x.AutomationRunId, x.FrameNumber })
            .IsUnique()
            .HasDatabaseName("uq_automation_run_frame_number");
    }
}
