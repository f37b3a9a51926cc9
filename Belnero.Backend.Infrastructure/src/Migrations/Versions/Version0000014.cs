/*
 * Adds an employee benefits feature in one migration step: it creates the employee_benefit table
 * with its keys and index when the table is absent, then registers a menu entry for the benefits
 * list, grants it to the Administrator role in each company and bumps user context versions.
 * System.Data supplies the Rule used for cascading deletes.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(14, "Add employee benefits")]
public sealed class Version0000014 : VersionBase
{
    public override void Up()
    {
        // The guard skips the table, its foreign keys and its index together, while the SQL below
        // still runs on every pass.
        if (!Schema.Table("employee_benefit").Exists())
        {
            Create.Table("employee_benefit")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("benefit_type").AsString(80).NotNullable()
                .WithColumn("provider").AsString(160).NotNullable()
                .WithColumn("plan_name").AsString(160).NotNullable()
                .WithColumn("policy_number").AsString(120).Nullable()
                .WithColumn("enrollment_date").AsDateTime().Nullable()
                .WithColumn("effective_date").AsDateTime().NotNullable()
                .WithColumn("end_date").AsDateTime().Nullable()
                .WithColumn("employer_cost").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("employee_cost").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("payroll_deduction").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Active")
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);
            // With cascade, deleting a company or user also deletes its benefit rows.
            Create.ForeignKey("fk_employee_benefit_company").FromTable("employee_benefit").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_employee_benefit_user").FromTable("employee_benefit").ForeignColumn("user_id").ToTable("user").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // Column order company, user, type also serves lookups filtered by company alone or by
            // company and user.
            Create.Index("ix_employee_benefit_company_user_type").OnTable("employee_benefit").OnColumn("company_id").Ascending().OnColumn("user_id").Ascending().OnColumn("benefit_type").Ascending();
        }

        // The menu row is added only when a top-level 'Recursos Humanos' menu exists and no menu
        // already has this path, so reruns add nothing. Each company gets one grant row, and
        // conflicting rows are skipped. Users with any company job get context_version raised by
        // one, with null counted as zero: null becomes 1, 4 becomes 5.
        Execute.Sql("""
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Beneficios',
                '/hr/benefits/list',
                'bi bi-heart-pulse',
                parent.id,
                5,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/hr/benefits/list');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/benefits/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        """);
    }
}
