/*
 * Configures EmployeeLeaveRequest's two links to User. The requester goes through UserId and is
 * paired with User.LeaveRequests. The reviewer goes through ReviewedByUserId and has no inverse
 * collection.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Belnero.Backend.Infrastructure.Mappings;

public sealed class EmployeeLeaveRequestMap : IEntityTypeConfiguration<EmployeeLeaveRequest>
{
    public void Configure(EntityTypeBuilder<EmployeeLeaveRequest> builder)
    {
        builder.HasOne(x => x.User).WithMany(x => x.LeaveRequests).HasForeignKey(x => x.UserId);
        builder.HasOne(x => x.ReviewedByUser).WithMany().HasForeignKey(x => x.ReviewedByUserId);
    }
}
