/*
 * Creates the PostgreSQL schema for recruitment: job openings, pipeline stages, candidates,
 * interviews, evaluations and offers, each tied to a company row. Up builds the tables in
 * dependency order, so every foreign key points at a table that already exists. Each table sits
 * behind its own existence check, so a partly applied schema can be completed. After the tables,
 * one SQL batch seeds default stages per company, adds a menu entry, grants it to the
 * Administrator role and raises user context versions.
 */
namespace Belnero.Backend.Infrastructure.Migrations.Versions;

using System.Data;
using global::FluentMigrator;

/// <summary>
/// The foreign keys below need the company, job and user tables to exist before this migration
/// runs.
/// </summary>
[Migration(17, "Add recruitment and selection module")]
public sealed class Version0000017 : VersionBase
{
    /// <summary>
    /// Candidate references opening and stage, and interview, evaluation and offer reference
    /// candidate, so the tables must be created in this order. The seeding SQL at the end sits
    /// outside every Exists guard, so it runs each time Up runs and avoids duplicates only through
    /// its own NOT EXISTS and ON CONFLICT checks.
    /// </summary>
    public override void Up()
    {
        // The guard covers the table and its foreign keys together: if the table exists, its keys
        // are not recreated and its columns are not compared with this definition.
        if (!Schema.Table("recruitment_job_opening").Exists())
        {
            // status, work_mode and employment_type are plain strings with defaults, not database
            // enums, so any value up to 40 characters is accepted; headcount defaults to 1.
            Create.Table("recruitment_job_opening")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("job_id").AsInt64().Nullable()
                .WithColumn("title").AsString(180).NotNullable()
                .WithColumn("department").AsString(120).Nullable()
                .WithColumn("location").AsString(160).Nullable()
                .WithColumn("work_mode").AsString(40).NotNullable().WithDefaultValue("OnSite")
                .WithColumn("employment_type").AsString(40).NotNullable().WithDefaultValue("CLT")
                .WithColumn("headcount").AsInt32().NotNullable().WithDefaultValue(1)
                .WithColumn("salary_min").AsDecimal(12, 2).Nullable()
                .WithColumn("salary_max").AsDecimal(12, 2).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Draft")
                .WithColumn("opened_at").AsDateTime().Nullable()
                .WithColumn("closed_at").AsDateTime().Nullable()
                .WithColumn("description").AsString(4000).Nullable()
                .WithColumn("requirements").AsString(4000).Nullable()
                .WithColumn("benefits").AsString(4000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Deleting a company deletes its openings.
            Create.ForeignKey("fk_recruitment_job_opening_company").FromTable("recruitment_job_opening").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // Deleting a job only clears job_id, which is why that column is nullable.
            Create.ForeignKey("fk_recruitment_job_opening_job").FromTable("recruitment_job_opening").ForeignColumn("job_id").ToTable("job").PrimaryColumn("id").OnDelete(Rule.SetNull);
        }

        if (!Schema.Table("recruitment_pipeline_stage").Exists())
        {
            // display_order has no default, so every insert must supply it. The SQL at the end of
            // Up gives each company six stages ordered 1 to 6, and only the last, of type Hired,
            // has is_final true. It skips any stage whose name the company already has, so a
            // company that already has 'Triagem' gets only the other five, and companies created
            // later get none from this migration.
            Create.Table("recruitment_pipeline_stage")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("name").AsString(120).NotNullable()
                .WithColumn("display_order").AsInt32().NotNullable()
                .WithColumn("stage_type").AsString(60).NotNullable().WithDefaultValue("Screening")
                .WithColumn("is_final").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_recruitment_stage_company").FromTable("recruitment_pipeline_stage").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
        }

        if (!Schema.Table("recruitment_candidate").Exists())
        {
            // Opening, current stage and converted user are all nullable links, so a candidate row
            // can exist without any of them.
            Create.Table("recruitment_candidate")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("job_opening_id").AsInt64().Nullable()
                .WithColumn("current_stage_id").AsInt64().Nullable()
                .WithColumn("converted_user_id").AsInt64().Nullable()
                .WithColumn("name").AsString(180).NotNullable()
                .WithColumn("email").AsString(180).NotNullable()
                .WithColumn("phone").AsString(60).Nullable()
                .WithColumn("source").AsString(100).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("New")
                .WithColumn("expected_salary").AsDecimal(12, 2).Nullable()
                .WithColumn("available_from").AsDateTime().Nullable()
                .WithColumn("resume_url").AsString(500).Nullable()
                .WithColumn("linkedin_url").AsString(500).Nullable()
                .WithColumn("portfolio_url").AsString(500).Nullable()
                .WithColumn("notes").AsString(3000).Nullable()
                .WithColumn("converted_at").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Removing a company deletes its candidates, and the candidate cascades on the child
            // tables then remove their interviews, evaluations and offers.
            Create.ForeignKey("fk_recruitment_candidate_company").FromTable("recruitment_candidate").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_recruitment_candidate_opening").FromTable("recruitment_candidate").ForeignColumn("job_opening_id").ToTable("recruitment_job_opening").PrimaryColumn("id").OnDelete(Rule.SetNull);
            // Deleting a stage keeps its candidates and sets their current_stage_id to null
            // instead of blocking the delete.
            Create.ForeignKey("fk_recruitment_candidate_stage").FromTable("recruitment_candidate").ForeignColumn("current_stage_id").ToTable("recruitment_pipeline_stage").PrimaryColumn("id").OnDelete(Rule.SetNull);
            Create.ForeignKey("fk_recruitment_candidate_converted_user").FromTable("recruitment_candidate").ForeignColumn("converted_user_id").ToTable("user").PrimaryColumn("id").OnDelete(Rule.SetNull);
        }

        if (!Schema.Table("recruitment_interview").Exists())
        {
            // scheduled_at is required and has no default, and duration_minutes defaults to 60.
            // interviewer_user_id may be null, and it also becomes null when the interviewer's
            // user row is deleted.
            Create.Table("recruitment_interview")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("candidate_id").AsInt64().NotNullable()
                .WithColumn("interviewer_user_id").AsInt64().Nullable()
                .WithColumn("interview_type").AsString(80).NotNullable().WithDefaultValue("Behavioral")
                .WithColumn("scheduled_at").AsDateTime().NotNullable()
                .WithColumn("duration_minutes").AsInt32().NotNullable().WithDefaultValue(60)
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Scheduled")
                .WithColumn("location_or_link").AsString(500).Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_recruitment_interview_company").FromTable("recruitment_interview").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // Interviews are deleted with their candidate.
            Create.ForeignKey("fk_recruitment_interview_candidate").FromTable("recruitment_interview").ForeignColumn("candidate_id").ToTable("recruitment_candidate").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_recruitment_interview_user").FromTable("recruitment_interview").ForeignColumn("interviewer_user_id").ToTable("user").PrimaryColumn("id").OnDelete(Rule.SetNull);
        }

        if (!Schema.Table("recruitment_evaluation").Exists())
        {
            // The three scores are required integers with no default and no range in the schema,
            // so any 32-bit value is accepted.
            Create.Table("recruitment_evaluation")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("candidate_id").AsInt64().NotNullable()
                .WithColumn("evaluator_user_id").AsInt64().NotNullable()
                .WithColumn("technical_score").AsInt32().NotNullable()
                .WithColumn("culture_score").AsInt32().NotNullable()
                .WithColumn("communication_score").AsInt32().NotNullable()
                .WithColumn("recommendation").AsString(40).NotNullable().WithDefaultValue("Hold")
                .WithColumn("strengths").AsString(2000).Nullable()
                .WithColumn("risks").AsString(2000).Nullable()
                .WithColumn("comments").AsString(3000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_recruitment_evaluation_company").FromTable("recruitment_evaluation").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_recruitment_evaluation_candidate").FromTable("recruitment_evaluation").ForeignColumn("candidate_id").ToTable("recruitment_candidate").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // Rule.None adds no ON DELETE action, so PostgreSQL's default applies: deleting a user
            // who still has evaluations is rejected, unlike interviews, where the interviewer is
            // set to null.
            Create.ForeignKey("fk_recruitment_evaluation_user").FromTable("recruitment_evaluation").ForeignColumn("evaluator_user_id").ToTable("user").PrimaryColumn("id").OnDelete(Rule.None);
        }

        if (!Schema.Table("recruitment_offer").Exists())
        {
            // salary and start_date are required, so an offer row cannot be stored until both are
            // known; contract_type and status use the same defaults as openings.
            Create.Table("recruitment_offer")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("candidate_id").AsInt64().NotNullable()
                .WithColumn("job_id").AsInt64().Nullable()
                .WithColumn("salary").AsDecimal(12, 2).NotNullable()
                .WithColumn("start_date").AsDateTime().NotNullable()
                .WithColumn("contract_type").AsString(40).NotNullable().WithDefaultValue("CLT")
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Draft")
                .WithColumn("sent_at").AsDateTime().Nullable()
                .WithColumn("accepted_at").AsDateTime().Nullable()
                .WithColumn("expires_at").AsDateTime().Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_recruitment_offer_company").FromTable("recruitment_offer").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_recruitment_offer_candidate").FromTable("recruitment_offer").ForeignColumn("candidate_id").ToTable("recruitment_candidate").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // As on openings, deleting the job only clears the link.
            Create.ForeignKey("fk_recruitment_offer_job").FromTable("recruitment_offer").ForeignColumn("job_id").ToTable("job").PrimaryColumn("id").OnDelete(Rule.SetNull);
        }

        // The doubled quotes produce "user", quoted because user is reserved in PostgreSQL. The
        // menu row is added only when a top-level menu named 'Recursos Humanos' exists and no menu
        // already has the path; otherwise the grant finds no menu and inserts nothing. Its
        // context_version is the current Unix time in whole seconds. The grant pairs every company
        // with that menu and each role named Administrator, and ON CONFLICT DO NOTHING skips rows
        // that hit a unique constraint. Users with any user_company_job row get context_version
        // plus one, where a null counts as 0, so null becomes 1 and 4 becomes 5.
        Execute.Sql(@"
            INSERT INTO recruitment_pipeline_stage (company_id, name, display_order, stage_type, is_final, register_date, active)
            SELECT c.id, stage.name, stage.display_order, stage.stage_type, stage.is_final, NOW(), true
            FROM company c
            CROSS JOIN (VALUES
                ('Triagem', 1, 'Screening', false),
                ('Entrevista RH', 2, 'Interview', false),
                ('Entrevista Tecnica', 3, 'Interview', false),
                ('Parecer', 4, 'Evaluation', false),
                ('Proposta', 5, 'Offer', false),
                ('Contratado', 6, 'Hired', true)
            ) AS stage(name, display_order, stage_type, is_final)
            WHERE NOT EXISTS (
                SELECT 1 FROM recruitment_pipeline_stage existing
                WHERE existing.company_id = c.id AND existing.name = stage.name
            );

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Recrutamento e Selecao', '/hr/recruitment/list', 'bi bi-person-lines-fill', parent.id, 1, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/hr/recruitment/list');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/recruitment/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
