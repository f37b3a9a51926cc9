/*
 * Sets only the column name of PayrollRubric.ESocialNatureCode; the rest of the entity is left to
 * conventions or to other configuration.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class PayrollRubricMap : IEntityTypeConfiguration<PayrollRubric>
{
    public void Configure(EntityTypeBuilder<PayrollRubric> builder) =>
        builder.Property(x => x.ESocialNatureCode).HasColumnName("esocial_nature_code");
}
