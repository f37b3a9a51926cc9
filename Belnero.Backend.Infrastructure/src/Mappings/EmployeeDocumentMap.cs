/*
 * Configures EmployeeDocument's two links to User. The owner goes through UserId and is paired
 * with User.EmployeeDocuments. The reviewer goes through ReviewedByUserId and has no inverse
 * collection.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class EmployeeDocumentMap : IEntityTypeConfiguration<EmployeeDocument>
{
    public void Configure(EntityTypeBuilder<EmployeeDocument> builder)
    {
        builder.HasOne(x => x.User).WithMany(x => x.EmployeeDocuments).HasForeignKey(x => x.UserId);
        builder.HasOne(x => x.ReviewedByUser).WithMany().HasForeignKey(x => x.ReviewedByUserId);
    }
}
