/*
 * Creates the payroll record table with its foreign keys and unique index, then adds a payroll
 * menu entry under the top-level human resources menu, grants it to the Administrator role in
 * every company, and raises context_version for users with a company link. The table step is
 * skipped if the table already exists, but the SQL block runs on every pass through Up.
 */
using FluentMigrator;
using System.Data;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(15, "Add employee payroll records")]
public sealed class Version0000015 : VersionBase
{
    public override void Up()
    {
        // Only the table, keys and index are guarded by this check; the SQL below is not.
        if (!Schema.Table("employee_payroll_record").Exists())
        {
            // Money columns are decimal(12,2), so each holds up to 10 integer digits and 2
            // decimals; they default to 0, status defaults to Draft, and register_date defaults to
            // the current UTC time.
            Create.Table("employee_payroll_record")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("competence_year").AsInt32().NotNullable()
                .WithColumn("competence_month").AsInt32().NotNullable()
                .WithColumn("base_salary").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("earnings").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("overtime_amount").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("bonus_amount").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("benefit_deductions").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("tax_deductions").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("other_deductions").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("gross_pay").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("net_pay").AsDecimal(12, 2).NotNullable().WithDefaultValue(0)
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Draft")
                .WithColumn("payment_date").AsDateTime().Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Both keys cascade, so deleting a company or a user also deletes their payroll rows.
            Create.ForeignKey("fk_employee_payroll_company").FromTable("employee_payroll_record").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id").OnDelete(Rule.Cascade);
            Create.ForeignKey("fk_employee_payroll_user").FromTable("employee_payroll_record").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id").OnDelete(Rule.Cascade);
            // The unique index allows at most one row per company, user, year and month.
            Create.Index("ux_employee_payroll_company_user_competence")
                .OnTable("employee_payroll_record")
                .OnColumn("company_id").Ascending()
                .OnColumn("user_id").Ascending()
                .OnColumn("competence_year").Ascending()
                .OnColumn("competence_month").Ascending()
                .WithOptions().Unique();
        }

        // The menu row is inserted only when a top-level parent with that name exists and no menu
        // already has the path; otherwise the grant's join on the path finds no row to grant. The
        // grant pairs every company with each matching menu and role row. context_version treats
        // null as 0, so null becomes 1 and 4 becomes 5.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT
                'Folha de Pagamento',
                '/hr/payroll/list',
                'bi bi-cash-coin',
                parent.id,
                6,
                EXTRACT(EPOCH FROM NOW())::bigint,
                true,
                NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/hr/payroll/list');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/payroll/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
