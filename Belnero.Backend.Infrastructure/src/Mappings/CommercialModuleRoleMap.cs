/*
 * Maps the CommercialModuleRole join entity to commercial_module_role, linking a module to a role
 * with an access level and a recommended flag on each link.
 */
namespace Belnero.Backend.Infrastructure.Mappings;

using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

public sealed class CommercialModuleRoleMap : IEntityTypeConfiguration<CommercialModuleRole>
{
    public void Configure(EntityTypeBuilder<CommercialModuleRole> builder)
    {
        builder.ToTable("commercial_module_role");
        // With the composite key, each module and role pair holds a single access level.
        builder.HasKey(x => new { x.ModuleId, x.RoleId });

        builder.Property(x => x.ModuleId).HasColumnName("module_id");
        builder.Property(x => x.RoleId).HasColumnName("role_id");
        builder.Property(x => x.AccessLevel).HasColumnName("access_level").HasMaxLength(40);
        builder.Property(x => x.IsRecommended).HasColumnName("is_recommended");

        builder.HasOne(x => x.Module)
            .WithMany(x => x.ModuleRoles)
            .HasForeignKey(x => x.ModuleId)
            .OnDelete(DeleteBehavior.Cascade);

        // Both relationships cascade, so deleting a module or a role removes its link rows; no
        // constraint names are set, so the default names apply.
        builder.HasOne(x => x.Role)
            .WithMany(x => x.CommercialModules)
            .HasForeignKey(x => x.RoleId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
