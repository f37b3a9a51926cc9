using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class RecruitmentOfferMap : IEntityTypeConfiguration<RecruitmentOffer>
{
    public void Configure(EntityTypeBuilder<RecruitmentOffer> builder)
    {
        builder.Property(x => x.Notes).IsRequired(false);
    }
}
