/*
 * Maps the CommercialModuleMenu join entity to the commercial_module_menu table in Entity
 * Framework Core, linking one module to one menu through a two-column key.
 */
namespace Belnero.Backend.Infrastructure.Mappings;

using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

public class CommercialModuleMenuMap : IEntityTypeConfiguration<CommercialModuleMenu>
{
    public void Configure(EntityTypeBuilder<CommercialModuleMenu> builder)
    {
        builder.ToTable("commercial_module_menu");

        // The composite key stores each module and menu pair at most once.
        builder.HasKey(x => new { x.ModuleId, x.MenuId });

        builder.Property(x => x.ModuleId).HasColumnName("module_id");
        builder.Property(x => x.MenuId).HasColumnName("menu_id");

        builder.HasOne(x => x.Module)
            .WithMany(x => x.ModuleMenus)
            .HasForeignKey(x => x.ModuleId)
            .OnDelete(DeleteBehavior.Cascade)
            .HasConstraintName("fk_commercial_module_menu_module");

        // WithMany() without an argument gives Menu no collection back to its modules; deleting
        // either side removes the link row.
        builder.HasOne(x => x.Menu)
            .WithMany()
            .HasForeignKey(x => x.MenuId)
            .OnDelete(DeleteBehavior.Cascade)
            .HasConstraintName("fk_commercial_module_menu_menu");
    }
}
