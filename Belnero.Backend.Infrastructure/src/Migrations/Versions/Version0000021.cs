/*
 * Creates a role-to-menu permission table keyed by the role and menu pair. It fills the table from
 * existing user_menu_role rows and grants every active menu to the role named Administrator. The
 * table and its keys are created only if absent, while the SQL runs each time, skips pairs already
 * present, and then bumps context_version for users who have company jobs.
 */
using System.Data;
using FluentMigrator;

namespace Belnero.Backend.Infrastructure.Migrations.Versions;

[Migration(
    21L,
    "Separate role menu permissions from company module provisioning"
)]
public sealed class Version0000021 : VersionBase
{
    public override void Up()
    {
        if (!Schema.Table("role_menu_permission").Exists())
        {
            Create.Table("role_menu_permission")
                .WithColumn("role_id")
                    .AsInt64()
                    .NotNullable()
                .WithColumn("menu_id")
                    .AsInt64()
                    .NotNullable();

            Create.PrimaryKey("pk_role_menu_permission")
                .OnTable("role_menu_permission")
                .Columns("role_id", "menu_id");

            // Deleting a role or a menu removes its permission rows.
            Create.ForeignKey("fk_role_menu_permission_role")
                .FromTable("role_menu_permission")
                .ForeignColumn("role_id")
                .ToTable("role")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);

            Create.ForeignKey("fk_role_menu_permission_menu")
                .FromTable("role_menu_permission")
                .ForeignColumn("menu_id")
                .ToTable("menu")
                .PrimaryColumn("id")
                .OnDelete(Rule.Cascade);
        }

        // DISTINCT collapses per-user duplicates, so two users holding role 3 on menu 8 yield one
        // row. If no role is named exactly 'Administrator', the second insert adds nothing.
        Execute.Sql(@"
            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT DISTINCT role_id, menu_id
            FROM user_menu_role
            ON CONFLICT DO NOTHING;

            INSERT INTO role_menu_permission (role_id, menu_id)
            SELECT r.id, m.id
            FROM role r
            CROSS JOIN menu m
            WHERE r.name = 'Administrator'
              AND m.active = true
            ON CONFLICT DO NOTHING;

            UPDATE ""user"" u
            SET context_version = COALESCE(context_version, 0) + 1
            WHERE EXISTS (SELECT 1 FROM user_company_job ucj WHERE ucj.user_id = u.id);
        ");
    }
}
