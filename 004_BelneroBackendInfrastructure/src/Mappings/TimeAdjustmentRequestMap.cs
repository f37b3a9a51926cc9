using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class TimeAdjustmentRequestMap : IEntityTypeConfiguration<TimeAdjustmentRequest>
{
    public void Configure(EntityTypeBuilder<TimeAdjustmentRequest> builder)
    {
        builder.Property(x => x.ReviewComment).IsRequired(false);
    }
}
