/*
 * Extends the job table with descriptive, salary, requirement and company columns, links users to
 * a job and to the user they report to, and adds a job_assignment table joining users to jobs over
 * a date range. Up runs the job changes first and then adds the user columns. Next it assigns the
 * admin user a job, which needs the job_id column added just before. Finally it builds
 * job_assignment.
 */
using FluentMigrator;
using System;

namespace Belnero.Backend.Infrastructure.Migrations.Versions
{
    [Migration(4, "Update Jobs table with ERP professional columns")]
    public sealed class Version0000004 : VersionBase
    {
        public override void Up()
        {
            UpdateTableJobs();
            UpdateTableUser();
            SeedDefaultAdminJob();
            CreateTableJobAssignment();
        }

        private void UpdateTableJobs()
        {
            // Code is NOT NULL, so existing rows receive the default TEMP; the SQL below replaces
            // it with a derived value.
            Alter.Table("job")
                .AddColumn("code").AsString(50).NotNullable().WithDefaultValue("TEMP")
                .AddColumn("description").AsString(500).Nullable()
                .AddColumn("department").AsString(100).Nullable()
                .AddColumn("level").AsString(50).Nullable()
                .AddColumn("job_type").AsString(50).Nullable();
            
            Alter.Table("job")
                .AddColumn("salary_grade").AsString(20).Nullable()
                .AddColumn("min_salary").AsDecimal(18, 2).Nullable()
                .AddColumn("max_salary").AsDecimal(18, 2).Nullable();
            
            Alter.Table("job")
                .AddColumn("required_experience_years").AsInt32().Nullable()
                .AddColumn("required_education").AsString(100).Nullable()
                .AddColumn("skills_required").AsString(1000).Nullable()
                .AddColumn("responsibilities").AsString(2000).Nullable();
            
            // The default true lets this NOT NULL flag be added while rows already exist.
            Alter.Table("job")
                .AddColumn("is_status_active").AsBoolean().NotNullable().WithDefaultValue(true)
                .AddColumn("display_order").AsInt32().Nullable()
                .AddColumn("notes").AsString(2000).Nullable();
            
            Alter.Table("job")
                .AddColumn("id_company").AsInt64().Nullable();

            // Codes are derived from the name. For a row with name ' Gerente de Vendas ' and id 7,
            // TRIM gives 'Gerente de Vendas', each run of non-alphanumeric characters becomes '_',
            // a leading or trailing '_' is stripped, UPPER yields 'GERENTE_DE_VENDAS', and the id
            // suffix makes 'GERENTE_DE_VENDAS_7'.
            Execute.Sql(@"
            UPDATE job
            SET code = UPPER(
                REGEXP_REPLACE(
                    REGEXP_REPLACE(TRIM(name), '[^[:alnum:]]+', '_', 'g'),
                    '^_|_$',
                    '',
                    'g'
                )
            ) || '_' || id
            WHERE code IS NULL OR code = 'TEMP';
        ");

            // This constraint is created only after the rewrite, since rows still holding TEMP
            // would collide. Because the id after the last underscore has no underscores itself,
            // derived codes stay distinct even when two names match.
            Create.UniqueConstraint("uq_job_code").OnTable("job").Column("code");
            Create.Index("ix_job_department").OnTable("job").OnColumn("department");
            Create.Index("ix_job_level").OnTable("job").OnColumn("level");
            Create.Index("ix_job_is_status_active").OnTable("job").OnColumn("is_status_active");
            Create.Index("ix_job_id_company").OnTable("job").OnColumn("id_company");

            // The company table must already exist with an id column for this foreign key to be
            // created.
            Create.ForeignKey("fk_job_company")
                .FromTable("job").ForeignColumn("id_company")
                .ToTable("company").PrimaryColumn("id");
        }

        private void UpdateTableUser()
        {
            Alter.Table("user")
                .AddColumn("job_id").AsInt64().Nullable()
                .AddColumn("reports_to_user_id").AsInt64().Nullable();

            Create.ForeignKey("fk_user_job")
                .FromTable("user").ForeignColumn("job_id")
                .ToTable("job").PrimaryColumn("id");

            // The self-referencing key means reports_to_user_id must be null or the id of an
            // existing user.
            Create.ForeignKey("fk_user_reports_to_user")
                .FromTable("user").ForeignColumn("reports_to_user_id")
                .ToTable("user").PrimaryColumn("id");

            Create.Index("ix_user_job_id").OnTable("user").OnColumn("job_id");
            Create.Index("ix_user_reports_to_user_id").OnTable("user").OnColumn("reports_to_user_id");
            
        }

        private void SeedDefaultAdminJob()
        {
            // Matches on a fixed admin email and the job named Administrador; if either is absent,
            // no row changes and the migration still succeeds.
            Execute.Sql(@"
            UPDATE ""user"" u
            SET job_id = j.id
            FROM job j
            WHERE u.email = 'admin@mail.example'
              AND j.name = 'Administrador';
        ");
        }

        private void CreateTableJobAssignment()
        {
            // Both keys are required, while agreed_salary and end_date may be null.
            CreateTable("job_assignment")
                .WithColumn("id_job").AsInt64().NotNullable()
                .WithColumn("id_user").AsInt64().NotNullable()
                
                .WithColumn("agreed_salary").AsDecimal(18, 2).Nullable()
                
                .WithColumn("start_date").AsDateTime().NotNullable()
                .WithColumn("end_date").AsDateTime().Nullable();

            Create.Index("ix_job_assignment_id_job").OnTable("job_assignment").OnColumn("id_job");
            Create.Index("ix_job_assignment_id_user").OnTable("job_assignment").OnColumn("id_user");
            Create.Index("ix_job_assignment_start_date").OnTable("job_assignment").OnColumn("start_date");
            Create.Index("ix_job_assignment_end_date").OnTable("job_assignment").OnColumn("end_date");
            
            // This composite index is ordered by user, job and start date, which serves lookups of
            // one user's assignments to a job by date. It is not unique, so repeated rows are
            // allowed.
            Create.Index("ix_job_assignment_user_job_start")
                .OnTable("job_assignment")
                .OnColumn("id_user").Ascending()
                .OnColumn("id_job").Ascending()
                .OnColumn("start_date").Ascending();
            
            Create.ForeignKey("fk_job_assignment_job")
                .FromTable("job_assignment").ForeignColumn("id_job")
                .ToTable("job").PrimaryColumn("id");
            
            Create.ForeignKey("fk_job_assignment_user")
                .FromTable("job_assignment").ForeignColumn("id_user")
                .ToTable("user").PrimaryColumn("id");
        }
    }
}
