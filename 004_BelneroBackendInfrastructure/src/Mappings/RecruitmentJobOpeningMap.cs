using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class RecruitmentJobOpeningMap : IEntityTypeConfiguration<RecruitmentJobOpening>
{
    public void Configure(EntityTypeBuilder<RecruitmentJobOpening> builder)
    {
        builder.Property(x => x.Department).IsRequired(false);
        builder.Property(x => x.Location).IsRequired(false);
        builder.Property(x => x.Description).IsRequired(false);
        builder.Property(x => x.Requirements).IsRequired(false);
        builder.Property(x => x.Benefits).IsRequired(false);
    }
}
