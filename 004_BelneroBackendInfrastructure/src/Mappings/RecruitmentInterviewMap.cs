using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class RecruitmentInterviewMap : IEntityTypeConfiguration<RecruitmentInterview>
{
    public void Configure(EntityTypeBuilder<RecruitmentInterview> builder)
    {
        builder.Property(x => x.LocationOrLink).IsRequired(false);
        builder.Property(x => x.Notes).IsRequired(false);
    }
}
