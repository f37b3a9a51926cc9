/*
 * Shared mapping for BaseEntity types. Id is the key, on an identity column that still accepts
 * explicit values, and register_date and active are mapped as well. Any map that overrides
 * Configure must call base.Configure to keep these columns.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public abstract class BaseEntityMap<T> : IEntityTypeConfiguration<T> where T : BaseEntity
{
    public virtual void Configure(EntityTypeBuilder<T> builder)
    {
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id).HasColumnName("id").UseIdentityByDefaultColumn();
        builder.Property(x => x.RegisterDate).HasColumnName("register_date");
        builder.Property(x => x.Active).HasColumnName("active");
    }
}
