/*
 * Maps UserCompanyJob to the user_company_job table, where each row links a user, a company and a
 * job. The key is all three ids together, so one user can hold several jobs in a company but not
 * the same job there twice. Every foreign key cascades on delete, so removing a user, company or
 * job also removes its link rows.
 */
using Belnero.Backend.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

public class UserCompanyJobMap : IEntityTypeConfiguration<UserCompanyJob>
{
    public void Configure(EntityTypeBuilder<UserCompanyJob> builder)
    {
        builder.ToTable("user_company_job");

        // 🔹 Chave composta obrigatória
        builder.HasKey(x => new
        {
            x.UserId,
            x.CompanyId,
            x.JobId
        });

        builder.Property(x => x.UserId)
            .HasColumnName("user_id");

        builder.Property(x => x.CompanyId)
            .HasColumnName("company_id");

        builder.Property(x => x.JobId)
            .HasColumnName("job_id");

        // 🔹 USER
        builder.HasOne(x => x.User)
            .WithMany(u => u.UserCompanies)
            .HasForeignKey(x => x.UserId)
            .OnDelete(DeleteBehavior.Cascade);

        // 🔹 COMPANY
        builder.HasOne(x => x.Company)
            .WithMany(c => c.UserCompanies)
            .HasForeignKey(x => x.CompanyId)
            .HasConstraintName("fk_ucj_company")
            .OnDelete(DeleteBehavior.Cascade);

        // 🔹 JOB
        builder.HasOne(x => x.Job)
            .WithMany(j => j.UserCompanyJobs)
            .HasForeignKey(x => x.JobId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
