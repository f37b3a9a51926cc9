using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class RecruitmentEvaluationMap : IEntityTypeConfiguration<RecruitmentEvaluation>
{
    public void Configure(EntityTypeBuilder<RecruitmentEvaluation> builder)
    {
        builder.Property(x => x.Strengths).IsRequired(false);
        builder.Property(x => x.Risks).IsRequired(false);
        builder.Property(x => x.Comments).IsRequired(false);
    }
}
