/*
 * Migration 12 creates the employee_leave_request table with its foreign keys and lookup index. It
 * then adds an 'Ausencias' menu entry under the HR menu, grants that entry to the Administrator
 * role in every company, and bumps context_version for users who have a company job. The table
 * block and both inserts skip work that is already done. The final update increments again on
 * every run.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// Agrega solicitudes de ausencias/vacaciones para la aprobación de RRHH.
/// </summary>
[Migration(12, "Add employee leave requests")]
public sealed class Version0000012 : VersionBase
{
    public override void Up()
    {
        // If the table already exists, the foreign keys and index below are skipped as well; only
        // the SQL after this block still runs.
        if (!Schema.Table("employee_leave_request").Exists())
        {
            // business_days is decimal(10,2), so fractional counts such as 1.5 fit. status
            // defaults to Pending, and the reviewed_* columns are nullable so an unreviewed
            // request leaves them empty.
            Create.Table("employee_leave_request")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("leave_type").AsString(80).NotNullable()
                .WithColumn("start_date").AsDateTime().NotNullable()
                .WithColumn("end_date").AsDateTime().NotNullable()
                .WithColumn("business_days").AsDecimal(10, 2).NotNullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("reason").AsString(1000).Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("reviewed_by_user_id").AsInt64().Nullable()
                .WithColumn("reviewed_at").AsDateTime().Nullable()
                .WithColumn("review_comment").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentDateTimeOffset)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Deleting a company deletes its leave requests.
            Create.ForeignKey("fk_employee_leave_company")
                .FromTable("employee_leave_request").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.Cascade);

            // Deleting a user deletes the leave requests that user owns.
            Create.ForeignKey("fk_employee_leave_user")
                .FromTable("employee_leave_request").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.Cascade);

            // No delete rule is set for the reviewer link, so the database default applies instead
            // of a cascade that would remove requests the user reviewed.
            Create.ForeignKey("fk_employee_leave_reviewer")
                .FromTable("employee_leave_request").ForeignColumn("reviewed_by_user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(System.Data.Rule.None);

            // The column order serves filters on company, then on company and user, then on a
            // start_date range within those.
            Create.Index("ix_employee_leave_company_user_start")
                .OnTable("employee_leave_request")
                .OnColumn("company_id").Ascending()
                .OnColumn("user_id").Ascending()
                .OnColumn("start_date").Ascending();
        }

        // The menu row is inserted only under a top-level 'Recursos Humanos' menu and only if the
        // path is new. Without that parent, nothing is inserted, and the grant's join finds no
        // menu unless the path existed before. context_version is set to the current epoch
        // seconds. The grant pairs every company with the menu and the Administrator role, and
        // rows that hit a unique conflict are skipped. The user update turns null into 1 and, for
        // example, 5 into 6; the quotes around user are needed because user is a reserved word in
        // PostgreSQL.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Ausencias',
                '/hr/leaves/list',
                'bi bi-calendar-check',
                parent.id,
                3,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (
                  SELECT 1 FROM menu WHERE path = '/hr/leaves/list'
              );

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/leaves/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (
                SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id
            );
        ");
    }
}
