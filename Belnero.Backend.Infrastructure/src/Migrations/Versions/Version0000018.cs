/*
 * Creates the schema for an onboarding feature, then registers a menu entry for it. The central
 * onboarding_plan table ties one user to a company. Five child tables (checklist items, document
 * requests, tasks, policy acceptances and journey steps) each point to a plan through plan_id and
 * also carry their own company_id. Each table is created only when it is absent, and its foreign
 * keys are added in the same guarded block. The plan table has to come first, because every child
 * table's plan_id key references it. The closing SQL adds the menu row, grants it to Administrator
 * roles in every company, and bumps context_version for users who have a company job.
 */
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

/// <summary>
/// FluentMigrator orders migrations by this number, 18, and records it once the migration is
/// applied.
/// </summary>
[Migration(18, "Add onboarding module")]
public sealed class Version0000018 : VersionBase
{
    public override void Up()
    {
        // The existence check guards the whole block. If a table already exists, it gets neither
        // recreated nor given these foreign keys.
        if (!base.Schema.Table("onboarding_plan").Exists())
        {
            // Status is free text of up to 40 characters and starts as "Draft". Only
            // admission_date is a required date; the invitation and completion timestamps stay
            // null until set. On insert, register_date and active fall back to the database's
            // current UTC time and true.
            base.Create.Table("onboarding_plan")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("user_id").AsInt64().NotNullable()
                .WithColumn("owner_user_id").AsInt64().Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Draft")
                .WithColumn("admission_date").AsDateTime().NotNullable()
                .WithColumn("invitation_sent_at").AsDateTime().Nullable()
                .WithColumn("completed_at").AsDateTime().Nullable()
                .WithColumn("notes").AsString(2000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Deleting a company removes its plans. Through the plan_id cascades below, that
            // deletion also reaches every child row of those plans.
            base.Create.ForeignKey("fk_onboarding_plan_company").FromTable("onboarding_plan").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            // Deleting the onboarded user deletes the plan and, by cascade, all of the plan's
            // child rows.
            base.Create.ForeignKey("fk_onboarding_plan_user").FromTable("onboarding_plan").ForeignColumn("user_id").ToTable("user").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            // Deleting the owner only clears owner_user_id and keeps the plan. SetNull needs that
            // column to be nullable, which it is.
            base.Create.ForeignKey("fk_onboarding_plan_owner").FromTable("onboarding_plan").ForeignColumn("owner_user_id").ToTable("user").PrimaryColumn("id").OnDelete(System.Data.Rule.SetNull);
        }

        if (!base.Schema.Table("onboarding_checklist_item").Exists())
        {
            base.Create.Table("onboarding_checklist_item")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("plan_id").AsInt64().NotNullable()
                .WithColumn("title").AsString(180).NotNullable()
                .WithColumn("category").AsString(80).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("due_date").AsDateTime().Nullable()
                .WithColumn("completed_at").AsDateTime().Nullable()
                .WithColumn("notes").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            // Child rows reach the company by two cascading paths, directly and through their
            // plan. Either path removes them when the company is deleted.
            base.Create.ForeignKey("fk_onboarding_checklist_company").FromTable("onboarding_checklist_item").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            base.Create.ForeignKey("fk_onboarding_checklist_plan").FromTable("onboarding_checklist_item").ForeignColumn("plan_id").ToTable("onboarding_plan").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
        }

        if (!base.Schema.Table("onboarding_document_request").Exists())
        {
            // Requests start out as required and "Pending". received_at and file_url stay null
            // until a document arrives.
            base.Create.Table("onboarding_document_request")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("plan_id").AsInt64().NotNullable()
                .WithColumn("document_name").AsString(180).NotNullable()
                .WithColumn("required").AsBoolean().NotNullable().WithDefaultValue(true)
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("due_date").AsDateTime().Nullable()
                .WithColumn("received_at").AsDateTime().Nullable()
                .WithColumn("file_url").AsString(500).Nullable()
                .WithColumn("notes").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            base.Create.ForeignKey("fk_onboarding_document_company").FromTable("onboarding_document_request").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            base.Create.ForeignKey("fk_onboarding_document_plan").FromTable("onboarding_document_request").ForeignColumn("plan_id").ToTable("onboarding_plan").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
        }

        if (!base.Schema.Table("onboarding_task").Exists())
        {
            base.Create.Table("onboarding_task")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("plan_id").AsInt64().NotNullable()
                .WithColumn("responsible_user_id").AsInt64().Nullable()
                .WithColumn("title").AsString(180).NotNullable()
                .WithColumn("description").AsString(2000).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("due_date").AsDateTime().Nullable()
                .WithColumn("completed_at").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            base.Create.ForeignKey("fk_onboarding_task_company").FromTable("onboarding_task").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            base.Create.ForeignKey("fk_onboarding_task_plan").FromTable("onboarding_task").ForeignColumn("plan_id").ToTable("onboarding_plan").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            // Removing the responsible user leaves the task in place with responsible_user_id set
            // to null, unlike the plan cascade above, which deletes the task.
            base.Create.ForeignKey("fk_onboarding_task_responsible").FromTable("onboarding_task").ForeignColumn("responsible_user_id").ToTable("user").PrimaryColumn("id").OnDelete(System.Data.Rule.SetNull);
        }

        if (!base.Schema.Table("onboarding_policy_acceptance").Exists())
        {
            base.Create.Table("onboarding_policy_acceptance")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("plan_id").AsInt64().NotNullable()
                .WithColumn("policy_name").AsString(180).NotNullable()
                .WithColumn("policy_url").AsString(500).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Pending")
                .WithColumn("accepted_at").AsDateTime().Nullable()
                .WithColumn("notes").AsString(1000).Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            base.Create.ForeignKey("fk_onboarding_policy_company").FromTable("onboarding_policy_acceptance").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            base.Create.ForeignKey("fk_onboarding_policy_plan").FromTable("onboarding_policy_acceptance").ForeignColumn("plan_id").ToTable("onboarding_plan").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
        }

        if (!base.Schema.Table("onboarding_journey_step").Exists())
        {
            // day_number is a required Int32 that positions the step within the journey. Steps
            // default to "Planned", whereas the other child tables start at "Pending".
            base.Create.Table("onboarding_journey_step")
                .WithColumn("id").AsInt64().PrimaryKey().Identity()
                .WithColumn("company_id").AsInt64().NotNullable()
                .WithColumn("plan_id").AsInt64().NotNullable()
                .WithColumn("day_number").AsInt32().NotNullable()
                .WithColumn("title").AsString(180).NotNullable()
                .WithColumn("description").AsString(2000).Nullable()
                .WithColumn("status").AsString(40).NotNullable().WithDefaultValue("Planned")
                .WithColumn("scheduled_date").AsDateTime().Nullable()
                .WithColumn("completed_at").AsDateTime().Nullable()
                .WithColumn("register_date").AsDateTimeOffset().NotNullable().WithDefault(SystemMethods.CurrentUTCDateTime)
                .WithColumn("active").AsBoolean().NotNullable().WithDefaultValue(true);

            base.Create.ForeignKey("fk_onboarding_journey_company").FromTable("onboarding_journey_step").ForeignColumn("company_id").ToTable("company").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
            base.Create.ForeignKey("fk_onboarding_journey_plan").FromTable("onboarding_journey_step").ForeignColumn("plan_id").ToTable("onboarding_plan").PrimaryColumn("id").OnDelete(System.Data.Rule.Cascade);
        }

        // The first INSERT adds one menu row for each top-level menu named 'Recursos Humanos'. It
        // inserts nothing when no such parent exists, and nothing when the path is already
        // present, so reruns add no duplicate. Its context_version is the current Unix time in
        // whole seconds. The second INSERT pairs every company with that menu and each role named
        // Administrator; ON CONFLICT DO NOTHING skips rows that would break a unique constraint.
        // In the UPDATE, "user" is quoted because it is a PostgreSQL reserved word. COALESCE turns
        // a null version into 1 and a 5 into 6, and only for users who have a user_company_job
        // row.
        Execute.Sql(@"
            INSERT INTO menu (name, path, icon, parent_menu_id, display_order, context_version, active, register_date)
            SELECT 'Onboarding', '/hr/onboarding/list', 'bi bi-person-check', parent.id, 2, EXTRACT(EPOCH FROM NOW())::bigint, true, NOW()
            FROM menu parent
            WHERE parent.name = 'Recursos Humanos'
              AND parent.parent_menu_id IS NULL
              AND NOT EXISTS (SELECT 1 FROM menu WHERE path = '/hr/onboarding/list');

            INSERT INTO user_menu_role (company_id, menu_id, role_id)
            SELECT c.id, m.id, r.id
            FROM company c
            JOIN menu m ON m.path = '/hr/onboarding/list'
            JOIN role r ON r.name = 'Administrator'
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
