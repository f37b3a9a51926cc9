/*
 * Adds the time-attendance schema and exposes it in the navigation menu. Five tables are created,
 * each only when it is not already there: work schedules, their assignment to users, daily time
 * entries, adjustment requests against entries, and time-bank movements. They are created in this
 * order because each foreign key needs its target table to exist first; work_schedule comes before
 * the tables that reference it, and time_entry before the request and bank tables. A final raw SQL
 * batch adds the menu rows, grants them to every company's Administrator role, and bumps users'
 * context_version.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator orders migrations by this number and records it once applied, so the number must
/// stay above every earlier migration.
/// </summary>
[Migration(19, "Add time attendance module")]
public sealed class Version0000019 : VersionBase
{
    public override void Up()
    {
        // Each table is wrapped in an existence check so the migration still runs when a table is
        // already present. Its foreign keys sit inside the same check, so a table that already
        // exists gets no new keys here.
        if (!Schema.Table("work_schedule").Exists())
        {
            // The defaults describe a standard week: 480 daily minutes is 8 hours times 60, and
            // weekly_hours is decimal(6,2), so it holds up to 9999.99. The four clock times are
            // nullable, so a schedule row can be saved without fixed times.
            Create.Table("work_schedule")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("name").AsString(160).NotNullable()
                .WithColumn("schedule_type").AsString(40).NotNullable().WithDefaultValue("Fixed")
                .WithColumn("weekly_hours").AsDecimal(6, 2).NotNullable().WithDefaultValue(44)
                .WithColumn("daily_minutes").AsInt32().NotNullable().WithDefaultValue(480)
                .WithColumn("tolerance_minutes").AsInt32().NotNullable().WithDefaultValue(10)
                .WithColumn("start_time").AsTime().Nullable()
                .WithColumn("break_start_time").AsTime().Nullable()
                .WithColumn("break_end_time").AsTime().Nullable()
                .WithColumn("end_time").AsTime().Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Cascade means deleting a company removes its schedules, and through the keys below
            // it also removes their assignments.
            Create.ForeignKey("fk_work_schedule_company")
                .FromTable("work_schedule").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);
        }

        if (!Schema.Table("employee_work_schedule").Exists())
        {
            // effective_from is required but effective_to is nullable, so an assignment can be
            // stored without an end date. Both are plain DateTime, while register_date keeps an
            // offset.
            Create.Table("employee_work_schedule")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("work_schedule_id").AsInt64().NotNullable()
                .WithColumn("effective_from").AsDateTime().NotNullable()
                .WithColumn("effective_to").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_employee_work_schedule_company")
                .FromTable("employee_work_schedule").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_employee_work_schedule_user")
                .FromTable("employee_work_schedule").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Unlike time_entry below, assignments are deleted along with their schedule rather
            // than kept.
            Create.ForeignKey("fk_employee_work_schedule_schedule")
                .FromTable("employee_work_schedule").ForeignColumn("work_schedule_id")
                .ToTable("work_schedule").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);
        }

        if (!Schema.Table("time_entry").Exists())
        {
            // The four punch times are nullable, so an entry can be saved partway through a day.
            // The minute totals start at 0 and payroll_exported starts false until something
            // writes them.
            Create.Table("time_entry")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("work_schedule_id").AsInt64().Nullable()
                .WithColumn("entry_date").AsDateTime().NotNullable()
                .WithColumn("clock_in").AsDateTime().Nullable()
                .WithColumn("break_out").AsDateTime().Nullable()
                .WithColumn("break_in").AsDateTime().Nullable()
                .WithColumn("clock_out").AsDateTime().Nullable()
                .WithColumn("source").AsString(40).NotNullable().WithDefaultValue("Manual")
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("regular_minutes").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("overtime_minutes").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("delay_minutes").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("absence_minutes").AsInt32().NotNullable().WithDefaultValue(0)
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("approved_by_user_id").AsInt64().Nullable()
                .WithColumn("approved_at").AsDateTime().Nullable()
                .WithColumn("approval_comment").AsString(1000).Nullable()
                .WithColumn("payroll_exported").AsBoolean().NotNullable().WithDefaultValue(false)
                .WithColumn("payroll_exported_at").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_time_entry_company")
                .FromTable("time_entry").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_time_entry_user")
                .FromTable("time_entry").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // SetNull works only because work_schedule_id is nullable; deleting a schedule keeps
            // its time entries and just clears the link.
            Create.ForeignKey("fk_time_entry_schedule")
                .FromTable("time_entry").ForeignColumn("work_schedule_id")
                .ToTable("work_schedule").PrimaryColumn("id")
                .OnDelete(Rule.SetNull);

            // Deleting the approving user clears approved_by_user_id but leaves approved_at and
            // approval_comment in place.
            Create.ForeignKey("fk_time_entry_approver")
                .FromTable("time_entry").ForeignColumn("approved_by_user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.SetNull);
        }

        if (!Schema.Table("time_adjustment_request").Exists())
        {
            // reason is required while every requested time is nullable, so a request may propose
            // changing any subset of the four punches.
            Create.Table("time_adjustment_request")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("time_entry_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("requested_clock_in").AsDateTime().Nullable()
                .WithColumn("requested_break_out").AsDateTime().Nullable()
                .WithColumn("requested_break_in").AsDateTime().Nullable()
                .WithColumn("requested_clock_out").AsDateTime().Nullable()
                .WithColumn("reason").AsString(1000).NotNullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("reviewed_by_user_id").AsInt64().Nullable()
                .WithColumn("reviewed_at").AsDateTime().Nullable()
                .WithColumn("review_comment").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_time_adjustment_company")
                .FromTable("time_adjustment_request").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // Deleting a time entry deletes its adjustment requests too.
            Create.ForeignKey("fk_time_adjustment_entry")
                .FromTable("time_adjustment_request").ForeignColumn("time_entry_id")
                .ToTable("time_entry").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_time_adjustment_user")
                .FromTable("time_adjustment_request").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // A deleted reviewer only clears reviewed_by_user_id; the request and its review
            // fields remain.
            Create.ForeignKey("fk_time_adjustment_reviewer")
                .FromTable("time_adjustment_request").ForeignColumn("reviewed_by_user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.SetNull);
        }

        if (!Schema.Table("time_bank_transaction").Exists())
        {
            // minutes is a signed int, so one column can hold both credits and debits.
            // transaction_type has no default and must always be supplied. status defaults to
            // "Approved", where the other tables default to "Pending".
            Create.Table("time_bank_transaction")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("time_entry_id").AsInt64().Nullable()
                .WithColumn("reference_date").AsDateTime().NotNullable()
                .WithColumn("minutes").AsInt32().NotNullable()
                .WithColumn("transaction_type").AsString(40).NotNullable()
                .WithColumn("reason").AsString(1000).NotNullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Approved")
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            Create.ForeignKey("fk_time_bank_company")
                .FromTable("time_bank_transaction").ForeignColumn("company_id")
                .ToTable("company").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_time_bank_user")
                .FromTable("time_bank_transaction").ForeignColumn("user_id")
                .ToTable("user").PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            // time_entry_id is nullable and uses SetNull, so bank movements outlive the entry they
            // came from; rows with no entry at all are also allowed.
            Create.ForeignKey("fk_time_bank_entry")
                .FromTable("time_bank_transaction").ForeignColumn("time_entry_id")
                .ToTable("time_entry").PrimaryColumn("id")
                .OnDelete(Rule.SetNull);
        }

        // PostgreSQL-specific SQL (EXTRACT(EPOCH ...)::bigint, ON CONFLICT, quoted "user"). The
        // first insert adds the top-level menu only if no parentless row with that name exists.
        // The second attaches the child to that parent by name, skipped when the path is already
        // present, so it depends on the first having run. context_version is stamped with the
        // current Unix time in whole seconds. The third insert is a cross join: every company,
        // both menu rows and every role named Administrator. For example, 3 companies give 3 × 2 =
        // 6 rows. ON CONFLICT DO NOTHING drops any row that violates a unique constraint, so
        // reruns skip grants that already exist. The last statement increments context_version
        // only for users with a user_company_job row, treating null as 0: null becomes 1 and 4
        // becomes 5.
        Execute.Sql("""
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Departamento Pessoal', '', 'bi bi-briefcase', NULL, 5, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            WHERE NOT EXISTS (SELECT 1 FROM menu WHERE name = 'Departamento Pessoal' AND parent_menu_id IS NULL);

            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Ponto e Frequencia', '/hr/time-attendance/list', 'bi bi-clock-history', parent.id, 3, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Departamento Pessoal'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/hr/time-attendance/list');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.name = 'Departamento Pessoal' OR m.path = '/hr/time-attendance/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE "user" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        """);
    }
}
